/*
 * Runs a three-stage fraction quiz on a map, where each correct answer animates a marker along the
 * next leg of the map and then asks the next question, until the stage's quota is met. StartGame
 * picks the map, the tutorial and the question templates for the current stage from the inherited
 * text rows. GenerateQuestions then instantiates a question panel under junk, fills in its
 * placeholders and sets correctValue. Keypad handles the panel's buttons; a correct Submit
 * destroys the panel, records the result with SortAnsweredTopics and starts MapStuff, which calls
 * GenerateQuestions again or EndGame. The fields stage, mapsAnswered, correctValue, answerBox,
 * numberline and bags are shared state that GenerateQuestions must set before Keypad reads them.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using TMPro;

using Random = UnityEngine.Random;

public class G3Stage1Settings : GenericGetText
{
    /// <summary>
    /// Holds one tutorial child per stage, indexed by stage. StartGame activates the child for the
    /// current stage, and each correct answer calls ChangeStage(1) on it.
    /// </summary>
    public GameObject tutorials;
    /// <summary>
    /// Per-topic answer statistics built by SortAnsweredTopics. StartGame clears them, and EndGame
    /// hands them to the save object.
    /// </summary>
    [HideInInspector]
    public List<TopicInfoHolder> answeredTopics = new List<TopicInfoHolder>();
    
    public string participantID;
    public int numCorrect;
    public int numIncorrect;
    public float avgAnsTime;
    public string topicKey;
    /// <summary>
    /// Seconds since the last StartGame, advanced in Update with scaled time. It stands still while
    /// OpenHelp sets timeScale to 0, and it is not reset between questions.
    /// </summary>
    public float timer;

    /// <summary>
    /// Templates whose first column equals stage+1 written as text. GenerateQuestions replaces the
    /// XYZ, NUM, FRAC, FRAC1 and FRAC2 placeholders in them.
    /// </summary>
    [HideInInspector]
    public List<string> questions = new List<string>();
    /// <summary>
    /// Names taken from rows labelled "Obstacle". The same random index also picks an entry of
    /// obstacleSprites, so that array needs at least as many entries as this list.
    /// </summary>
    [HideInInspector]
    public List<string> obstacles = new List<string>();
    
    /// <summary>
    /// Prefab for one question panel. Each copy is parented to junk so that a correct answer can
    /// destroy it.
    /// </summary>
    public GameObject mapQuestions;
    public GameObject junk;

    /// <summary>
    /// Zero-based stage that indexes maps and the children of tutorials. Start sets it to -1 so
    /// that the first StartGame brings it to 0.
    /// </summary>
    public int stage;
    public int correctAmount;
    /// <summary>
    /// Number of correct answers in the current stage. It chooses the difficulty pool, the map leg
    /// and when the stage ends.
    /// </summary>
    public int mapsAnswered;

    private GameScript script;

    public GameObject worksheetMenu;

    public GameObject helpMenu;
    private int currentPage;

    public GameObject textPopUp;

    public Sprite[] obstacleSprites;
    /// <summary>
    /// One map per stage. Child 0 of a map is the moving marker, and child k is the leg for the
    /// k-th question, with a LineRenderer path at its child 0 and sprites at its children 1 and 2.
    /// </summary>
    public GameObject[] maps;
    private GameObject currentMap;

    private int obs;

    #region Question Stuff

    /// <summary>
    /// Counts Hint presses for the current question and is reset in GenerateQuestions.
    /// </summary>
    private int hintPressCounter;

    public GameObject keypad;
    /// <summary>
    /// The expected entry. Keypad compares its decimal text exactly against answerBox, so the text
    /// "06" does not match the value 6.
    /// </summary>
    public int correctValue;
    /// <summary>
    /// Rebound on every question: in stage 0 it is keypad child 12, and in the other stages it is
    /// the numerator box of the fraction entry at keypad child 13.
    /// </summary>
    public TextMeshPro answerBox;

    #region Level 1

    /// <summary>
    /// The number line chosen for the stage-0 question. Its child 0 is the hint LineRenderer, and
    /// its children from index 2 on are tick labels.
    /// </summary>
    private GameObject numberline;
    private int numerator;
    private int denominator;
    
    /// <summary>
    /// Pool of {numerator, denominator} pairs, cleared and refilled for each question.
    /// </summary>
    private List<int[]> fraction = new List<int[]>();

    #endregion

    #region Level 2

    private GameObject bags;
    
    #endregion

    #region Level 3

    public GameObject squareGrid;

    #endregion

    #endregion

    
    #region GameStuff

    public override void Start()
    {
        base.Start();

        // GameObject.Find returns only active objects, so when no active NotificationCam exists,
        // script stays null and EndGame restarts play locally.
        GameObject cam = GameObject.Find("NotificationCam");
        if (cam != null)
        {
            script = cam.GetComponent<GameScript>();
            script.NextStep();

            // StartGame increments stage before using it, so -1 makes the next game start at stage
            // 0.
            stage = -1;
        }
    }
    
    void Update () 
    {
        timer += Time.deltaTime;
	}

    /// <summary>
    /// Stores one less than the stage StartGame will use. For example, SetStageNum(2) sets 0, and
    /// StartGame then runs stage 1 on maps[1].
    /// </summary>
    public void SetStageNum(int stageNum)
    {
        stage = stageNum - 2;
    }

    /// <summary>
    /// Must run before any question: it advances stage, resets the per-game counters and lists, and
    /// then generates the first question.
    /// </summary>
    public void StartGame()
    {
        stage++;
        timer = 0;
        mapsAnswered = 0;

        questions.Clear();
        obstacles.Clear();
        answeredTopics.Clear();

        // Hides every map and shows only maps[stage], so stage must be below maps.Length.
        for (int i = 0; i < maps.Length; i++)
        {
            maps[i].SetActive(false);
        }

        currentMap = maps[stage];
        currentMap.SetActive(true);

        tutorials.transform.GetChild(stage).gameObject.SetActive(true);

        // The text rows are matched by their first column: the stage number as text selects a
        // question template, and "Obstacle" selects an obstacle name.
        for (int i = 0; i < text.Length; i++)
        {
            if (text[i][0] == (stage+1).ToString())
            {
                questions.Add(text[i][1]);
            }

            if (text[i][0] == "Obstacle")
            {
                obstacles.Add(text[i][1]);
            }
        }

        // Page 1 is the first help page that OpenHelp shows.
        currentPage = 1;

        GenerateQuestions();
    }

    /// <summary>
    /// Builds the next question for the current stage and mapsAnswered. Each stage block
    /// instantiates a fresh panel, wires its buttons, picks numbers, fills the template and sets
    /// correctValue and answerBox for Keypad.
    /// </summary>
    private void GenerateQuestions()
    {
        // Random.Range with int bounds excludes the upper bound, so both indices stay inside their
        // lists.
        obs = Random.Range(0, obstacles.Count);
        int q = Random.Range(0, questions.Count);
        
        hintPressCounter = 0;

        // Leg 1+mapsAnswered is the one the marker will travel after this question is answered, so
        // it gets the chosen obstacle's sprite.
        currentMap.transform.GetChild(1 + mapsAnswered).GetChild(2).GetComponent<SpriteRenderer>().sprite = obstacleSprites[obs];

        #region Level 1

        if (stage == 0)
        {
            fraction.Clear();
            
            GameObject qm = Instantiate(mapQuestions, Vector3.zero, Quaternion.identity);
            // Parenting the panel to junk is what lets Keypad's destroy loop remove it after a
            // correct answer.
            qm.transform.parent = junk.transform;
            
            keypad = qm.transform.GetChild(1).gameObject;
            // Stage 0 takes a single whole-number answer, so the fraction entry is hidden and
            // answerBox is keypad child 12.
            keypad.transform.GetChild(13).gameObject.SetActive(false);
            
            answerBox = keypad.transform.GetChild(12).GetComponent<TextMeshPro>();
            answerBox.text = "?";
            
            // Every keypad child except the last two is a button, and each one is pointed at the
            // main camera object as its scriptContainer.
            for (int b = 0; b < keypad.transform.childCount-2; b++)
            {
                keypad.transform.GetChild(b).GetComponent<GenericMenus>().scriptContainer = Camera.main.gameObject;
            }

            qm.transform.GetChild(11).GetComponent<GenericMenus>().scriptContainer = Camera.main.gameObject;
            
            // The first question uses five proper fractions, and the second uses sixteen,
            // including 5/5 and eighths. For the third question the list stays empty and the
            // fraction is drawn from the arrays below.
            if (mapsAnswered == 0)
            {
                fraction.Add(new int[]{1,2});
                fraction.Add(new int[]{1,3});
                fraction.Add(new int[]{1,4});
                fraction.Add(new int[]{2,3});
                fraction.Add(new int[]{3,4});
            }
            else if (mapsAnswered == 1)
            {
                fraction.Add(new int[]{1,2});
                fraction.Add(new int[]{1,3});
                fraction.Add(new int[]{2,3});
                fraction.Add(new int[]{1,4});
                fraction.Add(new int[]{2,4});
                fraction.Add(new int[]{3,4});
                fraction.Add(new int[]{1,5});
                fraction.Add(new int[]{2,5});
                fraction.Add(new int[]{3,5});
                fraction.Add(new int[]{4,5});
                fraction.Add(new int[]{5,5});
                fraction.Add(new int[]{1,8});
                fraction.Add(new int[]{2,8});
                fraction.Add(new int[]{3,8});
                fraction.Add(new int[]{4,8});
                fraction.Add(new int[]{5,8});
            }
            
            int[] wholeNums = {5,10,20,25};
            int wholeNum = wholeNums[Random.Range(0, wholeNums.Length)];

            // When the pool is empty, this index is never used, because the branch below does not
            // read fraction.
            int n = Random.Range(0, fraction.Count);

            if (mapsAnswered != 2)
            {
                numerator = fraction[n][0];
                denominator = fraction[n][1];
            }
            else
            {
                // Each array is drawn from separately, so the third question can produce improper
                // fractions such as 8/3 or whole ones such as 4/4.
                int[] numArray = {1, 2, 3, 4, 5, 8};
                int[] denArray = {2, 3, 4, 5};
                
                numerator = numArray[Random.Range(0, numArray.Length)];
                denominator = denArray[Random.Range(0, denArray.Length)];
            }

            // Total is stepped upward from wholeNum*denominator until both parts divide it. For
            // example, with 5 and 2/3, it starts at 15 and stops at 18, since 18%2 and 18%3 are
            // both 0. The loop always ends, at the latest at a multiple of numerator*denominator.
            int total = wholeNum * denominator;
            while (total % numerator != 0 || total % denominator != 0)
            {
                total++;
            }

            // The fraction of the total. With total 18 and 2/3, it gives (18/3)*2 = 12.
            correctValue = (total / denominator) * numerator;

            // Fills the template: XYZ becomes the obstacle name, NUM the total and FRAC the text
            // "numerator/denominator".
            qm.transform.GetChild(0).GetComponent<TextMeshPro>().text = questions[q].Replace("XYZ", obstacles[obs]);
            qm.transform.GetChild(0).GetComponent<TextMeshPro>().text = qm.transform.GetChild(0).GetComponent<TextMeshPro>().text.Replace("NUM", total.ToString());
            qm.transform.GetChild(0).GetComponent<TextMeshPro>().text = qm.transform.GetChild(0).GetComponent<TextMeshPro>().text.Replace("FRAC", numerator.ToString() + "/" + denominator.ToString());
            
            // Fractions above 1 use the longer number lines at children 7 to 10, for denominators
            // 2 to 5. Other fractions use children 2 to 6, for denominators 2, 3, 4, 5 and 8.
            if (numerator > denominator)
            {
                if (denominator == 2)
                {
                    numberline = qm.transform.GetChild(7).gameObject;
                    numberline.SetActive(true);
                }
                else if (denominator == 3)
                {
                    numberline = qm.transform.GetChild(8).gameObject;
                    numberline.SetActive(true);
                }
                else if (denominator == 4)
                {
                    numberline = qm.transform.GetChild(9).gameObject;
                    numberline.SetActive(true);
                }
                else if (denominator == 5)
                {
                    numberline = qm.transform.GetChild(10).gameObject;
                    numberline.SetActive(true);
                }

                for (int p = 2; p < numberline.transform.childCount; p++)
                {
                    // On the long line, the label at child p reads p parts. For 5/2 of 10, the
                    // labels from child 2 on read 10, 15, 20 and so on.
                    float tickValue = (total / (float) denominator) * p;
                    numberline.transform.GetChild(p).GetComponent<TextMeshPro>().text = tickValue.ToString();
                }

                float fractionPosition = (numerator / (float) denominator);
                // Vector3.Lerp clamps its factor to [0,1], so for any fraction above 1 the hint
                // line ends at x = 13.
                numberline.transform.GetChild(0).GetComponent<LineRenderer>().SetPosition(1, Vector3.Lerp(new Vector3(-13, 0, -0.2f), new Vector3(13, 0, -0.2f), fractionPosition));
            }
            else
            {
                if (denominator == 2)
                {
                    numberline = qm.transform.GetChild(2).gameObject;
                    numberline.SetActive(true);
                }
                else if (denominator == 3)
                {
                    numberline = qm.transform.GetChild(3).gameObject;
                    numberline.SetActive(true);
                }
                else if (denominator == 4)
                {
                    numberline = qm.transform.GetChild(4).gameObject;
                    numberline.SetActive(true);
                }
                else if (denominator == 5)
                {
                    numberline = qm.transform.GetChild(5).gameObject;
                    numberline.SetActive(true);
                }
                else if (denominator == 8)
                {
                    numberline = qm.transform.GetChild(6).gameObject;
                    numberline.SetActive(true);
                }

                for (int p = 2; p < numberline.transform.childCount; p++)
                {
                    // On the short line, the label at child p reads p-1 parts. With total 18 and
                    // 2/3, the labels from child 2 on read 6, 12, 18 and so on.
                    float tickValue = (total / (float) denominator) * (p-1);
                    numberline.transform.GetChild(p).GetComponent<TextMeshPro>().text = tickValue.ToString();
                }
            
            
                float fractionPosition = (numerator / (float) denominator);
                // The hint line runs from x = -9 to x = 9. At 2/3 its end sits at -9 + 18*2/3 = 3.
                numberline.transform.GetChild(0).GetComponent<LineRenderer>().SetPosition(1, Vector3.Lerp(new Vector3(-9, 0, -0.2f), new Vector3(9, 0, -0.2f), fractionPosition));
            }
        }

        #endregion

        #region Level 2

        if (stage == 1)
        {
            fraction.Clear();
            
            GameObject qm = Instantiate(mapQuestions, Vector3.zero, Quaternion.identity);
            qm.transform.parent = junk.transform;
            
            // Bag visuals for stage 1: children 0 to 9 are single bags, and child 10 is a summary
            // showing a fraction and a multiplier.
            bags = qm.transform.GetChild(12).gameObject;
            
            keypad = qm.transform.GetChild(1).gameObject;
            keypad.transform.GetChild(13).gameObject.SetActive(false);
            
            for (int i = 0; i < keypad.transform.childCount-2; i++)
            {
                keypad.transform.GetChild(i).GetComponent<GenericMenus>().scriptContainer = Camera.main.gameObject;
            }
			
            qm.transform.GetChild(11).GetComponent<GenericMenus>().scriptContainer = Camera.main.gameObject;
            
            // Every stage-1 fraction is a unit fraction, so correctValue always equals bagCount.
            fraction.Add(new int[]{1,3});
            fraction.Add(new int[]{1,4});
            fraction.Add(new int[]{1,5});
            fraction.Add(new int[]{1,6});
            fraction.Add(new int[]{1,8});

            if (mapsAnswered == 0 || mapsAnswered == 1)
            {
                int n = Random.Range(0, fraction.Count);
                numerator = fraction[n][0];
                denominator = fraction[n][1];

                // Draws 2 to denominator-1 bags. For 1/4 that is 2 or 3, and with 3 the player
                // enters 3 over the shown 4.
                int bagCount = Random.Range(2, denominator);
                ShowBags(bagCount);
                correctValue = numerator * bagCount;
                
                keypad.transform.GetChild(13).gameObject.SetActive(true);
                
                // The player types only the numerator, while child 1 of the entry shows the fixed
                // denominator.
                answerBox = keypad.transform.GetChild(13).GetChild(0).GetComponent<TextMeshPro>();
                answerBox.text = "?";

                keypad.transform.GetChild(13).GetChild(1).GetComponent<TextMeshPro>().text = denominator.ToString();
                
                qm.transform.GetChild(0).GetComponent<TextMeshPro>().text = questions[q].Replace("NUM", bagCount.ToString());
                qm.transform.GetChild(0).GetComponent<TextMeshPro>().text = qm.transform.GetChild(0).GetComponent<TextMeshPro>().text.Replace("FRAC", numerator.ToString() + "/" + denominator.ToString());
            }

            if (mapsAnswered == 2 || mapsAnswered == 3)
            {
                int n = Random.Range(0, fraction.Count);
                numerator = fraction[n][0];
                denominator = fraction[n][1];

                // Draws a whole multiple, 2 to 5 times the denominator. For example, 1/8 times 5
                // gives 40 bags, which ShowBags draws as the summary "1/8 X 40".
                int bagCount = Random.Range(2, 6)*denominator;
                ShowBags(bagCount);
                correctValue = numerator * bagCount;
                
                keypad.transform.GetChild(13).gameObject.SetActive(true);
                
                answerBox = keypad.transform.GetChild(13).GetChild(0).GetComponent<TextMeshPro>();
                answerBox.text = "?";

                keypad.transform.GetChild(13).GetChild(1).GetComponent<TextMeshPro>().text = denominator.ToString();
                
                qm.transform.GetChild(0).GetComponent<TextMeshPro>().text = questions[q].Replace("NUM", bagCount.ToString());
                qm.transform.GetChild(0).GetComponent<TextMeshPro>().text = qm.transform.GetChild(0).GetComponent<TextMeshPro>().text.Replace("FRAC", numerator.ToString() + "/" + denominator.ToString());
            }
            
            if (mapsAnswered == 4 || mapsAnswered == 5)
            {
                int n = Random.Range(0, fraction.Count);
                numerator = fraction[n][0];
                denominator = fraction[n][1];
                
                // Draws 2 to 10 bags, which always fit the single-bag children.
                int bagCount = Random.Range(2, 11);
                ShowBags(bagCount);
                correctValue = numerator * bagCount;
                
                keypad.transform.GetChild(13).gameObject.SetActive(true);
                
                answerBox = keypad.transform.GetChild(13).GetChild(0).GetComponent<TextMeshPro>();
                answerBox.text = "?";

                keypad.transform.GetChild(13).GetChild(1).GetComponent<TextMeshPro>().text = denominator.ToString();
                
                qm.transform.GetChild(0).GetComponent<TextMeshPro>().text = questions[q].Replace("NUM", bagCount.ToString());
                qm.transform.GetChild(0).GetComponent<TextMeshPro>().text = qm.transform.GetChild(0).GetComponent<TextMeshPro>().text.Replace("FRAC", numerator.ToString() + "/" + denominator.ToString());
            }

        }

        #endregion

        #region Level 3

        if (stage == 2)
        {
            fraction.Clear();
            
            int secondNumerator = 0;
            int secondDenominator = 0;
                    
            GameObject qm = Instantiate(mapQuestions, Vector3.zero, Quaternion.identity);
            qm.transform.parent = junk.transform;
            
            
            // Stage 2 hides panel child 11 but still wires its scriptContainer below.
            qm.transform.GetChild(11).gameObject.SetActive(false);
            
            keypad = qm.transform.GetChild(1).gameObject;
            keypad.transform.GetChild(13).gameObject.SetActive(false);
            
            for (int i = 0; i < keypad.transform.childCount-2; i++)
            {
                keypad.transform.GetChild(i).GetComponent<GenericMenus>().scriptContainer = Camera.main.gameObject;
            }
			
            qm.transform.GetChild(11).GetComponent<GenericMenus>().scriptContainer = Camera.main.gameObject;

            List<int> matchedDenominators = new List<int>();

            // The first three questions multiply two unit fractions from 1/2 to 1/8. Later
            // questions draw proper fractions with denominators 2 to 10 and numerators 1 to
            // denominator-1.
            if (mapsAnswered < 3)
            {
                fraction.Add(new int[] { 1, 2 });
                fraction.Add(new int[] { 1, 3 });
                fraction.Add(new int[] { 1, 4 });
                fraction.Add(new int[] { 1, 5 });
                fraction.Add(new int[] { 1, 6 });
                fraction.Add(new int[] { 1, 8 });

                int n = Random.Range(0, fraction.Count);
                numerator = fraction[n][0];
                denominator = fraction[n][1];

                n = Random.Range(0, fraction.Count);
                secondNumerator = fraction[n][0];
                secondDenominator = fraction[n][1];

                matchedDenominators.Add(denominator * secondDenominator);
            }
            else
            {
                denominator = Random.Range(2, 11);
                numerator = Random.Range(1, denominator);

                secondDenominator = Random.Range(2, 11);
                secondNumerator = Random.Range(1, secondDenominator);
            
                matchedDenominators.Add(numerator * secondNumerator);
            }
            
            qm.transform.GetChild(0).GetComponent<TextMeshPro>().text = questions[q].Replace("FRAC1", numerator.ToString() + "/" + denominator.ToString());
            qm.transform.GetChild(0).GetComponent<TextMeshPro>().text = qm.transform.GetChild(0).GetComponent<TextMeshPro>().text.Replace("FRAC2", secondNumerator.ToString() + "/" + secondDenominator.ToString());

            
            // The grid is built from the two separate fractions before they are multiplied
            // together below.
            MakeGrid(numerator, secondNumerator, denominator, secondDenominator, qm.transform.GetChild(13).gameObject);
            
            // The product is never reduced. For example, 3/4 × 2/5 expects 6 entered over the
            // shown 20.
            numerator *= secondNumerator;
            denominator *= secondDenominator;
            
            correctValue = numerator;
            
            keypad.transform.GetChild(13).gameObject.SetActive(true);
                
            answerBox = keypad.transform.GetChild(13).GetChild(0).GetComponent<TextMeshPro>();
            answerBox.text = "?";

            keypad.transform.GetChild(13).GetChild(1).GetComponent<TextMeshPro>().text = denominator.ToString();

        }

        #endregion
    }

    /// <summary>
    /// Draws a d1 by d2 grid of squares as the area model of n1/d1 × n2/d2, and labels the two
    /// fractions at parent children 0 and 1. Squares are parented under parent, which lies inside
    /// the panel, so they are destroyed with it.
    /// </summary>
    private void MakeGrid(int n1, int n2, int d1, int d2, GameObject parent)
    {
        parent.SetActive(true);
        
        parent.transform.GetChild(0).GetChild(0).GetComponent<TextMeshPro>().text = n1.ToString();
        parent.transform.GetChild(0).GetChild(1).GetComponent<TextMeshPro>().text = d1.ToString();
        
        parent.transform.GetChild(1).GetChild(0).GetComponent<TextMeshPro>().text = n2.ToString();
        parent.transform.GetChild(1).GetChild(1).GetComponent<TextMeshPro>().text = d2.ToString();
        
        for (int i = 0; i < d1; i++)
        {
            for (int j = 0; j < d2; j++)
            {
                GameObject sg = Instantiate(squareGrid, Vector3.zero, Quaternion.identity);
                sg.transform.parent = parent.transform;
                
                // Column i runs along x, and row j runs down from y = 4.5.
                sg.transform.localPosition = new Vector3(i, 4.5f - j, 0);

                // Colours: magenta where the column is below n1 and the row is below n2, giving
                // n1*n2 squares. Red covers only the first fraction, blue only the second, and
                // white neither. For 1/2 × 1/3 that gives 1 magenta, 2 red, 1 blue and 2 white
                // squares.
                if (n1 > i && n2 > j)
                {
                    sg.transform.GetComponent<SpriteRenderer>().color = Color.magenta;
                }
                else if (n1 > i && n2 <= j)
                {
                    sg.transform.GetComponent<SpriteRenderer>().color = Color.red;
                }
                else if (n1 <= i && n2 > j)
                {
                    sg.transform.GetComponent<SpriteRenderer>().color = Color.blue;
                }
                else
                {
                    sg.transform.GetComponent<SpriteRenderer>().color = Color.white;
                }
            }
        }
    }

    /// <summary>
    /// Shows the stage-1 bags and labels each with the current denominator, so denominator must
    /// already be set.
    /// </summary>
    private void ShowBags(int bagCount)
    {
        // More than 10 bags cannot use one child per bag, so the summary child 10 shows
        // "1/denominator X count" instead.
        if (bagCount > 10)
        {
            bags.transform.GetChild(10).gameObject.SetActive(true);
            bags.transform.GetChild(10).GetChild(1).GetComponent<TextMeshPro>().text = "1";
            bags.transform.GetChild(10).GetChild(2).GetComponent<TextMeshPro>().text = denominator.ToString();
            bags.transform.GetChild(10).GetChild(3).GetComponent<TextMeshPro>().text = "X " + bagCount;
        }
        else
        {
            for (int i = 0; i < bagCount; i++)
            {
                bags.transform.GetChild(i).gameObject.SetActive(true);
                bags.transform.GetChild(i).GetChild(2).GetComponent<TextMeshPro>().text = denominator.ToString();
            }
        }
    }

    /// <summary>
    /// Handles one keypad or panel button. ans[0] is Submit, Clear, Hint, or otherwise a character
    /// to append to answerBox.
    /// </summary>
    private void Keypad(string[] ans)
    {
        if (ans[0] == "Submit")
        {
            // The "?" placeholder never matches, so submitting an empty entry counts as wrong.
            if (correctValue.ToString() == answerBox.text)
            {
                correctAmount++;
                mapsAnswered++;
                
                // Destroy takes effect after the current frame, so iterating by childCount while
                // destroying is stable here.
                for (int i = 0; i < junk.transform.childCount; i++)
                {
                    Destroy(junk.transform.GetChild(i).gameObject);
                }
                
                // mapsAnswered has already been incremented, so MapStuff animates the leg that
                // belonged to this question.
                StartCoroutine(MapStuff());

                // Passes the time since StartGame, because timer is only reset there.
                SortAnsweredTopics(topicKey, true, timer);
                numCorrect++;
                tutorials.transform.GetChild(stage).GetComponent<GennericTutorial>().ChangeStage(1);
            }
            else
            {
                SortAnsweredTopics(topicKey, false, timer);
                numIncorrect++;
            }
        }
        else if (ans[0] == "Clear")
        {
            answerBox.text = "?";
        }
        else if (ans[0] == "Hint")
        {
            // The hint is stage-specific: stage 0 shows the number line's hint line, stage 1
            // reveals the answer as a single fraction, and stage 2 only logs.
            hintPressCounter++;
            
            if (stage == 0)
            {
                numberline.transform.GetChild(0).gameObject.SetActive(true);
                // GameObject.Find returns only active objects, so this hides the first active
                // object named "Hint".
                GameObject.Find("Hint").SetActive(false);
            }
            else if (stage == 1)
            {
                // Hides every bag child except the last, then reuses the summary child 10 to
                // display correctValue over denominator with no multiplier.
                for (int i = 0; i < bags.transform.childCount-1; i++)
                {
                    bags.transform.GetChild(i).gameObject.SetActive(false);
                }

                bags.transform.GetChild(10).gameObject.SetActive(true);
                bags.transform.GetChild(10).GetChild(1).GetComponent<TextMeshPro>().text = correctValue.ToString();
                bags.transform.GetChild(10).GetChild(2).GetComponent<TextMeshPro>().text = denominator.ToString();
                bags.transform.GetChild(10).GetChild(3).GetComponent<TextMeshPro>().text = string.Empty;
                
                GameObject.Find("Hint").SetActive(false);
            }
            else if (stage == 2)
            {
                Debug.Log("hide engines");
            }
        }
        else
        {
            // Entry is capped at three characters. The "?" placeholder is removed before the first
            // character is added.
            if (answerBox.text.Length < 3)
            {
                if (answerBox.text.Contains("?"))
                {
                    answerBox.text = string.Empty;
                }
                answerBox.text += ans[0];
            }
        }
    }

    /// <summary>
    /// Fades in the answered leg, drives the marker along its path, then after one second generates
    /// the next question or ends the stage. Both the waits and the motion use scaled time, so this
    /// pauses while help is open.
    /// </summary>
    private IEnumerator MapStuff()
    {
        // Raises alpha in steps of 0.1 with a 0.1-second wait per step, about one second in all.
        for (float i = 0; i < 1; i += 0.1f)
        {
            Vector4 colour = new Vector4(1,1,1,i);
            currentMap.transform.GetChild(mapsAnswered).GetChild(0).GetComponent<LineRenderer>().startColor = colour;
            currentMap.transform.GetChild(mapsAnswered).GetChild(0).GetComponent<LineRenderer>().endColor = colour;
            
            currentMap.transform.GetChild(mapsAnswered).GetChild(1).GetComponent<SpriteRenderer>().color = colour;
            currentMap.transform.GetChild(mapsAnswered).GetChild(2).GetComponent<SpriteRenderer>().color = colour;
            
            yield return new WaitForSeconds(0.1f);
        }

        // Visits each LineRenderer point in order, moving map child 0 toward it at one unit per
        // second until it arrives. MoveTowards lands exactly on the target once within reach, so
        // each inner loop ends.
        for (int i = 0; i < currentMap.transform.GetChild(mapsAnswered).GetChild(0).GetComponent<LineRenderer>().positionCount; i++)
        {
            while (currentMap.transform.GetChild(0).transform.position != currentMap.transform.GetChild(mapsAnswered).GetChild(0).GetComponent<LineRenderer>().GetPosition(i))
            {
                currentMap.transform.GetChild(0).transform.position = Vector3.MoveTowards(currentMap.transform.GetChild(0).transform.position, currentMap.transform.GetChild(mapsAnswered).GetChild(0).GetComponent<LineRenderer>().GetPosition(i), 1 * Time.deltaTime);
                
                var AngleRad = Mathf.Atan2(currentMap.transform.GetChild(mapsAnswered).GetChild(0).GetComponent<LineRenderer>().GetPosition(i).y - currentMap.transform.GetChild(0).transform.position.y, currentMap.transform.GetChild(mapsAnswered).GetChild(0).GetComponent<LineRenderer>().GetPosition(i).x - currentMap.transform.GetChild(0).transform.position.x);
                var AngleDeg = ((180/Mathf.PI) * AngleRad);

                // Atan2 also returns 0 when the marker sits on the target, and skipping a zero
                // angle keeps the last heading.
                if (AngleDeg != 0)
                {
                    currentMap.transform.GetChild(0).transform.rotation = Quaternion.Euler(0, 0, AngleDeg);
                }
                
                yield return new WaitForEndOfFrame();
            }
        }

        yield return new WaitForSeconds(1);
        
        // Stage 0 ends after 3 correct answers, and stages 1 and 2 end after 6.
        if (stage == 0)
        {
            if (mapsAnswered == 3)
            {
                EndGame();
            }
            else
            {
                GenerateQuestions();
            }
        }
		
        if (stage == 1)
        {
            if (mapsAnswered == 6)
            {
                EndGame();
            }
            else
            {
                GenerateQuestions();
            }
        }
		
        if (stage == 2)
        {
            if (mapsAnswered == 6)
            {
                EndGame();
            }
            else
            {
                GenerateQuestions();
            }
        }
    }

    /// <summary>
    /// Saves the answered topics when both the notification camera and the save object exist. It
    /// then shows a completion pop-up and either hands control back to the GameScript or starts the
    /// next stage directly.
    /// </summary>
    public void EndGame()
    {
        GameObject cam = GameObject.Find("NotificationCam");
        if (cam != null)
        {
            GameObject save = GameObject.Find("Save Object");
            if (save != null)
            {
                save.GetComponent<FramingSave>().topics = answeredTopics;
                save.GetComponent<FramingSave>().DoSave();
            }
        }

        // The pop-up is placed at z = -4.
        GameObject sp = Instantiate(textPopUp, new Vector3(0, 0, -4), Quaternion.identity);
        sp.GetComponent<TextMeshPro>().text = "LEVEL COMPLETE!";

        // script is set only in Start, so without it StartGame advances stage straight to the next
        // map.
        if (script != null)
        {
            StartCoroutine(NextStepAfterPause());
        }
        else
        {
            StartGame();
        }
    }

    private IEnumerator NextStepAfterPause()
    {
        yield return new WaitForSeconds(1.5f);
        script.NextStep();
    }
    
    /// <summary>
    /// Closes the help menu and restores the state OpenHelp changed: it hides every page, resets to
    /// page 1, shows NotificationCam child 1 again and resumes time.
    /// </summary>
    private void Back()
    {
        helpMenu.SetActive(false);

        currentPage = 1;
		for (int i = 0; i < helpMenu.transform.GetChild(2).childCount; i++)
        {
            // Only children whose names contain "Page" are hidden, so the other children of the
            // help container keep their state.
            if (helpMenu.transform.GetChild(2).GetChild(i).name.Contains("Page"))
            {
                helpMenu.transform.GetChild(2).GetChild(i).gameObject.SetActive(false);
            }
        }
        
        GameObject cam = GameObject.Find("NotificationCam");
        if (cam != null)
        {
            cam.transform.GetChild(1).gameObject.SetActive(true);
        }
        
        Time.timeScale = 1;
    }

    /// <summary>
    /// Opens help at page child 1, which matches currentPage = 1, hides NotificationCam child 1 and
    /// pauses time. Update's timer and the MapStuff waits stop until Back resets timeScale.
    /// </summary>
    private void OpenHelp()
    {
        helpMenu.SetActive(true);
        helpMenu.transform.GetChild(2).GetChild(1).gameObject.SetActive(true);
        GameObject cam = GameObject.Find("NotificationCam");
        if (cam != null)
        {
            cam.transform.GetChild(1).gameObject.SetActive(false);
        }
        
        Time.timeScale = 0;
    }
    
    /// <summary>
    /// Swaps the visible page. currentPage is used directly as the child index, so "Next" moves one
    /// child forward and any other value moves one child back.
    /// </summary>
    private void ChangePage(string[] np)
    {
        helpMenu.transform.GetChild(2).GetChild(currentPage).gameObject.SetActive(false);
        if (np[0] == "Next")
        {
            currentPage++;
        }
        else
        {
            currentPage--;
        }

        helpMenu.transform.GetChild(2).GetChild(currentPage).gameObject.SetActive(true);
    }

    /// <summary>
    /// Shows the worksheet and hides worksheetMenu child 0's child 2, which WorksheetBack restores.
    /// </summary>
    private void OpenWorksheet()
    {
        worksheetMenu.SetActive(true);

        worksheetMenu.transform.GetChild(0).GetChild(2).gameObject.SetActive(false);
    }

    private void WorksheetBack()
    {
        worksheetMenu.transform.GetChild(0).GetChild(0).gameObject.SetActive(true);
        worksheetMenu.transform.GetChild(0).GetChild(2).gameObject.SetActive(true);
        // Hides the first three children under worksheetMenu child 0's child 1.
        for (int i = 0; i < 3; i++)
        {
            worksheetMenu.transform.GetChild(0).GetChild(1).GetChild(i).gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Adds one answer to the entry for id, or creates the entry. average_ans_time is set to the
    /// given time divided by the number of answers. For example, a first call at 12 seconds gives
    /// 12, and a second call for the same id at 30 seconds gives 30/2 = 15.
    /// </summary>
    public void SortAnsweredTopics(string id, bool correct, float timeTakenToAnswer)
    {
        if (answeredTopics.Count > 0)
        {
            int i = 0;

            for (i = 0; i < answeredTopics.Count; i++)
            {
                if (answeredTopics[i].topic_key == id)
                {
                    answeredTopics[i].num_asked++;

                    if (correct)
                    {
                        answeredTopics[i].num_correct++;
                    }

                    answeredTopics[i].average_ans_time = (timeTakenToAnswer / answeredTopics[i].num_asked);

                    break;
                }
            }

            // The loop ran to the end without a break, so no entry has this id and a new one is
            // appended with a count of 1.
            if (i == answeredTopics.Count)
            {
                if (answeredTopics[answeredTopics.Count - 1].topic_key != id)
                {
                    answeredTopics.Add(new TopicInfoHolder());

                    answeredTopics[answeredTopics.Count - 1].topic_key = id;
                    answeredTopics[answeredTopics.Count - 1].game_key = "basic_FractioQuest";

                    answeredTopics[answeredTopics.Count - 1].num_asked++;

                    if (correct)
                    {
                        answeredTopics[answeredTopics.Count - 1].num_correct++;
                    }

                    answeredTopics[answeredTopics.Count - 1].average_ans_time = timeTakenToAnswer;
                }
            }
        }
        else
        {
            // On an empty list, the first entry is created in the same way as in the not-found
            // case above.
            answeredTopics.Add(new TopicInfoHolder());

            answeredTopics[answeredTopics.Count - 1].topic_key = id;
            answeredTopics[answeredTopics.Count - 1].game_key = "basic_FractioQuest";

            answeredTopics[answeredTopics.Count - 1].num_asked++;

            if (correct)
            {
                answeredTopics[answeredTopics.Count - 1].num_correct++;
            }

            answeredTopics[answeredTopics.Count - 1].average_ans_time = timeTakenToAnswer;
        }
    }
    #endregion
}
