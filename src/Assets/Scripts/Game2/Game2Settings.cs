/*
 * Runs a three-stage fraction game in which chimney pieces with fraction values are matched to
 * stands. StartGame takes the rows of the inherited text table whose first column equals the
 * 1-based stage and parses them into question lists. GenerateQuestions then builds one board from
 * the entry at questionNo. When a board is finished, ClearBoard destroys the stands and everything
 * under items, advances the per-stage counters, and either builds the next board or calls EndGame
 * once the stage's question count is reached. EndGame saves the per-topic tallies gathered by
 * SortAnsweredTopics, shows a popup, and either hands control to GameScript after a pause or
 * starts the next stage itself. The help and worksheet methods pause and resume play through
 * Time.timeScale.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.SceneManagement;
using TexDrawLib;
using UnityEngine.UI;

/// <summary>
/// Relies on GenericGetText for Start and for the text table. Each row of that table is indexed by
/// column: column 0 holds the stage number and the other columns hold the question data that
/// StartGame parses.
/// </summary>
public class Game2Settings : GenericGetText
{	
	/// <summary>
	/// Holds one child per stage; StartGame activates the child whose index equals the 0-based
	/// stage.
	/// </summary>
	public GameObject tutorials;
    /// <summary>
    /// Latest end-of-level popup; EndGame destroys the previous one before creating a new one, so
    /// only one is shown at a time.
    /// </summary>
    public GameObject popUp;

    public string participantID;
    //player result variables
    public int numCorrect, numIncorrect;
    public float avgAnsTime;
    public string topicKey;
    //generic game variables
    public float timer;

    /// <summary>
    /// wireQuestions and pipe are the stand and chimney prefabs. items is the parent of every loose
    /// object on a board, so ClearBoard can remove them all by walking its children.
    /// </summary>
    public GameObject wireQuestions, items, pipe;
    /// <summary>
    /// Holds the 0-based stage once StartGame has run. Before that it is -1 (set in Start) or
    /// stageNum - 2 (set in SetStageNum), because StartGame increments it first.
    /// </summary>
    public int stage;

	/// <summary>
	/// Stand objects of the current board, by slot. It needs at least five entries, because stage 0
	/// and the second stage 1 layout fill indices 0 to 4.
	/// </summary>
	public GameObject[] questions;
	/// <summary>
	/// Prompt text shown above the board. Stage 1 also clones it as the template for the sum label
	/// under each stand.
	/// </summary>
	public GameObject qText;
    /// <summary>
    /// Set only when a NotificationCam object exists at Start. EndGame uses its presence to choose
    /// between handing over to GameScript and starting the next stage itself.
    /// </summary>
    GameScript script;
    public GameObject textPopUp;

	public int correctAmount;
	/// <summary>
	/// Reset to zero by ClearBoard before each new board.
	/// </summary>
	public int wiresAnswered;

	/// <summary>
	/// Denominator of the chimney set offered on a stage 0 board. It is 4 at the start of stage 0
	/// and ClearBoard raises it after each board; it is 0 on the other stages.
	/// </summary>
	public int startingFrac;
	/// <summary>
	/// Index of the next question to build. GenerateQuestions increments it after every board, so
	/// inside ClearBoard it has already moved past the board just played.
	/// </summary>
	public int questionNo = 0;
    /// <summary>
    /// Child index of the visible help page under the help menu's third child; page 1 is the first
    /// page.
    /// </summary>
    int currentPage;
    public GameObject helpMenu, worksheetMenu;

    public GameObject steamSmoke;

    [System.Serializable]
	public class ChimneyGameQuestion{
		public string[] questionText;
		public List<float> wireLengths = new List<float>();
		public int wiresNeeded;
	}

	public List<ChimneyGameQuestion> quests = new List<ChimneyGameQuestion>() {	};


    [System.Serializable]
    public class ChimneyStage2Question {
        public string[] questionText, fractions, chimneyLengths, chimneysAllowed;
    }

    public List<ChimneyStage2Question> q2 = new List<ChimneyStage2Question>() { };

    /// <summary>
    /// s3p1 and s3p2 are the two stage 2 board prefabs. drone, moveArea and dragdrop are hidden
    /// whenever stage 2 loads its rows.
    /// </summary>
    public GameObject drone, moveArea, dragdrop, s3p1, s3p2;

    /// <summary>
    /// Current stage 2 board instance. It is not under items, so ClearBoard destroys it separately.
    /// </summary>
    GameObject stage3;
    /// <summary>
    /// Reset to zero by ClearBoard for each stage 2 board.
    /// </summary>
    public int stage3Counter;

    /// <summary>
    /// Indexed directly by denominator, so it needs an entry for the largest denominator in the
    /// data. Stage 0 alone reaches index 8, which means at least nine entries.
    /// </summary>
    public Color[] chimneyColours;

    /// <summary>
    /// Marker prefab placed under a stage 1 stand for each allowed chimney, tinted by that
    /// chimney's denominator.
    /// </summary>
    public GameObject whitecircle;
    /// <summary>
    /// Per-topic tallies built by SortAnsweredTopics. StartGame clears them and EndGame hands them
    /// to the save object.
    /// </summary>
    public List<TopicInfoHolder> answeredTopics = new List<TopicInfoHolder>();
    /// <summary>
    /// Emptied by ClearBoard after each board of every stage.
    /// </summary>
    public List<string> dontDuplicate = new List<string>();

	// Use this for initialization
	public override void Start () 
	{
		// Runs GenericGetText's setup before any stage can start.
		base.Start();
        // When a NotificationCam exists, GameScript drives the flow: NextStep is called and stage
        // is set to -1, so the first StartGame lands on stage 0. Without it, stage keeps its
        // current value until SetStageNum changes it.
        GameObject notificationCam = GameObject.Find("NotificationCam");
        if (notificationCam != null)
        {
            script = notificationCam.GetComponent<GameScript>();
            script.NextStep();
            stage = -1;
        }
	}	

    public void SetStageNum(int stageNum)
    {
        // Stores two less than the 1-based stageNum because StartGame increments stage first. For
        // example, SetStageNum(2) stores 0 here, and stage becomes 1 after StartGame.
        stage = stageNum - 2;
    }

    public void StartGame() // Called when a scene is loaded from the game main menu
    {
        // The question lists are rebuilt from text every time a stage starts, so entries from the
        // previous stage never carry over.
        quests.Clear();
        q2.Clear();
        currentPage = 1;

        // stage must be advanced before the tutorial lookup and the row filter below, since both
        // depend on it.
        stage++;
        questionNo = 0;
        timer = 0;

        answeredTopics.Clear();

        tutorials.transform.GetChild(stage).gameObject.SetActive(true);

        for (int i = 0; i < text.Length; i++)
        {
            
        
            // Only rows whose column 0 equals the 1-based stage are parsed, e.g. rows marked "2"
            // while stage is 1. Their order in text becomes the order of the questions.
            if(text[i][0] == (stage + 1).ToString())
            {
                
                    if (stage == 0)
                    {
                        ChimneyGameQuestion question = new ChimneyGameQuestion();

                        question.questionText = text[i][2].Split('|');

                        // Always records five stand lengths. Each length is 1 when column 4 has
                        // any text; otherwise it is parsed from questionText[1..5] as 'a/b', so
                        // '3/4' gives 0.75, and such rows need six '|'-separated parts.
                        for (int j = 0; j < 5; j++)
                        {
                            if (text[i][4] != string.Empty)
                            {
                                question.wireLengths.Add(1);
                            }
                            else
                            {
                                string[] wirelength = question.questionText[j + 1].Split('/');
                                question.wireLengths.Add(float.Parse(wirelength[0]) / float.Parse(wirelength[1]));
                            }

                        }

                        if (text[i][6] != string.Empty)
                        {
                            int n = 0;
                            // TryParse leaves n at 0 on unreadable text, so a bad or empty column
                            // 6 both give wiresNeeded 0.
                            int.TryParse(text[i][6], out n);

                            question.wiresNeeded = n;
                        }
                        else
                        {
                            question.wiresNeeded = 0;
                        }

                        quests.Add(question);
                    }

                    if (stage == 1)
                    {
                        ChimneyStage2Question question = new ChimneyStage2Question();

                        question.questionText = text[i][2].Split('|');
                        question.fractions = text[i][3].Split('|');
                        question.chimneyLengths = text[i][4].Split('|');
                        // Stage 1 allowed-chimney lists are split on '$', giving one group per
                        // stand. GenerateQuestions splits each group again on '|'.
                        question.chimneysAllowed = text[i][6].Split('$');
                        q2.Add(question);
                    }

                    if (stage == 2)
                    {
                        // Runs once per matching row, which has the same effect as running it
                        // once.
                        drone.SetActive(false);
                        dragdrop.SetActive(false);
                        moveArea.SetActive(false);

                        ChimneyStage2Question question = new ChimneyStage2Question();

                        question.questionText = text[i][2].Split('|');
                        question.fractions = text[i][3].Split('|');
                        // For stage 2, chimneyLengths comes from column 1 and chimneysAllowed from
                        // column 4, unlike stage 1.
                        question.chimneyLengths = text[i][1].Split('|');
                        question.chimneysAllowed = text[i][4].Split('|');

                        q2.Add(question);
                    }
                
            }
        }

        if (stage == 0)
        {
            // Stage 0 starts with quarters; ClearBoard raises the denominator from here.
            startingFrac = 4;
        }
        else
        {
            startingFrac = 0;
        }


        GenerateQuestions();
    }

    private void Update()
    {
        // Uses scaled delta time, so the timer stops while OpenHelp has Time.timeScale at 0.
        timer = timer + Time.deltaTime;
    }

    void GenerateQuestions()
    {
        // Cleared first, so a prompt only shows when the current board sets one.
        qText.GetComponent<TextMeshPro>().text = string.Empty;
        if (stage == 0)
        {
            

            // Stage 0 places five stands at x = -14, -10.5, -7, -3.5 and 0.
            for (int i = 0; i < 5; i++)
            {
                GameObject wire = Instantiate(wireQuestions, new Vector3(-14 + (i * 3.5f), -6, -0.5f), Quaternion.identity);
                wire.GetComponent<Game2Question>().stageNum[stage] = true;
                wire.GetComponent<Game2Question>().totalRequired = quests[questionNo].wireLengths[i];
                wire.GetComponent<Game2Question>().wiresNeeded = quests[questionNo].wiresNeeded;
                // A questionText with more than one part supplies a fraction label for each stand;
                // otherwise every stand is labelled 1.
                if (quests[questionNo].questionText.Length > 1)
                {
                    string[] fraction = quests[questionNo].questionText[i + 1].Split('/');
                    wire.transform.GetChild(0).GetChild(0).gameObject.SetActive(true);
                    wire.transform.GetChild(0).GetChild(0).GetComponent<TextMeshPro>().text = fraction[0];
                    wire.transform.GetChild(0).GetChild(0).GetChild(0).GetComponent<TextMeshPro>().text = fraction[1];
                    // Reparenting the label to items means ClearBoard's loop over items removes it
                    // along with the chimneys.
                    wire.transform.GetChild(0).transform.parent = items.transform;

                    qText.GetComponent<TextMeshPro>().text = "Use 2 chimneys to complete these stands";
                }
                else
                {
                    wire.transform.GetChild(0).GetChild(1).GetComponent<TextMeshPro>().text = "1";
                    wire.transform.GetChild(0).transform.parent = items.transform;
                }
                questions[i] = wire;
            }

            // Creates one chimney per multiple of 1/startingFrac, from 1/startingFrac up to the
            // whole. For example, startingFrac 5 gives 1/5 to 5/5, placed 2 units apart from x =
            // 2.8.
            for (int i = 0; i < startingFrac; i++)
            {
                GameObject chimney = Instantiate(pipe, new Vector3(2.8f + (i * 2), -8, -1), Quaternion.identity);
                chimney.transform.GetChild(0).GetComponent<TextMeshPro>().text = (i + 1).ToString();
                chimney.transform.GetChild(0).GetChild(1).GetComponent<TextMeshPro>().text = startingFrac.ToString();
                chimney.GetComponent<Game2Chimney>().wireValue = (float)(i + 1) / startingFrac;
                chimney.GetComponent<SpriteRenderer>().color = chimneyColours[startingFrac]; 
                chimney.transform.parent = items.transform;
                // Height grows with the value: yScale = 2 × (i+1)/startingFrac, so 3/4 gets 1.5.
                // The label's y scale is set to the inverse of that times 0.5 (4/4/3 = 1/3), which
                // keeps its net height at 0.5 whatever the chimney's length.
                float yScale = 1f / startingFrac * 2 * (i + 1);
                chimney.transform.localScale = new Vector3(1, yScale, 1);
                chimney.transform.GetChild(0).localScale = new Vector3(0.5f, ((float)startingFrac / 4 / (i + 1)), 1);

                // On an eighths board the whole 8/8 chimney is destroyed, leaving seven pieces.
                if (startingFrac == 8 && i == 7)
                {
                    Destroy(chimney.gameObject);
                }
            }
            questionNo++;
        }

        if (stage == 1)
        {
            // The first two stage 1 questions use three stands, each needing a two-part sum.
            if (questionNo < 2) // Question layout 1
            {
                for (int i = 0; i < 3; i++)
                {
                    GameObject wire = Instantiate(wireQuestions, new Vector3(-14 + (i * 3.5f), -6, -0.5f), Quaternion.identity);
                    wire.GetComponent<Game2Question>().stageNum[stage] = true;
                    questions[i] = wire;

                    float required = 0;

                    // chimneyLengths[i] is a sum 'a/b+c/d' and both terms are added, e.g.
                    // '1/2+1/4' gives 0.75. The matching group in chimneysAllowed lists two
                    // chimney values; each is recorded on the stand and marked by a white circle
                    // coloured by its denominator.
                    string[] plus = q2[questionNo].chimneyLengths[i].Split('+');

                    for (int j = 0; j < 2; j++)
                    {
                        string[] w = plus[j].Split('/');
                        required = required + float.Parse(w[0]) / float.Parse(w[1]);

                        string[] allowed = q2[questionNo].chimneysAllowed[i].Split('|');
                        string[] allowedFraction = allowed[j].Split('/');
                        float chimneyVal = float.Parse(allowedFraction[0]) / float.Parse(allowedFraction[1]);
                        wire.GetComponent<Game2Question>().valuesAllowed.Add(chimneyVal);

                        GameObject whiteCircle = Instantiate(whitecircle, wire.transform.position + new Vector3(-0.5f + j, -1f, 0), Quaternion.identity);
                        whiteCircle.transform.parent = items.transform;
                        int allowedDenominator = 0;
                        int.TryParse(allowedFraction[1], out allowedDenominator);
                        whiteCircle.GetComponent<SpriteRenderer>().color = chimneyColours[allowedDenominator];
                    }                
                    wire.GetComponent<Game2Question>().totalRequired = required;

                    // The stand's own label child is removed, and a clone of qText two units below
                    // the stand shows the sum instead.
                    Destroy(wire.transform.GetChild(0).gameObject);
                    
                    GameObject sumText = Instantiate(qText, wire.transform.position + new Vector3(0, -2, 0), Quaternion.identity); 
                    sumText.transform.GetComponent<TextMeshPro>().text = q2[questionNo].chimneyLengths[i];
                    
                    sumText.transform.parent = items.transform;
                    // Each stand gets one chimney in the tray, taken from fractions[i], with the
                    // same height and label scaling as stage 0.
                    string[] f = q2[questionNo].fractions[i].Split('/');
                    float chimneyValue = float.Parse(f[0]) / float.Parse(f[1]);
                    
                    GameObject chimney = Instantiate(pipe, new Vector3(2.8f + (i * 2), -8, -1), Quaternion.identity);
                    chimney.transform.GetChild(0).GetComponent<TextMeshPro>().text = f[0];
                    chimney.transform.GetChild(0).GetChild(1).GetComponent<TextMeshPro>().text = f[1];
                    chimney.GetComponent<Game2Chimney>().wireValue = chimneyValue;
                    int denominator = 0;
                    int.TryParse(f[1], out denominator);
                    chimney.GetComponent<SpriteRenderer>().color = chimneyColours[denominator];
                    chimney.transform.parent = items.transform;

                    float yScale = 1f / float.Parse(f[1]) * 2 * float.Parse(f[0]);
                    chimney.transform.localScale = new Vector3(1, yScale, 1);
                    chimney.transform.GetChild(0).localScale = new Vector3(0.5f, float.Parse(f[1]) / 4 / float.Parse(f[0]), 1);
                }
                questionNo++;
            }
            else // Question layout 2
            {
                // Later stage 1 questions use five stands with one chimney each. The chimneys are
                // dealt into tray slots 0–4 in random order, with no slot used twice.
                List<int> posChoose = new List<int>
                {
                    0, 1, 2, 3, 4
                };

                for (int i = 0; i < 5; i++)
                {
                    GameObject wire = Instantiate(wireQuestions, new Vector3(-14 + (i * 3.5f), -6, -0.5f), Quaternion.identity);
                    wire.GetComponent<Game2Question>().stageNum[stage] = true;
                    questions[i] = wire;
                    float required = 0;

                    // questionText[i + 1] holds stand i's sum. The total is rounded to two
                    // decimals by a string round trip, so 1/3+1/3 = 0.666… becomes 0.67. That
                    // rounded value is both the stand's target and its only allowed value.
                    string[] plus = q2[questionNo].questionText[i + 1].Split('+');
                    
                    for(int j = 0; j < 2; j++)
                    {
                        string[] w = plus[j].Split('/');
                        required = required + float.Parse(w[0]) / float.Parse(w[1]);
                    }
                    required = float.Parse(required.ToString("F2"));

                    wire.GetComponent<Game2Question>().totalRequired = required;
                    wire.GetComponent<Game2Question>().valuesAllowed.Add(required);
                    wire.GetComponent<Game2Question>().wiresNeeded = 1;

                    Destroy(wire.transform.GetChild(0).gameObject);

                    GameObject sumText = Instantiate(qText, wire.transform.position + new Vector3(0, -2, 0), Quaternion.identity);
                    sumText.transform.GetComponent<TextMeshPro>().text = q2[questionNo].questionText[i + 1];
                    sumText.transform.parent = items.transform;

                    string[] str = q2[questionNo].fractions[i].Split('/');
                    string whole = string.Empty;
                    // A mixed number is written whole, Ù, numerator, e.g. '1Ù1/2'. Only wholes of
                    // 1 or 2 are split off, which leaves the numerator alone in str[0].
                    if (str[0].Contains("1Ù") || str[0].Contains("2Ù"))                    
                    {
                        string[] wholeAndNumerator = str[0].Split('Ù');
                        whole = wholeAndNumerator[0];

                        str[0] = wholeAndNumerator[1];
                    }
                    float chimneyValue = 1;
                    if(str.Length > 1)
                    {
                        chimneyValue = float.Parse(str[0]) / float.Parse(str[1]);
                    }

                    int ranPos = Random.Range(0, posChoose.Count);
                    int xpos = posChoose[ranPos];
                    posChoose.RemoveAt(ranPos);

                    GameObject chimney = Instantiate(pipe, new Vector3(2.8f + (xpos * 2), -8, -1), Quaternion.identity);

                    // With a slash, the chimney shows a fraction and an optional whole part.
                    // Without one, it shows str[0] as a whole number.
                    if (str.Length > 1)
                    {
                        chimney.transform.GetChild(0).GetComponent<TextMeshPro>().text = str[0];
                        chimney.transform.GetChild(0).GetChild(1).GetComponent<TextMeshPro>().text = str[1];
                        int denominator = 0;
                        int.TryParse(str[1], out denominator);
                        chimney.GetComponent<SpriteRenderer>().color = chimneyColours[denominator];
                        chimney.transform.GetChild(0).GetChild(2).GetComponent<TextMeshPro>().text = whole;

                        // Only for height, a mixed number becomes an improper numerator after its
                        // labels are set. For example, 1Ù1/2 becomes 3/2, which gives yScale 3 and
                        // a label scale of 2/4/3 = 1/6.
                        if(whole == "1" || whole == "2")
                        {
                            float wholeValue = float.Parse(whole);
                            float numeratorValue = float.Parse(str[0]);
                            float denominatorValue = float.Parse(str[1]);

                            float improperNumerator = (wholeValue * denominatorValue) + numeratorValue;
                            str[0] = improperNumerator.ToString();

                        }

                        float yScale = 1f / float.Parse(str[1]) * 2 * (float.Parse(str[0]));
                        chimney.transform.localScale = new Vector3(1, yScale, 1);
                        chimney.transform.GetChild(0).localScale = new Vector3(0.5f, float.Parse(str[1]) / 4 / (float.Parse(str[0])), 1);


                    }
                    else
                    {
                        chimney.transform.GetChild(0).GetChild(2).GetComponent<TextMeshPro>().text = str[0];
                        chimney.transform.GetChild(0).GetChild(0).GetComponent<TextMeshPro>().text = string.Empty;

                        // Whole-number chimneys get a fixed height of 2 (the height formula's
                        // value for 1) and a label scale of 0.25, again netting 0.5.
                        chimney.transform.localScale = new Vector3(1, 2, 1);
                        chimney.transform.GetChild(0).localScale = new Vector3(0.5f, 0.25f, 1);
                    }
                    // The chimney's value is stand i's rounded target, set directly rather than
                    // computed from the fraction on its label.
                    chimney.GetComponent<Game2Chimney>().wireValue = required;
                    chimney.transform.parent = items.transform;
                }
                questionNo++;
            }
            
        }


        if (stage == 2)
        {
            // Stage 2 questions 0–8 use the s3p1 board, with three rows of boxes under its second
            // child. Questions 9–12 use s3p2.
            if (questionNo < 9) // 1/6 x  1/3  =  1/18 layout
            {
                stage3 = Instantiate(s3p1, new Vector3(-1.75f, 0, 0), Quaternion.identity);

                for (int i = 0; i < 3; i++)
                {
                    // With a single chimneyLengths entry the fractions are used as given. Row i's
                    // boxes 0–7 receive the chimney numerator and denominator, the stand numerator
                    // and denominator, the remaining fraction, and the '-' and '=' signs. The
                    // label group at child i + 3 shows the stand and the chimney.
                    if (q2[questionNo].chimneyLengths.Length == 1)
                    {
                        string[] chimney = q2[questionNo].fractions[i].Split('/');
                        stage3.transform.GetChild(1).GetChild(i).GetChild(0).GetComponent<Game2Stage3Box>().character = chimney[0];
                        stage3.transform.GetChild(1).GetChild(i).GetChild(1).GetComponent<Game2Stage3Box>().character = chimney[1];

                        string[] stand = q2[questionNo].chimneyLengths[0].Split('/');
                        stage3.transform.GetChild(1).GetChild(i).GetChild(2).GetComponent<Game2Stage3Box>().character = stand[0];
                        stage3.transform.GetChild(1).GetChild(i).GetChild(3).GetComponent<Game2Stage3Box>().character = stand[1];

                        string[] remaining = q2[questionNo].chimneysAllowed[i].Split('/');
                        stage3.transform.GetChild(1).GetChild(i).GetChild(4).GetComponent<Game2Stage3Box>().character = remaining[0];
                        stage3.transform.GetChild(1).GetChild(i).GetChild(5).GetComponent<Game2Stage3Box>().character = remaining[1];

                        stage3.transform.GetChild(1).GetChild(i).GetChild(6).GetComponent<Game2Stage3Box>().character = "-";
                        stage3.transform.GetChild(1).GetChild(i).GetChild(7).GetComponent<Game2Stage3Box>().character = "=";

                        stage3.transform.GetChild(1).GetChild(i + 3).GetChild(0).GetComponent<TextMeshPro>().text = stand[0];
                        stage3.transform.GetChild(1).GetChild(i + 3).GetChild(1).GetComponent<TextMeshPro>().text = stand[1];
                        stage3.transform.GetChild(1).GetChild(i + 3).GetChild(3).GetComponent<TextMeshPro>().text = chimney[0];
                        stage3.transform.GetChild(1).GetChild(i + 3).GetChild(4).GetComponent<TextMeshPro>().text = chimney[1];
                    }
                    else
                    {
                        // A second chimneyLengths entry is a scale factor. Whichever fraction has
                        // the smaller denominator is multiplied top and bottom, so chimney 1/3 and
                        // stand 5/6 with scale 2 give boxes 2/6 and 5/6. On equal denominators the
                        // stand is scaled, and an unreadable factor gives 0.
                        int scale = 0;
                        int.TryParse(q2[questionNo].chimneyLengths[1], out scale);

                        int chimneyNumerator = 0;
                        int chimneyDenominator = 0;

                        int standNumerator = 0;
                        int standDenominator = 0;

                        string[] chimney = q2[questionNo].fractions[i].Split('/');
                        string[] stand = q2[questionNo].chimneyLengths[0].Split('/');

                        int.TryParse(chimney[0], out chimneyNumerator);
                        int.TryParse(chimney[1], out chimneyDenominator);

                        int.TryParse(stand[0], out standNumerator); 
                        int.TryParse(stand[1], out standDenominator);
                        
                        if(chimneyDenominator < standDenominator)
                        {
                            chimneyNumerator = chimneyNumerator * scale;
                            chimneyDenominator = chimneyDenominator * scale;
                        }
                        else
                        {
                            standNumerator = standNumerator * scale;
                            standDenominator = standDenominator * scale;
                        }

                        stage3.transform.GetChild(1).GetChild(i).GetChild(0).GetComponent<Game2Stage3Box>().character = chimneyNumerator.ToString();
                        stage3.transform.GetChild(1).GetChild(i).GetChild(1).GetComponent<Game2Stage3Box>().character = chimneyDenominator.ToString();

                        stage3.transform.GetChild(1).GetChild(i).GetChild(2).GetComponent<Game2Stage3Box>().character = standNumerator.ToString();
                        stage3.transform.GetChild(1).GetChild(i).GetChild(3).GetComponent<Game2Stage3Box>().character = standDenominator.ToString();

                        string[] remaining = q2[questionNo].chimneysAllowed[i].Split('/');
                        stage3.transform.GetChild(1).GetChild(i).GetChild(4).GetComponent<Game2Stage3Box>().character = remaining[0];
                        stage3.transform.GetChild(1).GetChild(i).GetChild(5).GetComponent<Game2Stage3Box>().character = remaining[1];

                        stage3.transform.GetChild(1).GetChild(i).GetChild(6).GetComponent<Game2Stage3Box>().character = "-";
                        stage3.transform.GetChild(1).GetChild(i).GetChild(7).GetComponent<Game2Stage3Box>().character = "=";

                        // The labels still show the unscaled fractions from the text.
                        stage3.transform.GetChild(1).GetChild(i + 3).GetChild(0).GetComponent<TextMeshPro>().text = stand[0];
                        stage3.transform.GetChild(1).GetChild(i + 3).GetChild(1).GetComponent<TextMeshPro>().text = stand[1];
                        stage3.transform.GetChild(1).GetChild(i + 3).GetChild(3).GetComponent<TextMeshPro>().text = chimney[0];
                        stage3.transform.GetChild(1).GetChild(i + 3).GetChild(4).GetComponent<TextMeshPro>().text = chimney[1];


                    }
                    
                }
                
                questionNo++;
            }
            else // 1/6 + 1/3  =  3/18 layout
            {
                stage3 = Instantiate(s3p2, new Vector3(-1.75f, 0, 0), Quaternion.identity);

                List<int> posChoose = new List<int>
                {
                    0, 1, 2, 3
                };
                // The second space-separated word of questionText[0] must be 'a/b+c/d'. Its four
                // numbers fill the TEXDraw prompt below.
                int firstNumerator, firstDenominator, secondNumerator, secondDenominator;
                string[] words = q2[questionNo].questionText[0].Split(' ');

                string[] addends = words[1].Split('+');
                string[] first = addends[0].Split('/');
                string[] second = addends[1].Split('/');
                int.TryParse(first[0], out firstNumerator);
                int.TryParse(first[1], out firstDenominator);
                int.TryParse(second[0], out secondNumerator);
                int.TryParse(second[1], out secondDenominator);

                stage3.transform.GetChild(0).GetChild(2).GetComponent<TEXDraw3D>().text = " Remove \\frac{" + firstNumerator.ToString() + "}{" + firstDenominator.ToString() + "} +  \\frac{" + secondNumerator.ToString() + "}{" + secondDenominator.ToString() + "}";

                // Creates four stands without labels. Option i is written into a random slot of
                // the options row, and itemNum records i regardless of which slot it lands in.
                for (int i = 0; i < 4; i++)
                {
                    questions[i] = Instantiate(wireQuestions, new Vector3(-14 + (i * 3.5f), -6, -0.5f), Quaternion.identity);
                    Destroy(questions[i].transform.GetChild(0).gameObject);

                    // The slot is removed from posChoose only after it has been used, so each of
                    // the four slots is taken exactly once.
                    int ranPos = Random.Range(0, posChoose.Count);
                    int xpos = posChoose[ranPos];

                    // Options containing Ù carry a whole part before the separator, which goes
                    // into the slot's first text; the fraction fills the second child's two texts.
                    if (q2[questionNo].chimneysAllowed[i].Contains("Ù"))
                    {
                        string[] wholeAndFraction = q2[questionNo].chimneysAllowed[i].Split('Ù');
                        stage3.transform.GetChild(0).GetChild(1).GetChild(xpos).GetChild(0).GetComponent<TextMeshPro>().text = wholeAndFraction[0];

                        string[] fraction = wholeAndFraction[1].Split('/');
                        stage3.transform.GetChild(0).GetChild(1).GetChild(xpos).GetChild(1).GetChild(0).GetComponent<TextMeshPro>().text = fraction[0];
                        stage3.transform.GetChild(0).GetChild(1).GetChild(xpos).GetChild(1).GetChild(1).GetComponent<TextMeshPro>().text = fraction[1];
                    }
                    else
                    {
                        string[] fraction = q2[questionNo].chimneysAllowed[i].Split('/');
                        stage3.transform.GetChild(0).GetChild(1).GetChild(xpos).GetChild(1).GetChild(0).GetComponent<TextMeshPro>().text = fraction[0];
                        stage3.transform.GetChild(0).GetChild(1).GetChild(xpos).GetChild(1).GetChild(1).GetComponent<TextMeshPro>().text = fraction[1];
                    }
                    

                    stage3.transform.GetChild(0).GetChild(1).GetChild(xpos).GetComponent<Game2pt2Drag>().itemNum = i;
                    posChoose.RemoveAt(ranPos);
                }

                // Each stand i gets a column of unit pieces: fractions[i] 'n/d' stacks n pieces
                // labelled 1/d, spaced 1.85 units apart and starting 0.3 below the stand.
                for(int i = 0; i < 4; i++)
                {
                    int denominator = 0;
                    int numerator = 0;

                    string[] fraction = q2[questionNo].fractions[i].Split('/');
                    int.TryParse(fraction[0], out numerator);
                    int.TryParse(fraction[1], out denominator);
                    for (int j = 0; j < numerator; j++)
                    {
                        GameObject chimney = Instantiate(pipe, questions[i].transform.position + new Vector3(0, (j * 1.85f) - 0.3f, 0), Quaternion.identity);
                        chimney.transform.parent = items.transform;
                        chimney.transform.GetChild(0).GetComponent<TextMeshPro>().text = "1";
                        chimney.transform.GetChild(0).GetChild(1).GetComponent<TextMeshPro>().text = denominator.ToString();
                    }
                }

                questionNo++;
            }
            
        }

    }

    public void ClearBoard() // Called at the end of every sub-section, clears all questions/chimneys from the scene
    {
        wiresAnswered = 0;
        for (int i = 0; i < questions.Length; i++)
        {
            Destroy(questions[i]);
        }
        // Destroy takes effect at the end of the frame, so counting up through items' children
        // while destroying them still reaches every child.
        for (int i = 0; i < items.transform.childCount; i++)
        {
            Destroy(items.transform.GetChild(i).gameObject);
        }

        if (stage == 0)
        {
            // In stage 0, startingFrac rises by one per board. After the board from entry 3
            // (sevenths), entry 4 is skipped and the denominator restarts at 5. Entries 5–8 then
            // use fifths to eighths, and the stage ends when questionNo reaches 9, after eight
            // boards.
            startingFrac++;

            if(questionNo == 4)
            {
                questionNo++;
                startingFrac = 5;
            }

            if (questionNo == 9)
            {
                EndGame();
            }
            else
            {
                GenerateQuestions();
            }
            dontDuplicate.Clear();
        }

        if (stage == 1)
        {
            // Stage 1 ends after six boards: two in the first layout and four in the second.
            if (questionNo == 6)
            {
                EndGame();
            }
            else
            {
                GenerateQuestions();
            }
            dontDuplicate.Clear();
        }

        if (stage == 2)
        {
            // Thirteen boards end stage 2: nine on s3p1 and four on s3p2.
            Destroy(stage3);
            stage3Counter = 0;
            
            if (questionNo == 13)
            {
                EndGame();
            }
            else
            {
                GenerateQuestions();
            }
            dontDuplicate.Clear();
        }
    }

    /// <summary>
    /// Called at the end of each sub-level
    /// </summary>
    public void EndGame()
    {
        // Results are saved only when both a NotificationCam and a Save Object exist in the scene.
        GameObject notificationCam = GameObject.Find("NotificationCam");
        if (notificationCam != null)
        {
            GameObject save = GameObject.Find("Save Object");
            if (save != null)
            {
                save.GetComponent<FramingSave>().topics = answeredTopics;
                save.GetComponent<FramingSave>().DoSave();
            }
        }

        if (popUp != null)
		{
			GameObject.Destroy (popUp);
		}
        popUp = Instantiate(textPopUp, new Vector3(0, 0, -4), Quaternion.identity);
        popUp.GetComponent<TextMeshPro>().text = "LEVEL COMPLETE!";
		// With GameScript present, the next step is requested after a 1.5 s pause. Otherwise
		// StartGame runs at once and begins the next stage, which also clears answeredTopics.
		if(script!=null)
		{
			StartCoroutine(NextStepAfterPause());
		}
		else
		{
        	StartGame();
		}
    }

    IEnumerator NextStepAfterPause()
    {
        // WaitForSeconds counts scaled time, so the pause lasts longer while Time.timeScale is 0.
        yield return new WaitForSeconds(1.5f);
        script.NextStep();
    }

    /// <summary>
    /// Undoes OpenHelp. It hides every child of the page container whose name contains "Page",
    /// resets to page 1, shows NotificationCam's second child again and resumes time.
    /// </summary>
    void Back()
    {
        helpMenu.SetActive(false);
        currentPage = 1;

        for (int i = 0; i < helpMenu.transform.GetChild(2).childCount; i++)
        {
            if (helpMenu.transform.GetChild(2).GetChild(i).name.Contains("Page"))
            {
                helpMenu.transform.GetChild(2).GetChild(i).gameObject.SetActive(false);
            }
        }
        GameObject notificationCam = GameObject.Find("NotificationCam");
        if (notificationCam != null)
        {
            notificationCam.transform.GetChild(1).gameObject.SetActive(true);
        }
        Time.timeScale = 1;
    }

    /// <summary>
    /// Shows help at page 1, hides NotificationCam's second child and freezes scaled time, which
    /// also stops the timer in Update.
    /// </summary>
    void OpenHelp()
    {
        helpMenu.SetActive(true);
        helpMenu.transform.GetChild(2).GetChild(1).gameObject.SetActive(true);

        GameObject notificationCam = GameObject.Find("NotificationCam");
        if (notificationCam != null)
        {
            notificationCam.transform.GetChild(1).gameObject.SetActive(false);
        }
        Time.timeScale = 0;
    }

    /// <summary>
    /// An np[0] equal to "Next" moves forward one page; any other value moves back one. The old
    /// page is hidden before the index changes.
    /// </summary>
    void ChangePage(string[] np)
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
    /// Opens the worksheet with its first child's third child hidden.
    /// </summary>
    void OpenWorksheet()
    {
        worksheetMenu.SetActive(true);
        worksheetMenu.transform.GetChild(0).GetChild(2).gameObject.SetActive(false);
    }

    /// <summary>
    /// Shows the worksheet's first and third inner children again and hides the first three
    /// children of its second inner child.
    /// </summary>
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
    /// Tallies one answer per topic id. A matching entry gets num_asked raised, num_correct raised
    /// if the answer is correct, and average_ans_time set to this answer's time divided by the new
    /// num_asked, so a 6 s second answer stores 3. An id not yet listed gets a new entry with
    /// game_key "basic_FractioQuest" and this answer's time.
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
                    if (correct == true)
                    {
                        answeredTopics[i].num_correct++;
                    }
                    answeredTopics[i].average_ans_time = timeTakenToAnswer / answeredTopics[i].num_asked;
                    break;
                }
            }
            // Reaching the end of the list means no entry matched, so a new one is appended.
            if (i == answeredTopics.Count)
            {
                if (answeredTopics[i - 1].topic_key != id)
                {
                    answeredTopics.Add(new TopicInfoHolder());
                    answeredTopics[answeredTopics.Count - 1].topic_key = id;
                    answeredTopics[answeredTopics.Count - 1].game_key = "basic_FractioQuest";
                    answeredTopics[answeredTopics.Count - 1].num_asked += 1;
                    if (correct == true)
                    {
                        answeredTopics[answeredTopics.Count - 1].num_correct += 1;
                    }
                    answeredTopics[answeredTopics.Count - 1].average_ans_time = timeTakenToAnswer;
                }
            }

        }
        else
        {
            // An empty list means this is the first answer since StartGame, so the entry is
            // created the same way.
            answeredTopics.Add(new TopicInfoHolder());
            answeredTopics[answeredTopics.Count - 1].topic_key = id;
            answeredTopics[answeredTopics.Count - 1].game_key = "basic_FractioQuest";
            answeredTopics[answeredTopics.Count - 1].num_asked += 1;
            if (correct == true)
            {
                answeredTopics[answeredTopics.Count - 1].num_correct += 1;
            }
            answeredTopics[answeredTopics.Count - 1].average_ans_time = timeTakenToAnswer;
        }
    }
}
