/*
 * Runs a fraction-wire puzzle board through four zero-based stages. StartGame advances the stage,
 * loads the inherited text rows tagged for that stage into quests and calls GenerateQuestions.
 * GenerateQuestions spawns five scaled question bars with labels, and on some stages adds fuses,
 * gray-outs and the offered wires. The bulb child of each bar gets this object as its script
 * container and its row index as its value; Switch matches that value and hands the row to its
 * G1Questions. ClearBoard and EndGame tear the board down, and EndGame either saves and defers to
 * GameScript or starts the next stage.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using TMPro;

public class G1Stage1Settings : GenericGetText
{
    //After the arrays are initialized here they are used in some of the other scripts to determine
    //what fractional value is being used. This is done to keep from needing multiple unique scripts. 
    //The indicies have to match up to their corresponding wires/gray outs on as well. 0 - 1/2, 1 - 1/3, 2 - 1/4
    //3 - 1/5, 4 - 1/6, 5 - 1/7, 6 - 1/8, 7 - 1/9, 8 - 1/10, 9 - 1/12

    public GameObject tutorials;
    /// <summary>
    /// Holds the most recent text pop-up; EndGame destroys it before spawning a replacement.
    /// </summary>
    public GameObject popUp;
    public string participantID;
    public int numCorrect = 0;
    public int numIncorrect = 0;
    public float avgAnsTime = 0f;
    public string topicKey;
    /// <summary>
    /// Per-topic statistics built by SortAnsweredTopics, cleared by each StartGame and handed to
    /// FramingSave in EndGame.
    /// </summary>
    public List<TopicInfoHolder> answeredTopics = new List<TopicInfoHolder>();
    public List<string> dontDuplicate = new List<string>();

    /// <summary>
    /// Counts scaled time, so it stops while OpenHelp has timeScale at 0; StartGame resets it.
    /// </summary>
    public float timer = 0;

    public GameObject wireQuestions;
    public GameObject fuse;
    public GameObject fusefire;
    /// <summary>
    /// Zero-based stage index; StartGame increments it before use, so -1 means the next StartGame
    /// shows stage 0.
    /// </summary>
    public int stage;
    public GameObject[] questions;
    public GameObject qText;
    /// <summary>
    /// Label objects parallel to questions, one per row; the fixed size of 5 matches the five rows
    /// GenerateQuestions creates.
    /// </summary>
    GameObject[] questiontext = new GameObject[5];

    public List<WireGameQuestion> quests = new List<WireGameQuestion>(); //The array that holds the questions for that level

    public GameObject[] wires;
    public GameObject dragables;
    public GameObject spawnPositions;
    public bool[] spawnedHere;    
    public int correctAmount = 0; 
    public int wiresAnswered = 0;   
    /// <summary>
    /// Sequential index into quests for stage 3; each GenerateQuestions call advances it by five,
    /// one per row.
    /// </summary>
    private int stage4Question = 0; //used for stage 4
    public GameObject selectedWire;
    /// <summary>
    /// Vertical bookkeeping for stage 3 wires, set by GenerateQuestions and lowered by 1.5 for each
    /// wire ConnectCut adds.
    /// </summary>
    float yPos;
    public GameObject fillers;

    public GameObject[] grayOuts;
    /// <summary>
    /// Parallel to grayOuts; GenerateQuestions picks the first entry that, added to a row's
    /// remainder, comes to about 1.
    /// </summary>
    public float[] grayValues;

    GameScript script;

    public GameObject cutconnect;
    public GameObject worksheetMenu;
    public GameObject helpMenu;
    /// <summary>
    /// Child index of the visible help page; starts at 1, the page OpenHelp shows, and is reset by
    /// StartGame and Back.
    /// </summary>
    int currentPage = 1;
    public GameObject textPopUp;

    /// <summary>
    /// With a NotificationCam present, caches its GameScript, advances it one step, and sets stage
    /// to -1 so the first StartGame lands on stage 0.
    /// </summary>
    public override void Start()
    {
        base.Start();
        GameObject notification = GameObject.Find("NotificationCam");

        if (notification != null)
        {
            script = notification.GetComponent<GameScript>();
            script.NextStep();
            stage = -1;
        }
        
    }

    void Update()
    {
        timer += Time.deltaTime;
    }

    /// <summary>
    /// Sets stage two below the requested number so the next StartGame, after its increment, sits
    /// one below it: SetStageNum(3) gives 1, then StartGame makes it 2, the fuse stage.
    /// </summary>
    public void SetStageNum(int stageNum)
    {
        stage = stageNum - 2;
    }

    /// <summary>
    /// Order matters: stage is incremented before it picks the tutorial child and filters rows, and
    /// quests must be filled before GenerateQuestions indexes it, so at least one row must carry
    /// the new stage's tag.
    /// </summary>
    public void StartGame()
    {
        quests.Clear();        
        stage++;        
        timer = 0f;
        answeredTopics.Clear();
        tutorials.transform.GetChild(stage).gameObject.SetActive(true);
        for(int i = 0; i < text.Length; i++)
        {
            // Rows are tagged one-based: stage 0 takes rows whose first column is "1".
            if(text[i][0] == (stage + 1).ToString())
            {
                WireGameQuestion question = new WireGameQuestion();
                question.questionText = text[i][1];
                // Invariant culture makes "0.75" parse with a decimal point whatever the device
                // locale.
                question.wireLength = float.Parse(text[i][2], System.Globalization.CultureInfo.InvariantCulture);
                question.mixedSameEither = text[i][3];
                question.numberofwires = text[i][4];
                // Splitting "3|6" gives {"3","6"}, the denominators stage 3 compares against its
                // wireVals table.
                question.fractionsAvailable = text[i][5].Split('|');
                quests.Add(question);
            }
        }
        stage4Question = 0;
        currentPage = 1;
        //The generate questions function is used in all of the stages and has similar properties whenever it's called. 
        GenerateQuestions();
        
        if (stage == 0)
        {
            // Indices follow the table in the header comment, so this set offers halves, quarters,
            // fifths, sevenths, eighths, tenths and twelfths.
            int[] stage1Wires = { 0, 2, 3, 5, 6, 8, 9};

            for (int j = 0; j < stage1Wires.Length; j++)
            {
                GameObject wireS = Instantiate(wires[stage1Wires[j]], new Vector3(6.5f, 6.75f - (j * 1.5f), -1f), Quaternion.identity);
                wireS.transform.parent = dragables.transform;
                // Overwrites the Instantiate position with the spawn point of the same index, so
                // each wire always starts at its own slot.
                wireS.transform.position = spawnPositions.transform.GetChild(stage1Wires[j]).transform.position;
            }
        }
        else if (stage == 1 || stage == 2)
        {
            // Stages 1 and 2 offer all ten wire sizes.
            int[] stage2Wires = { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9};

            for (int j = 0; j < stage2Wires.Length; j++)
            {
                GameObject wireS = Instantiate(wires[stage2Wires[j]], new Vector3(6.5f, 6.75f - (j * 1.5f), -1f), Quaternion.identity);
                wireS.transform.parent = dragables.transform;
                wireS.transform.position = spawnPositions.transform.GetChild(stage2Wires[j]).transform.position;
            }            
        }
        else if (stage == 3)
        {
            // Stage 3 shows the cut/connect controls; its starting wires come from
            // GenerateQuestions instead.
            cutconnect.SetActive(true);
        }
        
    }

    /// <summary>
    /// Builds five rows 2.4 units apart, from y 5.61 down to -3.99; stage-specific extras are added
    /// only after all five bars exist, since they read questions[i].
    /// </summary>
    void GenerateQuestions()
    {        
        //Spawn a question, choose a random text from the array
        for (int i = 0; i < 5; i++)
        {
            GameObject question = Instantiate(wireQuestions, new Vector3(-12.43f, 5.61f - (i * 2.4f), -.5f), Quaternion.identity);
            // Flags the bar's stage array at the current stage index.
            question.GetComponent<G1Questions>().stageNum[stage] = true;
            question.transform.GetChild(0).GetComponent<GenericMenus>().scriptContainer = this.gameObject;
            question.transform.GetChild(0).GetComponent<GenericMenus>().values[0] = i.ToString();
            question.transform.GetChild(0).transform.parent = fillers.transform;
            question.transform.GetChild(0).transform.name = "bulb" + i;
            question.transform.GetChild(0).transform.parent = fillers.transform;
            // Picks independently for each row, so one question can appear on several rows.
            int chosenQuestion = UnityEngine.Random.Range(0, quests.Count);
            if(stage == 3)
            {
                // Stage 3 takes questions in row order instead, five per call, so quests needs
                // stage4Question + 5 entries.
                chosenQuestion = stage4Question;
                stage4Question = stage4Question + 1;
            }
            question.GetComponent<G1Questions>().totalRequired = quests[chosenQuestion].wireLength;
            // Stretches the bar along x by the wire length, so a length of 0.75 draws three
            // quarters of full width.
            question.transform.localScale = new Vector3(quests[chosenQuestion].wireLength, 1f, 1f);
            question.GetComponent<G1Questions>().wiresNeeded = quests[chosenQuestion].numberofwires;
           
            questions[i] = question;
            // Places the label 6 units right of and 1 unit above its bar.
            GameObject newQText = Instantiate(qText, new Vector3(-12f + 6f, 5.61f - (i * 2.4f) + 1f, -.5f), Quaternion.identity);
            newQText.GetComponent<TextMeshPro>().text = quests[chosenQuestion].questionText;
            questiontext[i] = newQText;
        }

        //Spawn the fuse stuff if needed
        if(stage == 2)
        {
            // Each fuse gets three children at x -6, -4 and -2 with random heights in [-1.01,
            // 1.01). The fire starts at child 0 and is tied to its row's question and number.
            for (int i = 0; i < 5; i++)
            {
                GameObject fuses = Instantiate(fuse, new Vector3(-12.43f, 5.61f - (i * 2.4f), -.5f), Quaternion.identity);
                fuses.transform.parent = fillers.transform;
                for(int q = 0; q < 3; q++)
                {
                    fuses.transform.GetChild(q).transform.localPosition = new Vector3(-6 + (q * 2), UnityEngine.Random.Range(-1.01f, 1.01f), 0f);
                }
                GameObject fuseFire = Instantiate(fusefire, fuses.transform.GetChild(0).transform.position, Quaternion.identity);
                fuseFire.transform.parent = fuses.transform;
                fuseFire.GetComponent<G1Fuse>().question = questions[i].GetComponent<G1Questions>();
                fuseFire.GetComponent<G1Fuse>().qNum = i;
                // For a wire length of 0.75 the remainder is 0.25, so the gray value that matches
                // is about 0.75; the band absorbs float error, and a row with no match gets no
                // gray-out.
                float remainder = 1 - questions[i].GetComponent<G1Questions>().totalRequired;
                
                //If we find the number, then spawn the correct gray out
                for (int h = 0; h < grayValues.Length; h++)
                {
                    if (grayValues[h] + remainder >= .99f && grayValues[h] + remainder < 1.01f)
                    {
                        // Gray-outs sit at x 5.75 on the row's height, flipped 180 degrees.
                        GameObject grayOut = Instantiate(grayOuts[h], new Vector3(+6 - .25f, 5.61f - (i * 2.4f), -1f), Quaternion.identity);
                        grayOut.transform.Rotate(0, 0, 180);
                        grayOut.transform.parent = fillers.transform;
                        break;
                    }
                }
            }
        }     
        
        //Spawn the proper wire options
        if(stage == 3)
        {
            // Spawns only the wires named by the batch's last question, stage4Question - 1. Each
            // denominator is found by its position j in wireVals, which lines up with the wires
            // table, so "3|6" spawns indices 1 and 4.
            yPos = -1.5f;
            int[] wireVals = { 2, 3, 4, 5, 6, 7, 8, 9, 10, 12 };
            for (int i = 0; i < quests[stage4Question - 1].fractionsAvailable.Length; i++)
            {
                for (int j = 0; j < wireVals.Length; j++)
                {
                    if(wireVals[j].ToString() == quests[stage4Question - 1].fractionsAvailable[i])
                    {
                        GameObject wireS = Instantiate(wires[j], new Vector3(6.5f, yPos - (i * 1.5f), -1f), Quaternion.identity);
                        wireS.transform.parent = dragables.transform;
                        wireS.transform.position = spawnPositions.transform.GetChild(j).transform.position;
                    }
                }
                // After n denominators yPos is -1.5 - (n - 1) * 1.5, e.g. -3 for two, and
                // ConnectCut continues below it.
                yPos = -1.5f - (i * 1.5f);
            }


            for (int i = 0; i < 5; i++)
            {                
                float remainder = 1 - questions[i].GetComponent<G1Questions>().totalRequired;

                //If we find the number, then spawn the correct gray out
                for (int h = 0; h < grayValues.Length; h++)
                {
                    // Same gray-out search as the fuse stage, but with a tighter upper bound of
                    // 1.001.
                    if (grayValues[h] + remainder >= .99f && grayValues[h] + remainder < 1.001f)
                    {
                        GameObject grayOut = Instantiate(grayOuts[h], new Vector3(+6 - .25f, 5.61f - (i * 2.4f), -1f), Quaternion.identity);
                        grayOut.transform.Rotate(0, 0, 180);
                        grayOut.transform.parent = fillers.transform;
                        break;
                    }
                }
            }
        }
    }    

    /// <summary>
    /// Finds the filler whose menu value equals the row index, resets its first child's rotation,
    /// and disables its collider so it can't fire again. It then has that row's question check its
    /// wires; an unparsable value leaves num at 0, so row 0 is checked.
    /// </summary>
    void Switch(string[] value)
    {
        for(int i = 0; i < fillers.transform.childCount; i++)
        {
            if(fillers.transform.GetChild(i).GetComponent<GenericMenus>() != null && fillers.transform.GetChild(i).GetComponent<GenericMenus>().values[0] == value[0])
            {
                fillers.transform.GetChild(i).GetChild(0).transform.eulerAngles = new Vector3(0, 0, 0);
                fillers.transform.GetChild(i).GetComponent<BoxCollider>().enabled = false;
                break;
            }
        }

        int num = 0;
        Int32.TryParse(value[0], out num);
        questions[num].GetComponent<G1Questions>().WireCheck(num);

    }

    /// <summary>
    /// Destroy is deferred to the end of the frame, so the child loops still see every child while
    /// queueing them. cont false, as EndGame passes, only clears; stage 1 matches no branch and
    /// only clears.
    /// </summary>
    public void ClearBoard(bool cont)
    {
        for(int i = 0; i < questions.Length; i++)
        {
            Destroy(questions[i]);
            Destroy(questiontext[i]);
        }

        for(int i = 0; i < fillers.transform.childCount; i++)
        {
            Destroy(fillers.transform.GetChild(i).gameObject);
        }


        if (stage == 0)
        {
            for (int i = 0; i < dragables.transform.childCount; i++)
            {
                Destroy(dragables.transform.GetChild(i).gameObject);
            }

            // The refill swaps stage 0 to the other sizes: thirds, fifths, sixths, ninths, tenths
            // and twelfths.
            int[] stage1Wires = { 1 , 3, 4, 7, 8, 9};

            for (int j = 0; j < stage1Wires.Length; j++)
            {
                GameObject wireS = Instantiate(wires[stage1Wires[j]], new Vector3(6.5f, 6.75f - (j * 1.5f), -1f), Quaternion.identity);
                wireS.transform.parent = dragables.transform;
                wireS.transform.position = spawnPositions.transform.GetChild(stage1Wires[j]).transform.position;
            }            
            dontDuplicate.Clear();
            if(cont)
                GenerateQuestions();
        }        

        if (stage == 2)
        {
            dontDuplicate.Clear();
            if (cont)
                GenerateQuestions();
        }
        if(stage == 3)
        {
            for (int i = 0; i < dragables.transform.childCount; i++)
            {
                Destroy(dragables.transform.GetChild(i).gameObject);
            }
            for(int i = 0; i < fillers.transform.childCount; i++)
            {
                Destroy(fillers.transform.GetChild(i).gameObject);
            }
            dontDuplicate.Clear();
            if (cont)
                GenerateQuestions();
        }
    }

    /// <summary>
    /// "Connect" uses the selected wire's connect prefab, any other value its cut prefab. A piece
    /// is added only if no draggable's name already contains the prefab's name, which still matches
    /// the "(Clone)" suffix Instantiate adds. After spawning at its size's slot, the prefab
    /// reference is cleared so that wire can't produce it again, and the tutorial moves on.
    /// </summary>
    void ConnectCut(string[] cc)
    {
        if(selectedWire != null)
        {
            if (cc[0] == "Connect")
            {
                if (selectedWire.GetComponent<G1WireDrag>().connect != null)
                {
                    bool alreadyOut = false;
                    for(int i = 0; i < dragables.transform.childCount; i++)
                    {
                        if (dragables.transform.GetChild(i).gameObject.name.Contains(selectedWire.GetComponent<G1WireDrag>().connect.name))
                        {
                            alreadyOut = true;
                            break;
                        }
                    }
                    if (!alreadyOut)
                    {
                        GameObject wireS = Instantiate(selectedWire.GetComponent<G1WireDrag>().connect, new Vector3(6.5f, yPos - 1.5f, -1f), Quaternion.identity);
                        wireS.transform.parent = dragables.transform;
                        wireS.transform.position = spawnPositions.transform.GetChild(WireIndex(selectedWire.GetComponent<G1WireDrag>().connect)).transform.position;
                        selectedWire.GetComponent<G1WireDrag>().connect = null;
                        yPos = yPos - 1.5f;
                        tutorials.transform.GetChild(stage).GetComponent<GennericTutorial>().ChangeStage(1);
                    }
                }
            }
            else
            {
                if (selectedWire.GetComponent<G1WireDrag>().cut != null)
                {
                    bool alreadyOut = false;
                    for (int i = 0; i < dragables.transform.childCount; i++)
                    {
                        if (dragables.transform.GetChild(i).gameObject.name.Contains(selectedWire.GetComponent<G1WireDrag>().cut.name))                            
                        {
                            alreadyOut = true;
                            break;
                        }
                    }
                    if(!alreadyOut)
                    {
                        GameObject wireS = Instantiate(selectedWire.GetComponent<G1WireDrag>().cut, new Vector3(6.5f, yPos - 1.5f, -1f), Quaternion.identity);
                        wireS.transform.parent = dragables.transform;
                        wireS.transform.position = spawnPositions.transform.GetChild(WireIndex(selectedWire.GetComponent<G1WireDrag>().cut)).transform.position;
                        selectedWire.GetComponent<G1WireDrag>().cut = null;
                        yPos = yPos - 1.5f;
                        tutorials.transform.GetChild(stage).GetComponent<GennericTutorial>().ChangeStage(1);
                    }
                    
                }
            }
        }
    }

    /// <summary>
    /// The checks are not else-if, so the last matching word wins; a name with none of them gets 0,
    /// the same slot as halves.
    /// </summary>
    int WireIndex(GameObject wire)
    {
        int i = 0;
        if (wire.name.Contains("Half")) { i = 0; }
        if (wire.name.Contains("Third")) { i = 1; }
        if (wire.name.Contains("Quarter")) { i = 2; }
        if (wire.name.Contains("Fifth")) { i = 3; }
        if (wire.name.Contains("Sixth")) { i = 4; }
        if (wire.name.Contains("Seventh")) { i = 5; }
        if (wire.name.Contains("Eighth")) { i = 6; }
        if (wire.name.Contains("Ninth")) { i = 7; }
        if (wire.name.Contains("Tenth")) { i = 8; }
        if (wire.name.Contains("Twelfth")) { i = 9; }
        return i;
    }

    /// <summary>
    /// Saving needs both the NotificationCam and the Save Object. The extra draggable loop clears
    /// wires for every stage, since ClearBoard(false) removes them only on stages 0 and 3. Without
    /// a GameScript the next stage starts at once.
    /// </summary>
    public void EndGame()
    {
        GameObject notification = GameObject.Find("NotificationCam");
        if (notification != null)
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
            Destroy(popUp);
        }
        popUp = Instantiate(textPopUp, new Vector3(0f, 0f, -4f), Quaternion.identity);
        popUp.GetComponent<TextMeshPro>().text = "LEVEL COMPLETE!";
        ClearBoard(false);
        dontDuplicate.Clear();
        wiresAnswered = 0;
        for (int i = 0; i < dragables.transform.childCount; i++)
        {
            Destroy(dragables.transform.GetChild(i).gameObject);
        }

        if (script != null)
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
        // WaitForSeconds runs on scaled time, so the wait stalls while timeScale is 0.
        yield return new WaitForSeconds(1.5f);
        script.NextStep();
    }

    /// <summary>
    /// Hides the help menu and every child of its page container whose name contains "Page". It
    /// then re-shows the notification camera's child 1 and resumes time.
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
        GameObject notification = GameObject.Find("NotificationCam");

        if (notification != null)
        {
            notification.transform.GetChild(1).gameObject.SetActive(true);
        }
        Time.timeScale = 1f;
    }
    /// <summary>
    /// Shows page 1 to match currentPage, hides the notification camera's child 1 and pauses scaled
    /// time, which also stops timer.
    /// </summary>
    void OpenHelp()
    {
        helpMenu.SetActive(true);
        helpMenu.transform.GetChild(2).GetChild(1).gameObject.SetActive(true);

        GameObject notification = GameObject.Find("NotificationCam");

        if (notification != null)
        {
            notification.transform.GetChild(1).gameObject.SetActive(false);
        }
        Time.timeScale = 0f;
    }

    /// <summary>
    /// "Next" moves forward, any other value back; the index isn't clamped, so it must stay within
    /// the page container's children.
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

    void OpenWorksheet()
    {
        worksheetMenu.SetActive(true);
        // Opens the worksheet with the third child of its first panel hidden; WorksheetBack shows
        // it again.
        worksheetMenu.transform.GetChild(0).GetChild(2).gameObject.SetActive(false);
    }

    /// <summary>
    /// Restores the worksheet's first and third panels and hides the first three children of the
    /// second.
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
    /// Keeps one holder per topic id; the empty-list branch is separate because the later check
    /// reads answeredTopics[i - 1].
    /// </summary>
    public void SortAnsweredTopics(string id, bool correct, float timeTakenToAnswer)
    {
        if(answeredTopics.Count > 0)
        {
            int i;
            for (i = 0; i < answeredTopics.Count; i++)
            {
                if (answeredTopics[i].topic_key == id)
                {
                    answeredTopics[i].num_asked = answeredTopics[i].num_asked + 1;
                    if (correct)
                    {
                        answeredTopics[i].num_correct = answeredTopics[i].num_correct + 1;
                    }
                    // Divides this answer's time by the new count, so a third answer taking 6
                    // seconds stores 2.
                    answeredTopics[i].average_ans_time = timeTakenToAnswer / answeredTopics[i].num_asked;
                    break;
                }
            }
            // Reached only when the search found no entry; the new holder's counts are incremented
            // from their starting values and its time set to this answer.
            if (i == answeredTopics.Count && answeredTopics[i - 1].topic_key != id)
            {
                answeredTopics.Add(new TopicInfoHolder());
                answeredTopics[answeredTopics.Count - 1].topic_key = id;
                answeredTopics[answeredTopics.Count - 1].game_key = "basic_FractioQuest";
                answeredTopics[answeredTopics.Count - 1].num_asked = answeredTopics[answeredTopics.Count - 1].num_asked + 1;
                if (correct)
                {
                    answeredTopics[answeredTopics.Count - 1].num_correct = answeredTopics[answeredTopics.Count - 1].num_correct + 1;
                }
                answeredTopics[answeredTopics.Count - 1].average_ans_time = timeTakenToAnswer;
            }
        }
        else
        {
            answeredTopics.Add(new TopicInfoHolder());
            answeredTopics[answeredTopics.Count - 1].topic_key = id;
            answeredTopics[answeredTopics.Count - 1].game_key = "basic_FractioQuest";
            answeredTopics[answeredTopics.Count - 1].num_asked = answeredTopics[answeredTopics.Count - 1].num_asked + 1;
            if (correct)
            {
                answeredTopics[answeredTopics.Count - 1].num_correct = answeredTopics[answeredTopics.Count - 1].num_correct + 1;
            }
            answeredTopics[answeredTopics.Count - 1].average_ans_time = timeTakenToAnswer;
            
        }
    }

    
}
