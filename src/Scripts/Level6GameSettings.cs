/*
 * Runs one level as a grid maze in which a robot walks tile by tile and drops coloured bombs to
 * break question crates. StartGame loads question rows from the inherited text table into
 * allQuestions, builds the fixed map in two parallel arrays (map for block codes, mapGO for
 * objects, both indexed [y, x]), then builds one answer panel per question type. Update turns taps
 * into Up/Down/Left/Right, which start MoveRobot; Fire places a bomb whose Explode coroutine calls
 * DamageTile on each reached tile. A crate breaks only when the bomb carries the correct answer
 * for that crate's question type. The game ends through EndGame when 18 walls fall or health
 * reaches zero, either advancing the notification GameScript or restarting.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;

/// <summary>
/// Inherits Start and the text table from GenericGetText; each text row is read as [0] ids, [1]
/// question text and [2] answers.
/// </summary>
public class Level6GameSettings : GenericGetText {
    public GennericTutorial tutorial;
    //Game identifiers
    public string participantID;
    public int numCorrect;
    public int numIncorrect;
    public float avgAnsTime;
    public string topicKey;
    public float timer;

    /// <summary>
    /// Holds one entry per topic key, filled by SortAnsweredTopics, cleared in StartGame and handed
    /// to the save object in EndGame.
    /// </summary>
    public List<TopicInfoHolder> answeredTopics = new List<TopicInfoHolder>();

    //stage 0 is a blank question page
    public int stage; //which question are we doing
    public GameObject questionTemplate;
    public GameObject Qs;
    public GameObject qText;

    //stuff for modifying the Notification Script at the end of the game
    private GameScript script;

    public GameObject textPopUp;
    //stage 0 question settings
    public int startingFrac;
    public int questionNo;
    /// <summary>
    /// Index of the help page child currently shown under the help menu's third child; ChangePage
    /// moves it and Back resets it to 1.
    /// </summary>
    private int currentPage;
    public GameObject helpMenu;


    //area 1 (maze) stuff
    public int width;
    public int height;

    public Vector3 bottomLeft;
    public GameObject wall;
    public GameObject crate;
    public GameObject[] bomb;
    public GameObject explosions;
    public GameObject speedBoost;
    public GameObject radBoost;
    public int maxHP;
    /// <summary>
    /// Set to maxHP in StartGame and changed only through TakeDamage, where a negative amount
    /// heals.
    /// </summary>
    public int health;
    private bool inAcid;
    private float acidTimer;

    public GameObject robot;
    /// <summary>
    /// Column (x) and row (y) of the robot in map; a move updates it as soon as the move starts,
    /// before the walk animation ends.
    /// </summary>
    public Vector2 roboGridPos;
    
    /// <summary>
    /// World spacing between tile centres; bottomLeft plus column or row times this places every
    /// spawned tile object.
    /// </summary>
    public float distanceBetween;
    /// <summary>
    /// Block codes per tile as listed in CreateMap, indexed [row, column], so [y, x].
    /// </summary>
    private int[,] map;
    /// <summary>
    /// The object on each tile, or null for an empty tile, with the same indexing as map.
    /// </summary>
    private GameObject[,] mapGO;



    //area 2 (powerup challenge) stuff

    private float walkSpeed = 2f;
    /// <summary>
    /// Number of tiles a blast reaches in each of the four directions, raised by pickups to at most
    /// 3.
    /// </summary>
    private int blastRadius = 1;

    /// <summary>
    /// Indexed by block code; true blocks walking. Codes 0 (empty), 4 (speed pickup) and 5 (radius
    /// pickup) can be entered, while walls, crates and bombs (1, 2, 3, 6, 7) cannot.
    /// </summary>
    private bool[] collisions = { false, true, true, true, false, false, true, true };

    public Color[] exploColors;
    public Camera mapCam;
    /// <summary>
    /// Horizontal bounds the map camera is meant to stay inside while following the robot.
    /// </summary>
    public Rect camLimits;

    /// <summary>
    /// True while MoveRobot is animating; the four movement methods ignore input until it clears.
    /// </summary>
    private bool running;
    /// <summary>
    /// The map literal in CreateMap holds 18 crates, so reaching 18 here ends the game in
    /// DestroyQuestionWall.
    /// </summary>
    private int wallsDestroyed;
    /// <summary>
    /// Each boost kind can drop at most twice per game; these count drops so far.
    /// </summary>
    private int speedPicked;
    private int radiusPicked;

    public GameObject healthBar;
    public Sprite[] healthColours;

    //stuff needed only for calling GameScripts end game function
    private bool gameStarted;




    //Questions
    public string[,,] allQuestions = new string[18, 20, 5];
    /// <summary>
    /// Number of variants for each of the 18 question types, used as the exclusive upper bound when
    /// GenerateQuestions picks a random variant.
    /// </summary>
    private int[] maxQuestionLength = { 10, 20, 10, 10, 10, 18, 16, 10, 20, 20, 15, 10, 10, 14, 15, 20, 20, 20 };
    /// <summary>
    /// For each question type, the non-empty step strings of the variant picked for this game.
    /// </summary>
    public List<G6GeneratedQuestions> questionsCreated = new List<G6GeneratedQuestions>();

    /// <summary>
    /// One answer panel per question type; the list index equals the type, which ShowQuestionStuff
    /// and GenerateNextStep rely on.
    /// </summary>
    public List<GameObject> questions = new List<GameObject>();

    // Start is called before the first frame update
    public override void Start() {
        base.Start();
        GameObject notificationCam = GameObject.Find("NotificationCam");
        if (notificationCam != null) {
            script = notificationCam.GetComponent<GameScript>();
            script.NextStep();
            stage = -1;
        }
    }

    public void SetStageNum(int stageNum) {
        // Stores two less than the given number because StartGame increments stage before use; for
        // example, SetStageNum(3) stores 1, and StartGame then makes it 2.
        stage = stageNum - 2;
    }

    /// <summary>
    /// Resets all per-game state, reloads questions, builds the map and then the panels; it also
    /// serves as the restart path from EndGame.
    /// </summary>
    public void StartGame() {
        currentPage = 1;
        stage++;
        questionNo = 0;
        timer = 0;
        answeredTopics.Clear();

        //a game started again leaves nothing of the last one: its questions, counters, health and map
        foreach (GameObject q in questions)
            Destroy(q);
        questions.Clear();
        questionsCreated.Clear();
        wallsDestroyed = 0;
        speedPicked = 0;
        radiusPicked = 0;
        health = maxHP;
        healthBar.SetActive(true);
        healthBar.GetComponent<SpriteRenderer>().sprite = healthColours[2];
        if (mapGO != null) {
            foreach (GameObject old in mapGO) {
                if (old != null) {
                    // Destroy only takes effect later, so old crates are detached first; otherwise
                    // they would still sit under Qs and shift the child indices GenerateQuestions
                    // reads.
                    old.transform.parent = null;
                    Destroy(old);
                }
            }
        }

        // Column 0 holds 1-based "type|variant|step" ids, so "3|2|1" is stored at [2, 1, 0].
        for (int i = 0; i < text.Length; i++) {
            string[] loadedData = text[i][0].Split('|');
            int qtype = 0;
            int.TryParse(loadedData[0], out qtype);
            qtype--;

            int question = 0;
            int.TryParse(loadedData[1], out question);
            question--;

            int step = 0;
            int.TryParse(loadedData[2], out step);
            step--;

            // The '£' joins the question and its answers; GenerateQuestions and GenerateNextStep
            // split on it.
            allQuestions[qtype, question, step] = text[i][1] + "£" + text[i][2];
        }

        //create the map for area 1
        CreateMap();
        GenerateQuestions();
        // Until this is set, movement input only turns and animates the robot without consulting
        // the grid.
        gameStarted = true;
    }




    //
    //START OF STAGE
    private void GenerateQuestions()
    {
        // One pass per question type 0–17; i is both the type and the index of the panel added to
        // questions.
        for (int i = 0; i < 18; i++) {
            GameObject newQ = Instantiate(questionTemplate, new Vector3(0, 0, -1), Quaternion.identity);
            questions.Add(newQ);
            newQ.SetActive(false);

            // Picks one variant at random from 0 up to one less than that type's count; for
            // example, type 1 picks from 0–19.
            int question = Random.Range(0, maxQuestionLength[i]);
            G6GeneratedQuestions generated = new G6GeneratedQuestions();
            // Keeps only steps that hold text, so a variant with two steps yields a list of two.
            for (int j = 0; j < 5; j++) {
                if (allQuestions[i, question, j] != string.Empty &&
                    allQuestions[i, question, j] != null)
                    generated.questions.Add(allQuestions[i, question, j]);
            }
            questionsCreated.Add(generated);
            // CreateMap parents the crates under Qs in row-by-row order, so the i-th crate
            // receives question type i and step 0 of the picked variant.
            Qs.transform.GetChild(i).GetComponent<Level6Question>().questionType = i;
            Qs.transform.GetChild(i).GetComponent<Level6Question>().questionNumber = question;
            Qs.transform.GetChild(i).GetComponent<Level6Question>().step = 0;

            // A panel always opens on step 0; later steps are shown by GenerateNextStep.
            string[] questionAndAnswers = allQuestions[i, question, 0].Split('£');
            newQ.transform.GetChild(0).GetComponent<TextMeshPro>().text = questionAndAnswers[0];
            string[] answers = questionAndAnswers[1].Split('|');

            // Children 1–4 of a panel are the answer buttons; drawing these indices without
            // replacement gives a random order, so the correct answer (j = 0) lands on a random
            // button.
            List<int> used = new List<int>();
            used.Add(1);
            used.Add(2);
            used.Add(3);
            used.Add(4);

            for (int j = 0; j < 4; j++) {

                // values[2] holds the question type; Fire parses the type from info[2]. All four
                // buttons get the same type, whichever answer they end up showing.
                newQ.transform.GetChild(j + 1).GetComponent<GenericMenus>().scriptContainer = this.gameObject;
                newQ.transform.GetChild(j + 1).GetComponent<GenericMenus>().values[2] = i.ToString();
                //randomize where to put the answers, if its a fraction show it that way
                int rand = Random.Range(0, used.Count);
                int randN = used[rand];
                used.RemoveAt(rand);
                // An answer with '/' uses the fraction display (child 1: numerator in 0,
                // denominator in 1, whole part in 3) and clears the plain text. A mixed number
                // such as "1 2/3" shows 1, 2 and 3, while a plain answer hides the fraction
                // display.
                if (answers[j].Contains("/")) {
                    newQ.transform.GetChild(randN).GetChild(0).GetComponent<TextMeshPro>().text = "";
                    if (answers[j].Contains(" ")) {
                        string[] mixed = answers[j].Split(' ');
                        newQ.transform.GetChild(randN).GetChild(1).gameObject.SetActive(true);
                        newQ.transform.GetChild(randN).GetChild(1).GetChild(3).GetComponent<TextMeshPro>().text = mixed[0];
                        string[] fraction = mixed[1].Split('/');
                        newQ.transform.GetChild(randN).GetChild(1).GetChild(0).GetComponent<TextMeshPro>().text = fraction[0];
                        newQ.transform.GetChild(randN).GetChild(1).GetChild(1).GetComponent<TextMeshPro>().text = fraction[1];
                    } else {
                        newQ.transform.GetChild(randN).GetChild(1).gameObject.SetActive(true);
                        string[] fraction = answers[j].Split('/');
                        newQ.transform.GetChild(randN).GetChild(1).GetChild(3).GetComponent<TextMeshPro>().text = "";
                        newQ.transform.GetChild(randN).GetChild(1).GetChild(0).GetComponent<TextMeshPro>().text = fraction[0];
                        newQ.transform.GetChild(randN).GetChild(1).GetChild(1).GetComponent<TextMeshPro>().text = fraction[1];
                    }
                } else {
                    newQ.transform.GetChild(randN).GetChild(1).gameObject.SetActive(false);
                    newQ.transform.GetChild(randN).GetChild(0).GetComponent<TextMeshPro>().text = answers[j];
                }

                // Only the button holding answer 0 is tagged "correct"; DamageTile compares the
                // bomb's tag against this string.
                if (j == 0)
                    newQ.transform.GetChild(randN).GetComponent<GenericMenus>().values[0] = "correct";
                else
                    newQ.transform.GetChild(randN).GetComponent<GenericMenus>().values[0] = "";
            }
        }
    }

    /// <summary>
    /// Rewrites the panel for qtype with the given step, using the same shuffled layout as
    /// GenerateQuestions; values[2] on the buttons is left as that method set it.
    /// </summary>
    public void GenerateNextStep(int qtype, int qnNum, int step) {
        string[] questionAndAnswers = allQuestions[qtype, qnNum, step].Split('£');
        questions[qtype].transform.GetChild(0).GetComponent<TextMeshPro>().text = questionAndAnswers[0];
        string[] answers = questionAndAnswers[1].Split('|');

        List<int> used = new List<int>();
        used.Add(1); used.Add(2); used.Add(3); used.Add(4);

        for (int j = 0; j < 4; j++) {

            questions[qtype].transform.GetChild(j + 1).GetComponent<GenericMenus>().scriptContainer = this.gameObject;
            //randomise where to put the answers, if its a fraction show it that way
            int rand = Random.Range(0, used.Count);
            int randN = used[rand];
            used.RemoveAt(rand);

            if (answers[j].Contains("/")) {
                questions[qtype].transform.GetChild(randN).GetChild(0).GetComponent<TextMeshPro>().text = "";
                if (answers[j].Contains(" ")) {
                    string[] mixed = answers[j].Split(' ');
                    questions[qtype].transform.GetChild(randN).GetChild(1).gameObject.SetActive(true);
                    questions[qtype].transform.GetChild(randN).GetChild(1).GetChild(3).GetComponent<TextMeshPro>().text = mixed[0];
                    string[] fraction = mixed[1].Split('/');
                    questions[qtype].transform.GetChild(randN).GetChild(1).GetChild(0).GetComponent<TextMeshPro>().text = fraction[0];
                    questions[qtype].transform.GetChild(randN).GetChild(1).GetChild(1).GetComponent<TextMeshPro>().text = fraction[1];
                }
                else {
                    questions[qtype].transform.GetChild(randN).GetChild(1).gameObject.SetActive(true);
                    string[] fraction = answers[j].Split('/');
                    questions[qtype].transform.GetChild(randN).GetChild(1).GetChild(3).GetComponent<TextMeshPro>().text = "";
                    questions[qtype].transform.GetChild(randN).GetChild(1).GetChild(0).GetComponent<TextMeshPro>().text = fraction[0];
                    questions[qtype].transform.GetChild(randN).GetChild(1).GetChild(1).GetComponent<TextMeshPro>().text = fraction[1];
                }
            }
            else {
                questions[qtype].transform.GetChild(randN).GetChild(1).gameObject.SetActive(false);
                questions[qtype].transform.GetChild(randN).GetChild(0).GetComponent<TextMeshPro>().text = answers[j];
            }

            if (j == 0)
                questions[qtype].transform.GetChild(randN).GetComponent<GenericMenus>().values[0] = "correct";
            else
                questions[qtype].transform.GetChild(randN).GetComponent<GenericMenus>().values[0] = "";
        }
    }





    //END OF GENERATING QUESTIONS

    // Update is called once per frame
    public void Update()
    {
        // Time since StartGame; DamageTile passes it to SortAnsweredTopics as the answer time.
        timer += Time.deltaTime;

        if (Input.GetButton("Fire1") || Input.touchCount > 0)
        {
            // The help menu sets timeScale to 0, so taps do nothing while it is open.
            if(Time.timeScale == 1)
            {
                Vector2 mousePos;
                mousePos = new Vector2();


                if (Input.touchCount > 0)
                    mousePos = Input.GetTouch(0).position;
                else
                    mousePos = Input.mousePosition;


                Vector3 dot = mapCam.ScreenToWorldPoint(new Vector3(mousePos.x, mousePos.y,robot.transform.position.z));
                // The robot's position shifted up 1.5 units is the reference point the tap is
                // compared against.
                Vector3 rPos = robot.transform.position + new Vector3(0, 1.5f, 0);
                dot = new Vector3(dot.x, dot.y, transform.position.z);
                RaycastHit hit;
                Ray ray = mapCam.ScreenPointToRay(mousePos);
                // A tap that hits any collider within 100 units, or lands within 0.25 units of the
                // reference, starts no move. Holding input retries every frame, but running stops
                // moves from overlapping.
                if (!Physics.Raycast(ray, out hit, 100) && Vector2.Distance(dot,rPos) > 0.25f) {
                    float xDif = rPos.x - dot.x;
                    if (xDif < 0)
                        xDif *= -1;

                    float yDif = rPos.y - dot.y;
                    if (yDif < 0)
                        yDif *= -1;

                    // The larger axis difference picks the direction; a tap 3 units right and 1 up
                    // gives Right, and a tie goes to the vertical branch.
                    if (xDif > yDif) {
                        if (rPos.x < dot.x)
                            Right();
                        else
                            Left();
                    }
                    else {
                        if (rPos.y < dot.y)
                            Up();
                        else
                            Down();
                    }
                }
            }
        }
    }

    //My gridbased system
    #region GridBasedSystem

    //use a separate function just in case we want to add something to these functions in the future
    public int GridPosToBlockType(Vector2 pos) {
        // No bounds check is made; the map's outer ring is all walls, so the neighbours of any
        // interior tile are always in range.
        return map[(int)pos.y, (int)pos.x];
    }
    public GameObject GridPosToGO(Vector2 pos) {
        return mapGO[(int)pos.y, (int)pos.x];
    }

    public void SetValue(Vector2 pos, int newValue) {
        map[(int)pos.y, (int)pos.x] = newValue;
    }

    #endregion


    //Walking and Digging code
    #region Walking
    public void Up() {
        // Each direction method follows the same pattern: face the direction, then walk if the
        // target code is passable. Otherwise it opens that crate's panel when the target is a
        // crate (2) or closes all panels when it is anything else.
        if (!running) {
            robot.GetComponent<Animator>().Play("RiverWalk");
            robot.transform.eulerAngles = new Vector3(0, 0, 180);
            if (gameStarted) {
                // Up is +1 in row, matching CreateMap, where larger rows sit higher in world
                // space.
                int movingTo = GridPosToBlockType(new Vector2(roboGridPos.x, roboGridPos.y + 1));
                if (!collisions[movingTo]) {
                    StartCoroutine(MoveRobot(new Vector3(0, 1.7f, 0)));
                    // The grid position changes now rather than after the animation, so running
                    // plus this keeps a second input from reading a stale tile.
                    roboGridPos += new Vector2(0, 1);
                }
                else {
                    if (movingTo == 2) {
                        ShowQuestionStuff(GridPosToGO(new Vector2(roboGridPos.x, roboGridPos.y + 1)));
                        robot.transform.eulerAngles = new Vector3(0, 0, 180);
                        robot.GetComponent<Animator>().Play("RiverIdle");
                    }
                    else if (movingTo != 2) {
                        HideQuestionStuff();
                        robot.transform.eulerAngles = new Vector3(0, 0, 180);
                        robot.GetComponent<Animator>().Play("RiverIdle");
                    }
                }
            }
        }
    }

    public void Down() {
        if (!running) {
            robot.GetComponent<Animator>().Play("RiverWalk");
            robot.transform.eulerAngles = new Vector3(0, 0, 0);
            if (gameStarted) {
                int movingTo = GridPosToBlockType(new Vector2(roboGridPos.x, roboGridPos.y - 1));
                if (!collisions[movingTo])
                {
                    StartCoroutine(MoveRobot(new Vector3(0, -1.7f, 0)));
                    roboGridPos -= new Vector2(0, 1);
                }
                else {
                    if (movingTo == 2) {
                        ShowQuestionStuff(GridPosToGO(new Vector2(roboGridPos.x, roboGridPos.y - 1)));
                        robot.transform.eulerAngles = new Vector3(0, 0, 0);
                        robot.GetComponent<Animator>().Play("RiverIdle");
                    }
                    else if (movingTo != 2) {
                        HideQuestionStuff();
                        robot.transform.eulerAngles = new Vector3(0, 0, 0);
                        robot.GetComponent<Animator>().Play("RiverIdle");
                    }
                }
            }
        }
    }

    public void Left() {
        if (!running) {
            robot.GetComponent<Animator>().Play("RiverWalk");
            robot.transform.eulerAngles = new Vector3(0, 0, 270);
            if (gameStarted) {
                int movingTo = GridPosToBlockType(new Vector2(roboGridPos.x - 1, roboGridPos.y));
                if (!collisions[movingTo])
                {
                    StartCoroutine(MoveRobot(new Vector3(-1.7f, 0, 0)));
                    roboGridPos -= new Vector2(1, 0);
                }
                else {
                    if (movingTo == 2) {
                        ShowQuestionStuff(GridPosToGO(new Vector2(roboGridPos.x - 1, roboGridPos.y)));
                        robot.transform.eulerAngles = new Vector3(0, 0, 270);
                        robot.GetComponent<Animator>().Play("RiverIdle");
                    }
                  else if (movingTo != 2) {
                        HideQuestionStuff();
                        robot.transform.eulerAngles = new Vector3(0, 0, 270);
                        robot.GetComponent<Animator>().Play("RiverIdle");
                    }
                }
            }
        }
    }

    public void Right() {
        if (!running) {
            robot.GetComponent<Animator>().Play("RiverWalk");
            robot.transform.eulerAngles = new Vector3(0, 0, 90);
            if (gameStarted) {
                int movingTo = GridPosToBlockType(new Vector2(roboGridPos.x + 1, roboGridPos.y));
                if (!collisions[movingTo])
                {
                    StartCoroutine(MoveRobot(new Vector3(1.7f, 0, 0)));
                    roboGridPos += new Vector2(1, 0);
                }
                else {
                    if (movingTo == 2) {
                        ShowQuestionStuff(GridPosToGO(new Vector2(roboGridPos.x + 1, roboGridPos.y)));
                        robot.transform.eulerAngles = new Vector3(0, 0, 90);
                        robot.GetComponent<Animator>().Play("RiverIdle");
                    }
                    else  if (movingTo != 2) {
                        HideQuestionStuff();
                        robot.transform.eulerAngles = new Vector3(0, 0, 90);
                        robot.GetComponent<Animator>().Play("RiverIdle");
                    }
                }
            }
        }
    }

    /// <summary>
    /// Animates the robot to the next tile, then applies the effect of the tile it lands on and
    /// clears running.
    /// </summary>
    private IEnumerator MoveRobot(Vector3 offset) {
        if (running)
            yield return null;
        running = true;
        Vector3 startPos = robot.transform.position;
        Vector3 endPos = startPos + offset;

        Vector3 camStart = mapCam.transform.position;
        Vector3 camEnd = camStart;
        HideQuestionStuff();
        if (offset.x == 4) {
            if (startPos.x - camStart.x >= 6 && !(camStart.x >= camLimits.x + camLimits.width))
                camEnd = camStart + offset;
        }
        else if (offset.x == -4) {
            if (camStart.x - startPos.x >= 6 && !(camStart.x <= camLimits.x))
                camEnd = camStart + offset;
        }
        else
            camEnd = camStart + offset;
        // Tells the tutorial that the robot has moved.
        tutorial.ChangeStage(1);
        robot.GetComponent<Animator>().speed = walkSpeed;
        float progress = 0;
        while (progress <= 1f) {
            robot.transform.position = Vector3.Lerp(startPos, endPos, progress);
            // Progress grows by deltaTime × walkSpeed each frame; at walkSpeed 2 and 60 fps, that
            // is about 0.033 per frame, roughly 30 frames per tile.
            progress += Time.deltaTime / (1 / walkSpeed);
            yield return new WaitForEndOfFrame();
        }
        robot.GetComponent<Animator>().Play("RiverIdle");
        // The loop can stop short of or past 1, so the position is snapped to the exact tile
        // centre.
        robot.transform.position = endPos;
        robot.GetComponent<Animator>().speed = 1;

        int stoodOn = GridPosToBlockType(roboGridPos);
        if (stoodOn == 2) {
            Destroy(GridPosToGO(roboGridPos).transform.GetChild(0).GetChild(0).gameObject);
            SetValue(roboGridPos, 0);
            TakeDamage(-1);
        }
        // A speed pickup is removed and raises walkSpeed by one up to 4 (2 → 3 → 4), then the tile
        // becomes empty.
        if (stoodOn == 4)//speed boost
        {
            Destroy(GridPosToGO(roboGridPos));
            if (walkSpeed < 4)
                walkSpeed++;
            SetValue(roboGridPos, 0);
            GameObject popUp = Instantiate(textPopUp, new Vector3(0, 0, -2), Quaternion.identity);
            popUp.GetComponent<TextMeshPro>().text = "Speed Boost!";
        }
        // A radius pickup raises blastRadius by one up to 3, then the tile becomes empty.
        if (stoodOn == 5)//blast radius boost
        {
            Destroy(GridPosToGO(roboGridPos));
            if (blastRadius < 3)
                blastRadius++;
            SetValue(roboGridPos, 0);
            GameObject popUp = Instantiate(textPopUp, new Vector3(0, 0, -2), Quaternion.identity);
            popUp.GetComponent<TextMeshPro>().text = "Bigger Explosions!";
        }

        running = false;
    }
    #endregion Walking

    #region Fire
    /// <summary>
    /// info carries the answer button's tag, a colour index and the question type. A bomb is placed
    /// only on an empty tile (code 0), so bombs never stack and never cover a pickup.
    /// </summary>
    public void Fire(string[] info)
    {
        if (GridPosToBlockType(roboGridPos) == 0) {
            tutorial.ChangeStage(3);
            string currentBombVal = info[0];

            int col = 0;
            int.TryParse(info[1], out col);
            int questionType = 0;
            int.TryParse(info[2], out questionType);
            // The colour index selects both the bomb prefab here and the explosion tint in
            // DamageTile.
            mapGO[(int)roboGridPos.y, (int)roboGridPos.x] = Instantiate(bomb[col], bottomLeft + new Vector3(roboGridPos.x * distanceBetween, roboGridPos.y * distanceBetween, -0.1f), Quaternion.identity);

            int oldVal = GridPosToBlockType(roboGridPos);
            // Code 7 blocks walking, so the robot can leave the tile but cannot step back onto the
            // bomb.
            SetValue(roboGridPos, 7);
            // A copy of the position is taken because roboGridPos keeps changing while the bomb
            // waits to explode.
            Vector2 rp = roboGridPos;
            GameObject runAway = Instantiate(textPopUp, new Vector3(0, 0, -2), Quaternion.identity);
            runAway.GetComponent<TextMeshPro>().text = "Run Away!";
            Destroy(runAway, 2);
            StartCoroutine(Explode(mapGO[(int)roboGridPos.y, (int)roboGridPos.x], oldVal, currentBombVal, rp, col, questionType));
        }
    }


    /// <summary>
    /// A positive amount hurts and a negative amount heals, capped at maxHP. At 3 or more the bar
    /// uses colour 2, at 2 it uses colour 1, at 1 it uses colour 0, and at 0 or below the bar is
    /// hidden and the game ends.
    /// </summary>
    public void TakeDamage(int damage) {

        health-= damage;
        if(health > maxHP) health = maxHP;
        if (health <= 0)
        {
            healthBar.SetActive(false);
            EndGame();
        }
        else {
            if (health >= 3) {
                healthBar.GetComponent<SpriteRenderer>().sprite = healthColours[2];
            }
            else if (health == 2) {
                healthBar.GetComponent<SpriteRenderer>().sprite = healthColours[1];
            }
            else if (health == 1) {
                healthBar.GetComponent<SpriteRenderer>().sprite = healthColours[0];
            }
        }
        
    }


    /// <summary>
    /// After 3 seconds, removes the bomb, restores the tile's earlier code and hits the centre
    /// tile. It then moves outward one ring at a time up to blastRadius, in the order up, down,
    /// left, right.
    /// </summary>
    private IEnumerator Explode(GameObject bomb, int oldValue, string currentBombVal, Vector2 bombPos, int col, int questionType) {
        bool anyCorrect = false;
        yield return new WaitForSeconds(3);
        Destroy(bomb);
        
        SetValue(bombPos,oldValue);
        if(DamageTile(bombPos, 0, currentBombVal, col, questionType)) {
            anyCorrect = true;
        }

        // One flag per direction; once set, farther tiles in that direction are skipped.
        bool[] directions = new bool[4];
        for (int i = 1; i <= blastRadius; i++) {
                Vector2[] newPos = new Vector2[4];
                newPos[0] = new Vector2(bombPos.x, bombPos.y + i);
                newPos[1] = new Vector2(bombPos.x, bombPos.y - i);
                newPos[2] = new Vector2(bombPos.x - i, bombPos.y);
                newPos[3] = new Vector2(bombPos.x + i, bombPos.y);

                for (int k = 0; k < newPos.Length; k++) {
                        if (newPos[k].x >= 0 && newPos[k].x < width && newPos[k].y >= 0 && newPos[k].y < height) {
                            int blockType = GridPosToBlockType(newPos[k]);
                            // A solid wall (1) stops the blast without being hit. Codes 0, 2, 6, 8
                            // and 9 are hit and let the blast go on, and any other code is hit and
                            // stops it; with radius 2, a crate one tile right is hit and so is the
                            // tile beyond it.
                            if (directions[k] == false && blockType != 1) {
                                if (DamageTile(newPos[k], blockType, currentBombVal, col, questionType)) {
                                    anyCorrect = true;
                                }
                                switch (blockType) {
                                    case 0: break;
                                    case 2://wooden wall
                                        break;
                                    case 6://bomb
                                        break;
                                    case 8://abyss
                                        break;
                                    case 9://acid
                                        break;
                                    default:
                                        directions[k] = true;
                                        break;
                                }
                            }
                            else
                                directions[k] = true;
                        }
                        else
                            Debug.Log("Out of bounds: " + newPos[k]);
                }
        }
    }

    /// <summary>
    /// Shows a tinted half-second explosion and costs the robot 1 health if it stands here. For a
    /// crate, only a bomb whose type matches the crate's type counts: "correct" scores and damages
    /// the wall, and anything else counts as incorrect. Returns true only for a scored hit.
    /// </summary>
    public bool DamageTile(Vector2 pos, int blockType, string currentBombVal, int exploColour, int questionType) {
        bool wasWall = false;
        GameObject explosion = Instantiate(explosions, bottomLeft + new Vector3(pos.x * distanceBetween, pos.y * distanceBetween, -0.1f), Quaternion.identity);
        explosion.GetComponent<SpriteRenderer>().color = exploColors[exploColour];
        Destroy(explosion, 0.5f);
        if (pos == roboGridPos)
        {
            TakeDamage(1);
        }
        if (blockType == 2)//wooden wall
        {
            if (currentBombVal == "correct" && questionType == GridPosToGO(pos).GetComponent<Level6Question>().questionType) {
                wasWall = true;
                print("break wall:" + GridPosToGO(pos));
                numCorrect++;
                SortAnsweredTopics(topicKey, true, timer);
                GridPosToGO(pos).GetComponent<Level6Question>().DamageWall();
            }
            else if (currentBombVal != "correct" && questionType == GridPosToGO(pos).GetComponent<Level6Question>().questionType) {
                numIncorrect++;
                SortAnsweredTopics(topicKey, false, timer);
            }
        }
        return wasWall;
    }

    /// <summary>
    /// Removes a crate object and counts it, ending the game at the 18th. Otherwise, half the time
    /// it drops a boost, split evenly between speed and radius (1/4 chance each) while fewer than 2
    /// of that kind have dropped; else the tile becomes empty.
    /// </summary>
    public void DestroyQuestionWall(Vector2 pos)
    {
        wallsDestroyed++;
        Destroy(GridPosToGO(pos));
        if (wallsDestroyed == 18) {
            EndGame();
            return;
        }

        int rng;
        if (Random.Range(0, 2) == 0)
        {
            rng = Random.Range(0, 2);
            if (rng == 1)
            {
                if (speedPicked < 2)
                {
                    speedPicked++;
                    SetValue(pos, 4);
                    mapGO[(int)pos.y, (int)pos.x] = Instantiate(speedBoost, bottomLeft + new Vector3(pos.x * distanceBetween, pos.y * distanceBetween, 0), Quaternion.identity);
                }
                else
                    SetValue(pos, 0);
            }
            else
            {
                if (radiusPicked < 2)
                {
                    radiusPicked++;
                    SetValue(pos, 5);
                    mapGO[(int)pos.y, (int)pos.x] = Instantiate(radBoost, bottomLeft + new Vector3(pos.x * distanceBetween, pos.y * distanceBetween, 0), Quaternion.identity);
                }
                else
                    SetValue(pos, 0);
            }
        }
        else
            SetValue(pos, 0);
    }

    #endregion Fire


    //Map creation
    #region MapCreation
    public void CreateMap() {
        //Wall types: Void(0), Wall(1), WoodenWall(2), StoneWall(3), SpeedBoost(4), BombRadiusUp(5), MovingBomb(6), DestroyedWall(7), Abyss(8), Acid(9), ExploWall(10), CannonWall(11)
        //The map needs to have all the walls present for the algorithms to work
        mapGO = new GameObject[11, 15];
        map = new int[,]{
            { 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1},
            {1, 0, 0, 0, 2, 0, 0, 2, 0, 0, 2, 0, 0, 0, 1},
            {1, 0, 1, 1, 0, 1, 1, 0, 1, 1, 0, 1, 1, 0, 1},
            {1, 0, 1, 0, 0, 0, 0, 2, 0, 0, 0, 2, 1, 0, 1},
            {1, 2, 0, 0, 1, 0, 1, 0, 1, 0, 1, 0, 0, 2, 1},
            {1, 0, 1, 0, 0, 2, 0, 2, 0, 2, 0, 0, 1, 0, 1},
            {1, 2, 0, 0, 1, 0, 1, 0, 1, 0, 1, 0, 0, 2, 1},
            {1, 0, 1, 2, 0, 0, 0, 2, 0, 0, 0, 2, 1, 0, 1},
            {1, 0, 1, 1, 0, 1, 1, 0, 1, 1, 0, 1, 1, 0, 1},
            {1, 0, 0, 0, 2, 0, 0, 2, 0, 0, 2, 0, 0, 0, 1},
            {1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1}
        };
        for (int i = 0; i < height; i++)
        {
            for (int j = 0; j < width; j++)
            {
                // Walls on the outer ring are created with their sprite hidden, so they still
                // block while staying invisible.
                if (map[i, j] == 1)
                {
                    mapGO[i, j] = Instantiate(wall, bottomLeft + new Vector3(j * distanceBetween, i * distanceBetween, 0), Quaternion.identity);
                    if (i == 0 || j == 0 || i == height - 1 || j == width - 1)
                        mapGO[i, j].GetComponent<SpriteRenderer>().enabled = false;
                }
                if (map[i, j] == 2)
                {
                    mapGO[i, j] = Instantiate(crate, bottomLeft + new Vector3(j * distanceBetween, i * distanceBetween, 0), Quaternion.identity);
                    // Crates go under Qs in row-by-row creation order, which is the order
                    // GenerateQuestions uses to give each crate its question type; pos is stored
                    // as (column, row).
                    mapGO[i, j].transform.parent = Qs.transform;
                    mapGO[i, j].GetComponent<Level6Question>().pos = new Vector2(j, i);
                }
            }
        }
    }

    /// <summary>
    /// Opens the panel whose index equals the crate's question type and moves the tutorial to its
    /// question stage.
    /// </summary>
    public void ShowQuestionStuff(GameObject question)
    {
        tutorial.ChangeStage(2);
        questions[question.GetComponent<Level6Question>().questionType].SetActive(true);
    }

    public void HideQuestionStuff()
    {
        for (int i = 0; i < questions.Count; i++)
        {
            questions[i].SetActive(false);
        }
    }

    #endregion MapCreation

    //Player has won the game, transition time!
    #region EndGame
    public void EndGame() {
        GameObject notificationCam = GameObject.Find("NotificationCam");
        if (notificationCam != null) {
            GameObject saveObject = GameObject.Find("Save Object");
            if (saveObject != null) {
                saveObject.GetComponent<FramingSave>().topics = answeredTopics;
                saveObject.GetComponent<FramingSave>().DoSave();
            }
        }

        GameObject popUp = Instantiate(textPopUp, new Vector3(0, 0, -4), Quaternion.identity);
        popUp.GetComponent<TextMeshPro>().text = "LEVEL COMPLETE!";
        if (script != null) {
            StartCoroutine(NextStepAfterPause());
        }
        else
            StartGame();
    }

    private IEnumerator NextStepAfterPause() {
        yield return new WaitForSeconds(1.5f);
        script.NextStep();
    }
    #endregion endGame
    /// <summary>
    /// Finds the entry with this topic key and updates its counts, or appends a new entry when none
    /// matches. The stored average is the given time divided by the new ask count; for example, a
    /// third answer at timer 30 stores 10.
    /// </summary>
    public void SortAnsweredTopics(string id, bool correct, float timeTakenToAnswer) {
        if (answeredTopics.Count > 0) {
            int i = 0;
            for (i = 0; i < answeredTopics.Count; i++) {
                if (answeredTopics[i].topic_key == id) {
                    answeredTopics[i].num_asked++;
                    if (correct)
                        answeredTopics[i].num_correct++;

                    answeredTopics[i].average_ans_time = timeTakenToAnswer / answeredTopics[i].num_asked;
                    break;
                }
            }
            if (i == answeredTopics.Count) {
                if (answeredTopics[i - 1].topic_key != id) {
                    answeredTopics.Add(new TopicInfoHolder());
                    answeredTopics[answeredTopics.Count - 1].topic_key = id;
                    // Every new entry gets the same fixed game key.
                    answeredTopics[answeredTopics.Count - 1].game_key = "basic_FractioQuest";
                    answeredTopics[answeredTopics.Count - 1].num_asked += 1;
                    if (correct) answeredTopics[answeredTopics.Count - 1].num_correct += 1;
                    answeredTopics[answeredTopics.Count - 1].average_ans_time = timeTakenToAnswer;
                }
            }
        }
        else {
            answeredTopics.Add(new TopicInfoHolder());
            answeredTopics[answeredTopics.Count - 1].topic_key = id;
            answeredTopics[answeredTopics.Count - 1].game_key = "basic_FractioQuest";
            answeredTopics[answeredTopics.Count - 1].num_asked += 1;
            if (correct) answeredTopics[answeredTopics.Count - 1].num_correct += 1;
            answeredTopics[answeredTopics.Count - 1].average_ans_time = timeTakenToAnswer;
        }
    }

    /// <summary>
    /// Closes help, hides every child whose name contains "Page", re-enables the notification
    /// camera's second child and resumes time.
    /// </summary>
    private void Back() {
        helpMenu.SetActive(false);
        currentPage = 1;
        for(int i = 0; i < helpMenu.transform.GetChild(2).childCount; i++) {
            if (helpMenu.transform.GetChild(2).GetChild(i).name.Contains("Page"))
                helpMenu.transform.GetChild(2).GetChild(i).gameObject.SetActive(false);
        }
        GameObject notificationCam = GameObject.Find("NotificationCam");
        if (notificationCam != null)
            notificationCam.transform.GetChild(1).gameObject.SetActive(true);
        Time.timeScale = 1;
    }

    /// <summary>
    /// Shows the first help page and pauses with timeScale 0, which also stops Update from moving
    /// the robot.
    /// </summary>
    private void OpenHelp() {
        helpMenu.SetActive(true);
        helpMenu.transform.GetChild(2).GetChild(1).gameObject.SetActive(true);
        GameObject notificationCam = GameObject.Find("NotificationCam");
        if (notificationCam != null)
            notificationCam.transform.GetChild(1).gameObject.SetActive(false);
        Time.timeScale = 0;
    }

    /// <summary>
    /// "Next" moves one page forward and any other value moves one back; for example, from page 1,
    /// "Next" hides child 1 and shows child 2.
    /// </summary>
    private void ChangePage(string[] np) {
        helpMenu.transform.GetChild(2).GetChild(currentPage).gameObject.SetActive(false);
        if (np[0] == "Next")
            currentPage++;
        else
            currentPage--;
        helpMenu.transform.GetChild(2).GetChild(currentPage).gameObject.SetActive(true);
    }

}
