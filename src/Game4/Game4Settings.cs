/*
 * Runs a fraction mini-game. Question rows come from the inherited text table, and each question
 * builds a keypad and a draggable rail piece. A correct keypad answer scrolls the background to a
 * canyon grid that holds random scenery and one trap cell. Run then drives the train along
 * trackOrder and scrolls back, and the next question is generated. After five completed runs the
 * answered-topic statistics are saved when a save object exists, and control passes either to the
 * shared GameScript or to a restarted game at the next stage.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class Game4Settings : GenericGetText
{
    public GameObject tutorials;
    public GameObject popUp;
    public string participantID;
    /// <summary>
    /// Counted by Keypad on each submission; answeredTopics carries the per-topic totals that get
    /// saved.
    /// </summary>
    public int numCorrect, numIncorrect;
    public float avgAnsTime;
    public string topicKey;
    /// <summary>
    /// Grows every frame in Update and is zeroed only by StartGame, so it measures time since the
    /// current stage began, not time per question.
    /// </summary>
    public float timer;
    /// <summary>
    /// Zero-based stage index that picks the tutorial child, the question rows whose first column
    /// equals stage + 1, and the branch taken in GenerateQuestions and SetText.
    /// </summary>
    public int stage;
    public GameObject []questions;
    public GameObject qText;
    public GameObject button;
    GameScript script;
    public GameObject textPopUp;


    public List<TopicInfoHolder> answeredTopics = new List<TopicInfoHolder>();
    public int correctAmount, wiresAnswered, questionNo;
    int currentPage;

    public GameObject helpMenu;
    public GameObject worksheetMenu;
    /// <summary>
    /// Parent for every per-question object (question text, keypad, rail piece, trap hint), so
    /// ClearBoard can remove them all by walking its children.
    /// </summary>
    public GameObject junk;
    /// <summary>
    /// Children 0 and 1 are the two scrolling sections; the canyon grid is parented under child 1
    /// and the train moves between them.
    /// </summary>
    public GameObject background;
    /// <summary>
    /// Distance moved per frame in every movement loop, multiplied by Time.timeScale, so motion is
    /// frame-rate dependent and stops while the help menu sets the scale to 0.
    /// </summary>
    public float speed;


    public List<TrainGameQuestions> quests = new List<TrainGameQuestions>();

    //canyon variables


    public GameObject canyonTrack;
    public GameObject gridPrefab;
    private GameObject gridGO;
    public GameObject []scenery;
    /// <summary>
    /// Scenery and trap instances placed on the current grid; PlaceTrap reads entries 1 and 2, so
    /// the scenery must already be placed.
    /// </summary>
    public List<GameObject> objects = new List<GameObject>();
    public Sprite []tracks;
    public GameObject startingTrack;
    /// <summary>
    /// Points the train visits in order during MoveScreenBack; the exit point is appended there and
    /// the list is cleared after each run.
    /// </summary>
    public List<Vector3> trackOrder = new List<Vector3>();
    public GameObject runButton;
    public GameObject train;

    public GameObject keypadPrefab;
    public TextMeshPro answerBox;
    /// <summary>
    /// The integer the keypad entry must match as text for a submission to count as correct.
    /// </summary>
    int correctValue;
    public GameObject dragTrack;
    public float total = 0, totalRequired = 0;



    // Start is called before the first frame update
    public override void Start()
    {
        // The base class fills the text table that StartGame reads, so it must run first.
        base.Start();
        GameObject np = GameObject.Find("NotificationCam");

        if (np != null)
        {
            script = np.GetComponent<GameScript>();
            // With a notification camera present, stage is set to -1 so that the first StartGame
            // increments it to 0.
            script.NextStep();
            stage = -1;
        }

       

    }

    // Update is called once per frame
    void Update()
    {
        timer += Time.deltaTime;
    }

    public void SetStageNum(int stageNum)
    {
        // Offset by 2 because StartGame increments stage first: SetStageNum(3) gives stage 1,
        // StartGame makes it 2, and rows keyed "3" are loaded.
        stage = stageNum - 2;
    }

    /// <summary>
    /// Resets the per-stage counters and clears the topic statistics. It then advances stage and
    /// keeps only the text rows for the new stage as questions before generating the first one.
    /// </summary>
    public void StartGame()
    {
        wiresAnswered = 0;
        currentPage = 1;
        stage++;
        questionNo = 0;
        timer = 0;
        answeredTopics.Clear();
        quests.Clear();
        tutorials.transform.GetChild(stage).gameObject.SetActive(true);
        for (int i = 0; i < text.Length; i++)
        {
            if (text[i][0] == (stage + 1).ToString())
            {
                TrainGameQuestions tq = new TrainGameQuestions();
                tq.questionText = text[i][1];
                // Column 2 holds the answers separated by '|'; later code indexes these by
                // position, for example answers[4] in stage 2, so a row needs enough parts for its
                // stage.
                string[] str = text[i][2].Split('|'); //split into each of the requirements for the game
                tq.answers = str;
                quests.Add(tq);
            }

        }
        GenerateQuestions();



    }

    /// <summary>
    /// Builds one question. It shows a random question from quests, spawns a keypad and a rail
    /// piece under junk, and configures both for the current stage. Each branch sets correctValue,
    /// the label on the rail piece, the piece's horizontal scale and its wireValue. The scale is 2
    /// divided by the number of pieces needed, so that many pieces together span a width of 2.
    /// </summary>
    void GenerateQuestions()
    {
        total = 0;
        totalRequired = 1;
        List<int> generated = new List<int>();
        GameObject qtxt = Instantiate(qText, new Vector3(-5, 6, -0.1f), Quaternion.identity);
        qtxt.transform.parent = junk.transform;


        // quests must be non-empty; an empty list makes the index access below throw.
        int index = Random.Range(0, quests.Count);
        // Assigns the raw text first, so stages that SetText does not handle (stage 1) show the
        // question unformatted.
        qtxt.GetComponent<TEXDraw3D>().text = quests[index].questionText;
        SetText(qtxt.GetComponent<TEXDraw3D>(), quests[index].questionText);
        List<Vector3> freeSpaces = new List<Vector3>();


        GameObject keypad = Instantiate(keypadPrefab, new Vector3(6.75f, 4, 0), Quaternion.identity);
        keypad.transform.parent = junk.transform;
        // The last two keypad children are skipped; children 12 and 13 are used below as answer
        // displays rather than buttons.
        for (int x = 0; x < (keypad.transform.childCount - 2); x++)
        {
            keypad.transform.GetChild(x).GetComponent<GenericMenus>().scriptContainer = Camera.main.gameObject;
        }

        GameObject railTrack = Instantiate(dragTrack, new Vector3(2.35f, -6.5f, -1), Quaternion.identity);
        railTrack.transform.parent = junk.transform;
        //need to check the stage then set things like the slot active or not
        if (stage == 0)
        {
            int numerator = 0;
            int denom = 0;
            int addDenom = 0;
            string ques = quests[index].questionText.Replace(" ", string.Empty);
            string[] strSplit = ques.Split('\u00F7');
            string[] inStr = strSplit[0].Split('/');

            int.TryParse(inStr[0], out numerator);
            int.TryParse(inStr[1], out denom);
            // A divisor that parses as 0, including a failed parse, makes the modulo below throw a
            // DivideByZeroException.
            int.TryParse(strSplit[1], out addDenom);

            keypad.transform.GetChild(13).gameObject.SetActive(true);
            answerBox = keypad.transform.GetChild(13).GetChild(0).GetComponent<TextMeshPro>();
            answerBox.text = "?";
            float div = ((float)denom / numerator);
            // When the numerator divides evenly, the answer keeps the denominator and shrinks the
            // numerator; otherwise it keeps the numerator and multiplies the denominator.
            if ((numerator % addDenom) == 0)
            {
                numerator = numerator / addDenom;
                keypad.transform.GetChild(13).GetChild(1).GetComponent<TextMeshPro>().text = denom.ToString();
                correctValue = numerator; //need this to compare to the answer;
                
            }
            else
            {
                denom = denom * addDenom;
                keypad.transform.GetChild(13).GetChild(1).GetComponent<TextMeshPro>().text = denom.ToString();
                correctValue = numerator;
            }

            railTrack.transform.localScale = new Vector3(2f / addDenom, 1, 1);
            railTrack.transform.GetChild(1).GetComponent<TEXDraw3D>().text = (@"\frac{" + numerator.ToString() + "}{" + denom.ToString() + "}");
            railTrack.transform.GetChild(1).transform.localScale = new Vector3(addDenom / 2f, 1, 1);
            railTrack.transform.GetComponent<Game4TrackDrag>().wireValue = (1.0f / addDenom);
           
            

        }
        // In stage 1, answers[0] is both the expected keypad value and the number of pieces, and
        // answers[1] is the piece label. With answers "4" and "1/8", the answer is 4, the scale is
        // 0.5 and wireValue is 0.25.
        if (stage == 1)
        {
            //a/b x c/d type question
            keypad.transform.GetChild(13).gameObject.SetActive(false);
            answerBox = keypad.transform.GetChild(12).GetComponent<TextMeshPro>();
            answerBox.text = "?";
            int numerator = 0;
            int denom = 0;
            int inNum = 0;
            string[] str = quests[index].answers[1].Split('/');
            int.TryParse(quests[index].answers[0], out numerator); //the denominator for the wire
            int.TryParse(str[0], out inNum);
            int.TryParse(str[1], out denom);
            correctValue = numerator;
            railTrack.transform.localScale = new Vector3(2 / (float)numerator, 1, 1);
            railTrack.transform.GetChild(1).GetComponent<TEXDraw3D>().text = (@"\frac{" + inNum.ToString() + "}{" + denom.ToString() + "}");
            railTrack.transform.GetChild(1).transform.localScale = new Vector3((float)numerator/2, 1, 1);
            railTrack.transform.GetComponent<Game4TrackDrag>().wireValue = (1.0f / numerator);
            


        }
        // Stage 2 answers[0] is either a mixed number "w&n/d" or a plain integer, and answers[4]
        // always supplies the piece label. The number of pieces, totalHeight, drives the scale and
        // wireValue.
        if (stage == 2)
        {
            int numerator = 0, denom = 0;
            int inNumerator = 0, inDenom = 0;
            float totalHeight = 0;
            // Mixed-number branch: for "1&3/4", the whole part 1 goes on display 12, the keypad
            // answer is the numerator 3, the denominator 4 is shown, and totalHeight = 1*4 + 3 =
            // 7.
            if(quests[index].answers[0].Contains("&"))
            {
                keypad.transform.GetChild(13).gameObject.SetActive(true);
                answerBox = keypad.transform.GetChild(13).GetChild(0).GetComponent<TextMeshPro>();
                answerBox.text = "?";
                //a & c/d type question
                string[] wholeStr = quests[index].answers[0].Split('&');
                string[] strSplit = wholeStr[1].Split('/');
                keypad.transform.GetChild(12).GetComponent<TextMeshPro>().text = wholeStr[0];
                int.TryParse(strSplit[0], out numerator); //the numerator for the wire
                correctValue = numerator;
                int.TryParse(strSplit[1], out denom);
                int wholeNum = 0;
                int.TryParse(wholeStr[0], out wholeNum);
                totalHeight = (wholeNum * denom) + numerator;

                keypad.transform.GetChild(13).GetChild(1).GetComponent<TextMeshPro>().text = strSplit[1];
                // Moves the whole-number display and the fraction display next to each other so
                // they read as one mixed number.
                keypad.transform.GetChild(12).transform.localPosition = new Vector3(-0.2f, 1.333f, -0.1f);
                keypad.transform.GetChild(13).transform.localPosition = new Vector3(0.2f, 1.53f, -0.1f);

            }
            else
            {
                keypad.transform.GetChild(13).gameObject.SetActive(false);
                answerBox = keypad.transform.GetChild(12).GetComponent<TextMeshPro>();
                answerBox.text = "?";
                int.TryParse(quests[index].answers[0], out numerator); //the numerator for the wire
                correctValue = numerator;
                int.TryParse(quests[index].answers[4].Split('/')[0], out inNumerator);
                int.TryParse(quests[index].answers[4].Split('/')[1], out inDenom);
                // Plain-integer branch: pieces = answer × label denominator, so an answer of 3
                // with label "1/4" gives 12 pieces.
                totalHeight = correctValue * inDenom;


            }
            
            // Re-read after both branches because the mixed-number branch does not parse
            // answers[4] itself.
            int.TryParse(quests[index].answers[4].Split('/')[0], out inNumerator); //intnum
            int.TryParse(quests[index].answers[4].Split('/')[1], out inDenom); //denom
            railTrack.transform.localScale = new Vector3(2 / totalHeight, 1, 1);
            railTrack.transform.GetChild(1).GetComponent<TEXDraw3D>().text = (@"\frac{" + inNumerator.ToString() + "}{" + inDenom.ToString() + "}");
            railTrack.transform.GetChild(1).transform.localScale = new Vector3(totalHeight/2, 1, 1);
            railTrack.transform.GetComponent<Game4TrackDrag>().wireValue = (1.0f / totalHeight);
           
        }
    }
    /// <summary>
    /// Rewrites the question as TeX fractions for stages 0 and 2, splitting on single spaces, so
    /// tokens must be separated by exactly one space. Stage 0 turns "a/b ÷ c" into \frac{a}{b} ÷ c.
    /// In stage 2, four tokens mean a leading token before two fractions; otherwise there are three
    /// tokens, fraction operator fraction.
    /// </summary>
    void SetText(TEXDraw3D txtObj, string qtxt)
    {
        if (stage == 0)
        {

            string[] parts = qtxt.Split(' ');
            string[] fraction = parts[0].Split('/');

            txtObj.text = (@"\frac{" + fraction[0] + "}{" + fraction[1] + "} " + parts[1] + " " + parts[2]);
        }
        if (stage == 2)
        {
            string[] expression = qtxt.Split(' ');
            if(expression.Length == 4)
            {
                string[] firstFraction = expression[1].Split('/');
                string[] secondFraction = expression[3].Split('/');

                txtObj.text = (expression[0] + " " + @"\frac{" + firstFraction[0] + "}{" + firstFraction[1] + "} " + expression[2] + " " + @"\frac{" + secondFraction[0] + "}{" + secondFraction[1] + "}");
            }
            else
            {
                string[] firstFraction = expression[0].Split('/');
                string[] secondFraction = expression[2].Split('/');

                txtObj.text = (@"\frac{" + firstFraction[0] + "}{" + firstFraction[1] + "} " + expression[1] + " " + @"\frac{" + secondFraction[0] + "}{" + secondFraction[1] + "}");
            }
        }
    }
    /// <summary>
    /// Handles keypad presses. ans[0] is "Submit", "Clear" or the pressed key text. A correct
    /// submit starts the canyon sequence, while a wrong one is only recorded. Digit input replaces
    /// the "?" placeholder and is capped at three characters.
    /// </summary>
    void Keypad(string[] ans)
    {
        if(ans[0] == "Submit")
        {
            // The comparison is on strings, so leading zeros or the "?" placeholder never match.
            if(correctValue.ToString() == answerBox.text)
            {
                    canyonTrack.SetActive(true);
                    // The board is cleared before MoveScreen spawns the grid, so only the previous
                    // question's objects are removed.
                    ClearBoard();
                    StartCoroutine(MoveScreen());
                    // The recorded time is the stage timer, which is not reset per question.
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
        else if(ans[0] == "Clear")
        {
            answerBox.text = "?";

        }
        else if(answerBox.text.Length < 3)
        {
            if(answerBox.text.Contains("?"))
            {
                answerBox.text = string.Empty;

            }
            answerBox.text += ans[0];
        }

    }
    /// <summary>
    /// Scans every grid cell; a single cell that is both track and trap blocks the run. Otherwise
    /// the run button is hidden so the coroutine cannot be started twice.
    /// </summary>
    void Run() //only run when no track has been built on a trap square
    {
        bool trackOnTrap = false;
        for(int i = 0; i < gridGO.transform.childCount; i++)
        {
            if (gridGO.transform.GetChild(i).GetComponent<Game4Grid>().isTrack && gridGO.transform.GetChild(i).GetComponent<Game4Grid>().sandTrap)
            {
                //dont run
                trackOnTrap = true;
                break;
            }
        }
        if(!trackOnTrap)
        {
            runButton.SetActive(false);
            StartCoroutine(MoveScreenBack());
        }
       
    }

    /// <summary>
    /// Starts the canyon stage. It spawns the grid, drives the train to the entry point, and
    /// reparents the train so it scrolls with the canyon section. It places four scenery items and
    /// then the trap, which depends on them, and scrolls the background left by 32 before advancing
    /// the tutorial.
    /// </summary>
    IEnumerator MoveScreen()
    {
        //start of canyon level
        gridGO = Instantiate(gridPrefab, new Vector3(0, 0, 0), Quaternion.identity);
        gridGO.transform.parent = background.transform.GetChild(1).gameObject.transform;
        gridGO.transform.localPosition = new Vector3(0, 0, -1);

        // The grid's child 36 is taken as the track start cell, so the grid prefab must have at
        // least 37 cells.
        startingTrack = gridGO.transform.GetChild(36).gameObject;
        // Exact position equality ends the loop because MoveTowards lands exactly on the target
        // once within one step.
        while (train.transform.position != new Vector3(16, -1.17f, -0.1f))
        {
            train.transform.position = Vector3.MoveTowards(train.transform.position,
                                                         new Vector3(16, -1.17f, -0.1f),
                                                         Time.timeScale * speed);


            yield return new WaitForEndOfFrame();
        }
        train.transform.parent = background.transform.GetChild(1).transform; 
        yield return new WaitForSeconds(0.5f);

        // Places one item each from scenery[0] to scenery[3]; scenery[4] is used by PlaceTrap.
        for (int i = 0; i < 4; i++)
        {
            PlaceScenery(i);

        }
        yield return new WaitForSeconds(2f);
        PlaceTrap();
        while (background.transform.position != new Vector3(-32, 0, 0))
        {
            background.transform.position = Vector3.MoveTowards(background.transform.position,
                                                         new Vector3(-32, 0, 0),
                                                         Time.timeScale * speed);


            yield return new WaitForEndOfFrame();
        }
        canyonTrack.SetActive(false);
        background.transform.GetChild(0).transform.localPosition = new Vector3(64, 0, 5); //move the train back
        tutorials.transform.GetChild(stage).GetComponent<GennericTutorial>().ChangeStage(2);
    }
    /// <summary>
    /// Runs the built route. It adds the exit point, then for each point turns the train toward it
    /// using atan2 converted to degrees and moves it there. After that it hands the train back to
    /// the first section, scrolls to -64, and snaps the background back to the origin for the next
    /// question.
    /// </summary>
    IEnumerator MoveScreenBack()
    {
        tutorials.transform.GetChild(stage).GetComponent<GennericTutorial>().ChangeStage(3);
        trackOrder.Add(new Vector3(16, -1.17f, -0.1f));
        for(int i = 0; i < trackOrder.Count; i++)
        {
            float AngleRad = Mathf.Atan2(trackOrder[i].y - train.transform.position.y, trackOrder[i].x - train.transform.position.x);
            float AngleDeg = (180 / Mathf.PI) * AngleRad;
            train.transform.rotation = Quaternion.Euler(0, 0, AngleDeg);
            while (train.transform.position != trackOrder[i])
            {
                //move the train along the orderedTracks
                trackOrder[i] = new Vector3(trackOrder[i].x, trackOrder[i].y, -0.1f);
                train.transform.position = Vector3.MoveTowards(train.transform.position,
                                                         trackOrder[i],
                                                         Time.timeScale * speed);


                yield return new WaitForEndOfFrame();
            }
        }
        train.transform.parent = background.transform.GetChild(0).transform;
        yield return new WaitForSeconds(0.5f);
        while (background.transform.position != new Vector3(-64, 0, 0))
        {
            background.transform.position = Vector3.MoveTowards(background.transform.position,
                                                         new Vector3(-64, 0, 0),
                                                         Time.timeScale * speed);


            yield return new WaitForEndOfFrame();
        }
        // Snapping to zero after the -64 scroll restores the starting view.
        background.transform.position = Vector3.zero;
        background.transform.GetChild(0).transform.localPosition = new Vector3(0, 0, 5); //move the train back


        //start of next question

        Destroy(gridGO);
        ClearBoard();
        objects.Clear();
        // A wire counts as answered only after a successful run, so five runs end the game.
        wiresAnswered++;
        trackOrder.Clear();
        if (wiresAnswered == 5)
        {
            EndGame();
        }
        else
        {
            GenerateQuestions();
        }
    }
    /// <summary>
    /// Picks a random cell with x from 1 to 10 and y from 1 to 4 and puts scenery[i] there if it is
    /// empty. When no object was added it calls itself again, so it retries until it finds a free
    /// cell among the matching ones.
    /// </summary>
    void PlaceScenery(int i)
    {
        int x = Random.Range(1, 11);
        int y = Random.Range(1, 5);
        int placed = objects.Count;

        for (int j = 0; j < gridGO.transform.childCount; j++)
        {            
            if (gridGO.transform.GetChild(j).GetComponent<Game4Grid>().gridPos.x == x
                && gridGO.transform.GetChild(j).GetComponent<Game4Grid>().gridPos.y == y
                && gridGO.transform.GetChild(j).GetComponent<Game4Grid>().hasObject == false)
            {
                GameObject obj = Instantiate(scenery[i], gridGO.transform.GetChild(j).transform.position, Quaternion.identity);

                obj.transform.parent = gridGO.transform.GetChild(j).transform;
                gridGO.transform.GetChild(j).GetComponent<Game4Grid>().hasObject = true;
                objects.Add(obj);
                
            }
        }
        if (objects.Count == placed) //the cell was taken: pick again
        {
            PlaceScenery(i);
        }
    }
    /// <summary>
    /// Chooses scenery item 1 or 2 and one of four neighbour directions. It turns the neighbouring
    /// cell into a trap and adds a hint built from the direction phrase and the scenery object's
    /// name with "(Clone)" removed. If that neighbour already holds an object, it recurses to
    /// choose again. If the neighbour lies outside the grid, no cell matches and no trap is placed.
    /// </summary>
    void PlaceTrap()
    {
        int j = Random.Range(1, 3);//cactus or lake
        int i = Random.Range(0, 4);//where will it be 0 = left 1 = right 2 = up 3 = down
        int x = 0;
        int y = 0;
        if (i == 0)
        {
            x = -1;
            y = 0;
        }
        if (i == 1)
        {
            x = 1;
            y = 0;
        }
        if (i == 2)
        {
            x = 0;
            y = 1;
        }
        if (i == 3)
        {
            x = 0;
            y = -1;
        }
        x += (int)objects[j].transform.parent.GetComponent<Game4Grid>().gridPos.x;
        y += (int)objects[j].transform.parent.GetComponent<Game4Grid>().gridPos.y;
        for (int k = 0; k < gridGO.transform.childCount; k++)
        {
            if (gridGO.transform.GetChild(k).GetComponent<Game4Grid>().gridPos.x == x
                  && gridGO.transform.GetChild(k).GetComponent<Game4Grid>().gridPos.y == y)
            {
                if(gridGO.transform.GetChild(k).GetComponent<Game4Grid>().hasObject == false)
                {
                    GameObject obj = Instantiate(scenery[4], gridGO.transform.GetChild(k).transform.position, Quaternion.identity);
                    obj.transform.parent = gridGO.transform.GetChild(k).transform;
                    gridGO.transform.GetChild(k).GetComponent<Game4Grid>().sandTrap = true;
                    // Hides the first child's sprite on the trap cell; the trap itself is drawn by
                    // the scenery[4] instance.
                    gridGO.transform.GetChild(k).GetChild(0).GetComponent<SpriteRenderer>().enabled = false;

                    objects.Add(obj);
                    GameObject txt = Instantiate(qText, new Vector3(0, 7, -2f), Quaternion.identity);
                    txt.GetComponent<TEXDraw3D>().text = "Avoid building on the square XX the YY.";
                    txt.transform.parent = junk.transform;

                    if(i == 0)
                    {
                        txt.GetComponent<TEXDraw3D>().text = txt.GetComponent<TEXDraw3D>().text.Replace("XX", "to the left of");

                    }
                    if (i == 1)
                    {
                        txt.GetComponent<TEXDraw3D>().text = txt.GetComponent<TEXDraw3D>().text.Replace("XX", "to the right of");

                    }
                    if (i == 2)
                    {
                        txt.GetComponent<TEXDraw3D>().text = txt.GetComponent<TEXDraw3D>().text.Replace("XX", "above");

                    }
                    if (i == 3)
                    {
                        txt.GetComponent<TEXDraw3D>().text = txt.GetComponent<TEXDraw3D>().text.Replace("XX", "below");

                    }
                    txt.GetComponent<TEXDraw3D>().text = txt.GetComponent<TEXDraw3D>().text.Replace("YY", objects[j].name);
                    txt.GetComponent<TEXDraw3D>().text = txt.GetComponent<TEXDraw3D>().text.Replace("(Clone)", string.Empty);

                }
                else
                {
                    PlaceTrap();
                }

            }
        }
    }
    /// <summary>
    /// Unity defers Destroy to the end of the frame, so the children stay in place during these
    /// index loops and every one of them is visited.
    /// </summary>
    public void ClearBoard()
    {
        for (int i = 0; i < questions.Length; i++)
        {
            Destroy(questions[i]);
        }
        for (int i = 0; i < junk.transform.childCount; i++)
        {
            Destroy(junk.transform.GetChild(i).gameObject);
        }
        if(background.transform.GetChild(0).GetChild(1).transform.childCount > 0)
        {
            for (int i = 0; i < background.transform.GetChild(0).GetChild(1).transform.childCount; i++)
            {
                Destroy(background.transform.GetChild(0).GetChild(1).GetChild(i).gameObject);
            }
        }
        
    }

    /// <summary>
    /// Saves the topic statistics only when both the notification camera and the "Save Object"
    /// exist, then shows the completion pop-up, replacing any earlier one. Under the shared script
    /// it advances after a pause; without it, StartGame runs immediately and moves on to the next
    /// stage.
    /// </summary>
    public void EndGame()
    {
        GameObject npc = GameObject.Find("NotificationCam");

        if (npc != null)
        {
            GameObject save = GameObject.Find("Save Object");
            if(save != null)
            {
                save.GetComponent<FramingSave>().topics = answeredTopics;
                save.GetComponent<FramingSave>().DoSave();
            }

        }
        if (popUp != null)
            Destroy(popUp);
        popUp = Instantiate(textPopUp, new Vector3(0, 0, -4), Quaternion.identity);
        popUp.GetComponent<TextMeshPro>().text = "LEVEL COMPLETE!";
        if (script != null)
        {
           
            StartCoroutine(NextStepAfterPause());
        }
        else
        {
            StartGame();
        }
    }
    /// <summary>
    /// WaitForSeconds uses scaled time, so this pause lasts longer if the help menu has stopped
    /// time.
    /// </summary>
    IEnumerator NextStepAfterPause()
    {
        yield return new WaitForSeconds(1.5f);
        script.NextStep();
    }
    /// <summary>
    /// Closes help: hides every child named "Page", resets to page 1, shows the notification
    /// camera's child 1 again and restores normal time.
    /// </summary>
    void Back()
    {
        helpMenu.SetActive(false);
        currentPage = 1;
        for (int i = 0; i < helpMenu.transform.GetChild(2).childCount; i++)
        {
            if (helpMenu.transform.GetChild(2).GetChild(i).name.Contains("Page"))
                helpMenu.transform.GetChild(2).GetChild(i).gameObject.SetActive(false);
        }
        GameObject np = GameObject.Find("NotificationCam");

        if (np != null)
            np.transform.GetChild(1).gameObject.SetActive(true);
        Time.timeScale = 1;
    }

    /// <summary>
    /// Opens help on page 1 and sets timeScale to 0, which also freezes every speed-scaled movement
    /// loop until Back.
    /// </summary>
    void OpenHelp()
    {
        helpMenu.SetActive(true);
        helpMenu.transform.GetChild(2).GetChild(1).gameObject.SetActive(true);
       
        GameObject np = GameObject.Find("NotificationCam");

        if (np != null)
            np.transform.GetChild(1).gameObject.SetActive(false);

     
        Time.timeScale = 0;
    }

    /// <summary>
    /// Pages are the help container's children indexed by currentPage; "Next" moves forward and any
    /// other value moves back.
    /// </summary>
    void ChangePage(string[] np)
    {
        helpMenu.transform.GetChild(2).GetChild(currentPage).gameObject.SetActive(false);
        if (np[0] == "Next")
            currentPage++;
        else
            currentPage--;


        helpMenu.transform.GetChild(2).GetChild(currentPage).gameObject.SetActive(true);
    }


    void OpenWorksheet()
    {
        worksheetMenu.SetActive(true);
        worksheetMenu.transform.GetChild(0).GetChild(2).gameObject.SetActive(false);
    }
    void WorksheetBack()
    {
        
        worksheetMenu.transform.GetChild(0).GetChild(0).gameObject.SetActive(true);
        worksheetMenu.transform.GetChild(0).GetChild(2).gameObject.SetActive(true);
        for (int i = 0; i < 3; i++)
        {
            worksheetMenu.transform.GetChild(0).GetChild(1).GetChild(i).gameObject.SetActive(false);
        }
    
    }
    /// <summary>
    /// Updates or adds the statistics entry for the topic id. A match raises num_asked and, if
    /// correct, num_correct, and sets average_ans_time to the given time divided by num_asked. For
    /// example, a second answer at timer 12 gives 12 / 2 = 6. A new id is appended with one ask and
    /// the given time unchanged.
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
                    answeredTopics[i].num_asked += 1;

                    if (correct)
                    {
                        answeredTopics[i].num_correct += 1;
                    }
                    answeredTopics[i].average_ans_time = timeTakenToAnswer / answeredTopics[i].num_asked;
                    break;
                }
                
             
            }
            // i equals Count only when the loop ended without a match, so this branch appends a
            // new entry for an unseen id.
            if (i == answeredTopics.Count && answeredTopics[i-1].topic_key != id)
            {
                answeredTopics.Add(new TopicInfoHolder());
                answeredTopics[answeredTopics.Count - 1].topic_key = id;
                answeredTopics[answeredTopics.Count - 1].game_key = "basic_FractioQuest";
                answeredTopics[answeredTopics.Count - 1].num_asked += 1;
                if (correct)
                {
                    answeredTopics[answeredTopics.Count - 1].num_correct += 1;
                }
                answeredTopics[answeredTopics.Count - 1].average_ans_time = timeTakenToAnswer;

            }

        }
        else
        {
            answeredTopics.Add(new TopicInfoHolder());
            answeredTopics[answeredTopics.Count - 1].topic_key = id;
            answeredTopics[answeredTopics.Count - 1].game_key = "basic_FractioQuest";
            answeredTopics[answeredTopics.Count - 1].num_asked += 1;
            if (correct)
            {
                answeredTopics[answeredTopics.Count - 1].num_correct += 1;
            }
            answeredTopics[answeredTopics.Count - 1].average_ans_time = timeTakenToAnswer;
        }


    }


}
