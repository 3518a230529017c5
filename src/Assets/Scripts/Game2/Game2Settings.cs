using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.SceneManagement;
using TexDrawLib;
using UnityEngine.UI;

public class Game2Settings : GenericGetText
{	
	public GameObject tutorials;
    public GameObject popUp;

    public string participantID;
    //player result variables
    public int numCorrect, numIncorrect;
    public float avgAnsTime;
    public string topicKey;
    //generic game variables
    public float timer;

    public GameObject wireQuestions, items, pipe;
    public int stage;

	public GameObject[] questions;
	public GameObject qText;
    GameScript script;
    public GameObject textPopUp;

	public int correctAmount;
	public int wiresAnswered;

	public int startingFrac;
	public int questionNo = 0;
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

    public GameObject drone, moveArea, dragdrop, s3p1, s3p2;

    GameObject stage3;
    public int stage3Counter;

    public Color[] chimneyColours;

    public GameObject whitecircle;
    public List<TopicInfoHolder> answeredTopics = new List<TopicInfoHolder>();
    public List<string> dontDuplicate = new List<string>();

	// Use this for initialization
	public override void Start () 
	{
		base.Start();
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
        stage = stageNum - 2;
    }

    public void StartGame() // Called when a scene is loaded from the game main menu
    {
        quests.Clear();
        q2.Clear();
        currentPage = 1;

        stage++;
        questionNo = 0;
        timer = 0;

        answeredTopics.Clear();

        tutorials.transform.GetChild(stage).gameObject.SetActive(true);

        for (int i = 0; i < text.Length; i++)
        {
            
        
            if(text[i][0] == (stage + 1).ToString())
            {
                
                    if (stage == 0)
                    {
                        ChimneyGameQuestion cs = new ChimneyGameQuestion();

                        cs.questionText = text[i][2].Split('|');

                        for (int j = 0; j < 5; j++)
                        {
                            if (text[i][4] != string.Empty)
                            {
                                cs.wireLengths.Add(1);
                            }
                            else
                            {
                                string[] wirelength = cs.questionText[j + 1].Split('/');
                                cs.wireLengths.Add(float.Parse(wirelength[0]) / float.Parse(wirelength[1]));
                            }

                        }

                        if (text[i][6] != string.Empty)
                        {
                            int n = 0;
                            int.TryParse(text[i][6], out n);

                            cs.wiresNeeded = n;
                        }
                        else
                        {
                            cs.wiresNeeded = 0;
                        }

                        quests.Add(cs);
                    }

                    if (stage == 1)
                    {
                        ChimneyStage2Question cs = new ChimneyStage2Question();

                        cs.questionText = text[i][2].Split('|');
                        cs.fractions = text[i][3].Split('|');
                        cs.chimneyLengths = text[i][4].Split('|');
                        cs.chimneysAllowed = text[i][6].Split('$');
                        q2.Add(cs);
                    }

                    if (stage == 2)
                    {
                        drone.SetActive(false);
                        dragdrop.SetActive(false);
                        moveArea.SetActive(false);

                        ChimneyStage2Question cs = new ChimneyStage2Question();

                        cs.questionText = text[i][2].Split('|');
                        cs.fractions = text[i][3].Split('|');
                        cs.chimneyLengths = text[i][1].Split('|');
                        cs.chimneysAllowed = text[i][4].Split('|');

                        q2.Add(cs);
                    }
                
            }
        }

        if (stage == 0)
        {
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
        timer = timer + Time.deltaTime;
    }

    void GenerateQuestions()
    {
        qText.GetComponent<TextMeshPro>().text = string.Empty;
        if (stage == 0)
        {
            

            for (int i = 0; i < 5; i++)
            {
                GameObject wire = Instantiate(wireQuestions, new Vector3(-14 + (i * 3.5f), -6, -0.5f), Quaternion.identity);
                wire.GetComponent<Game2Question>().stageNum[stage] = true;
                wire.GetComponent<Game2Question>().totalRequired = quests[questionNo].wireLengths[i];
                wire.GetComponent<Game2Question>().wiresNeeded = quests[questionNo].wiresNeeded;
                if (quests[questionNo].questionText.Length > 1)
                {
                    string[] tempTest = quests[questionNo].questionText[i + 1].Split('/');
                    wire.transform.GetChild(0).GetChild(0).gameObject.SetActive(true);
                    wire.transform.GetChild(0).GetChild(0).GetComponent<TextMeshPro>().text = tempTest[0];
                    wire.transform.GetChild(0).GetChild(0).GetChild(0).GetComponent<TextMeshPro>().text = tempTest[1];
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

            for (int i = 0; i < startingFrac; i++)
            {
                GameObject wire = Instantiate(pipe, new Vector3(2.8f + (i * 2), -8, -1), Quaternion.identity);
                wire.transform.GetChild(0).GetComponent<TextMeshPro>().text = (i + 1).ToString();
                wire.transform.GetChild(0).GetChild(1).GetComponent<TextMeshPro>().text = startingFrac.ToString();
                wire.GetComponent<Game2Chimney>().wireValue = (float)(i + 1) / startingFrac;
                wire.GetComponent<SpriteRenderer>().color = chimneyColours[startingFrac]; 
                wire.transform.parent = items.transform;
                float yScale = 1f / startingFrac * 2 * (i + 1);
                wire.transform.localScale = new Vector3(1, yScale, 1);
                wire.transform.GetChild(0).localScale = new Vector3(0.5f, ((float)startingFrac / 4 / (i + 1)), 1);

                if (startingFrac == 8 && i == 7)
                {
                    Destroy(wire.gameObject);
                }
            }
            questionNo++;
        }

        if (stage == 1)
        {
            if (questionNo < 2) // Question layout 1
            {
                for (int i = 0; i < 3; i++)
                {
                    GameObject wire = Instantiate(wireQuestions, new Vector3(-14 + (i * 3.5f), -6, -0.5f), Quaternion.identity);
                    wire.GetComponent<Game2Question>().stageNum[stage] = true;
                    questions[i] = wire;

                    float required = 0;

                    string[] plus = q2[questionNo].chimneyLengths[i].Split('+');

                    for (int j = 0; j < 2; j++)
                    {
                        string[] w = plus[j].Split('/');
                        required = required + float.Parse(w[0]) / float.Parse(w[1]);

                        string[] chimney = q2[questionNo].chimneysAllowed[i].Split('|');
                        string[] wire1 = chimney[j].Split('/');
                        float chimneyVal = float.Parse(wire1[0]) / float.Parse(wire1[1]);
                        wire.GetComponent<Game2Question>().valuesAllowed.Add(chimneyVal);

                        GameObject whiteCircle = Instantiate(whitecircle, wire.transform.position + new Vector3(-0.5f + j, -1f, 0), Quaternion.identity);
                        whiteCircle.transform.parent = items.transform;
                        int temp = 0;
                        int.TryParse(wire1[1], out temp);
                        whiteCircle.GetComponent<SpriteRenderer>().color = chimneyColours[temp];
                    }                
                    wire.GetComponent<Game2Question>().totalRequired = required;

                    Destroy(wire.transform.GetChild(0).gameObject);
                    
                    GameObject temp1 = Instantiate(qText, wire.transform.position + new Vector3(0, -2, 0), Quaternion.identity); 
                    temp1.transform.GetComponent<TextMeshPro>().text = q2[questionNo].chimneyLengths[i];
                    
                    temp1.transform.parent = items.transform;
                    string[] f = q2[questionNo].fractions[i].Split('/');
                    float tempChim = float.Parse(f[0]) / float.Parse(f[1]);
                    
                    GameObject temp2 = Instantiate(pipe, new Vector3(2.8f + (i * 2), -8, -1), Quaternion.identity);
                    temp2.transform.GetChild(0).GetComponent<TextMeshPro>().text = f[0];
                    temp2.transform.GetChild(0).GetChild(1).GetComponent<TextMeshPro>().text = f[1];
                    temp2.GetComponent<Game2Chimney>().wireValue = tempChim;
                    int temp3 = 0;
                    int.TryParse(f[1], out temp3);
                    temp2.GetComponent<SpriteRenderer>().color = chimneyColours[temp3];
                    temp2.transform.parent = items.transform;

                    float yScale = 1f / float.Parse(f[1]) * 2 * float.Parse(f[0]);
                    temp2.transform.localScale = new Vector3(1, yScale, 1);
                    temp2.transform.GetChild(0).localScale = new Vector3(0.5f, float.Parse(f[1]) / 4 / float.Parse(f[0]), 1);
                }
                questionNo++;
            }
            else // Question layout 2
            {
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

                    GameObject temp1 = Instantiate(qText, wire.transform.position + new Vector3(0, -2, 0), Quaternion.identity);
                    temp1.transform.GetComponent<TextMeshPro>().text = q2[questionNo].questionText[i + 1];
                    temp1.transform.parent = items.transform;

                    string[] str = q2[questionNo].fractions[i].Split('/');
                    string whole = string.Empty;
                    if (str[0].Contains("1Ù") || str[0].Contains("2Ù"))                    
                    {
                        string[] tempSplit = str[0].Split('Ù');
                        whole = tempSplit[0];

                        str[0] = tempSplit[1];
                    }
                    float tempChim = 1;
                    if(str.Length > 1)
                    {
                        tempChim = float.Parse(str[0]) / float.Parse(str[1]);
                    }

                    int ranPos = Random.Range(0, posChoose.Count);
                    int xpos = posChoose[ranPos];
                    posChoose.RemoveAt(ranPos);

                    GameObject temp2 = Instantiate(pipe, new Vector3(2.8f + (xpos * 2), -8, -1), Quaternion.identity);

                    if (str.Length > 1)
                    {
                        temp2.transform.GetChild(0).GetComponent<TextMeshPro>().text = str[0];
                        temp2.transform.GetChild(0).GetChild(1).GetComponent<TextMeshPro>().text = str[1];
                        int temp3 = 0;
                        int.TryParse(str[1], out temp3);
                        temp2.GetComponent<SpriteRenderer>().color = chimneyColours[temp3];
                        temp2.transform.GetChild(0).GetChild(2).GetComponent<TextMeshPro>().text = whole;

                        if(whole == "1" || whole == "2")
                        {
                            float val1 = float.Parse(whole);
                            float val2 = float.Parse(str[0]);
                            float val3 = float.Parse(str[1]);

                            float temp4 = (val1 * val3) + val2;
                            str[0] = temp4.ToString();

                        }

                        float yScale = 1f / float.Parse(str[1]) * 2 * (float.Parse(str[0]));
                        temp2.transform.localScale = new Vector3(1, yScale, 1);
                        temp2.transform.GetChild(0).localScale = new Vector3(0.5f, float.Parse(str[1]) / 4 / (float.Parse(str[0])), 1);


                    }
                    else
                    {
                        temp2.transform.GetChild(0).GetChild(2).GetComponent<TextMeshPro>().text = str[0];
                        temp2.transform.GetChild(0).GetChild(0).GetComponent<TextMeshPro>().text = string.Empty;

                        temp2.transform.localScale = new Vector3(1, 2, 1);
                        temp2.transform.GetChild(0).localScale = new Vector3(0.5f, 0.25f, 1);
                    }
                    temp2.GetComponent<Game2Chimney>().wireValue = required;
                    temp2.transform.parent = items.transform;
                }
                questionNo++;
            }
            
        }


        if (stage == 2)
        {
            if (questionNo < 9) // 1/6 x  1/3  =  1/18 layout
            {
                stage3 = Instantiate(s3p1, new Vector3(-1.75f, 0, 0), Quaternion.identity);

                for (int i = 0; i < 3; i++)
                {
                    if (q2[questionNo].chimneyLengths.Length == 1)
                    {
                        string[] splittext = q2[questionNo].fractions[i].Split('/');
                        stage3.transform.GetChild(1).GetChild(i).GetChild(0).GetComponent<Game2Stage3Box>().character = splittext[0];
                        stage3.transform.GetChild(1).GetChild(i).GetChild(1).GetComponent<Game2Stage3Box>().character = splittext[1];

                        string[] splittext2 = q2[questionNo].chimneyLengths[0].Split('/');
                        stage3.transform.GetChild(1).GetChild(i).GetChild(2).GetComponent<Game2Stage3Box>().character = splittext2[0];
                        stage3.transform.GetChild(1).GetChild(i).GetChild(3).GetComponent<Game2Stage3Box>().character = splittext2[1];

                        string[] splittext3 = q2[questionNo].chimneysAllowed[i].Split('/');
                        stage3.transform.GetChild(1).GetChild(i).GetChild(4).GetComponent<Game2Stage3Box>().character = splittext3[0];
                        stage3.transform.GetChild(1).GetChild(i).GetChild(5).GetComponent<Game2Stage3Box>().character = splittext3[1];

                        stage3.transform.GetChild(1).GetChild(i).GetChild(6).GetComponent<Game2Stage3Box>().character = "-";
                        stage3.transform.GetChild(1).GetChild(i).GetChild(7).GetComponent<Game2Stage3Box>().character = "=";

                        stage3.transform.GetChild(1).GetChild(i + 3).GetChild(0).GetComponent<TextMeshPro>().text = splittext2[0];
                        stage3.transform.GetChild(1).GetChild(i + 3).GetChild(1).GetComponent<TextMeshPro>().text = splittext2[1];
                        stage3.transform.GetChild(1).GetChild(i + 3).GetChild(3).GetComponent<TextMeshPro>().text = splittext[0];
                        stage3.transform.GetChild(1).GetChild(i + 3).GetChild(4).GetComponent<TextMeshPro>().text = splittext[1];
                    }
                    else
                    {
                        int tempInt = 0;
                        int.TryParse(q2[questionNo].chimneyLengths[1], out tempInt);

                        int temp1 = 0;
                        int temp2 = 0;

                        int temp3 = 0;
                        int temp4 = 0;

                        string[] splittext = q2[questionNo].fractions[i].Split('/');
                        string[] splittext2 = q2[questionNo].chimneyLengths[0].Split('/');

                        int.TryParse(splittext[0], out temp1);
                        int.TryParse(splittext[1], out temp2);

                        int.TryParse(splittext2[0], out temp3); 
                        int.TryParse(splittext2[1], out temp4);
                        
                        if(temp2 < temp4)
                        {
                            temp1 = temp1 * tempInt;
                            temp2 = temp2 * tempInt;
                        }
                        else
                        {
                            temp3 = temp3 * tempInt;
                            temp4 = temp4 * tempInt;
                        }

                        stage3.transform.GetChild(1).GetChild(i).GetChild(0).GetComponent<Game2Stage3Box>().character = temp1.ToString();
                        stage3.transform.GetChild(1).GetChild(i).GetChild(1).GetComponent<Game2Stage3Box>().character = temp2.ToString();

                        stage3.transform.GetChild(1).GetChild(i).GetChild(2).GetComponent<Game2Stage3Box>().character = temp3.ToString();
                        stage3.transform.GetChild(1).GetChild(i).GetChild(3).GetComponent<Game2Stage3Box>().character = temp4.ToString();

                        string[] splittext3 = q2[questionNo].chimneysAllowed[i].Split('/');
                        stage3.transform.GetChild(1).GetChild(i).GetChild(4).GetComponent<Game2Stage3Box>().character = splittext3[0];
                        stage3.transform.GetChild(1).GetChild(i).GetChild(5).GetComponent<Game2Stage3Box>().character = splittext3[1];

                        stage3.transform.GetChild(1).GetChild(i).GetChild(6).GetComponent<Game2Stage3Box>().character = "-";
                        stage3.transform.GetChild(1).GetChild(i).GetChild(7).GetComponent<Game2Stage3Box>().character = "=";

                        stage3.transform.GetChild(1).GetChild(i + 3).GetChild(0).GetComponent<TextMeshPro>().text = splittext2[0];
                        stage3.transform.GetChild(1).GetChild(i + 3).GetChild(1).GetComponent<TextMeshPro>().text = splittext2[1];
                        stage3.transform.GetChild(1).GetChild(i + 3).GetChild(3).GetComponent<TextMeshPro>().text = splittext[0];
                        stage3.transform.GetChild(1).GetChild(i + 3).GetChild(4).GetComponent<TextMeshPro>().text = splittext[1];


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
                int val1, val2, val3, val4;
                string[] str = q2[questionNo].questionText[0].Split(' ');

                string[] str1 = str[1].Split('+');
                string[] str2 = str1[0].Split('/');
                string[] str3 = str1[1].Split('/');
                int.TryParse(str2[0], out val1);
                int.TryParse(str2[1], out val2);
                int.TryParse(str3[0], out val3);
                int.TryParse(str3[1], out val4);

                stage3.transform.GetChild(0).GetChild(2).GetComponent<TEXDraw3D>().text = " Remove \\frac{" + val1.ToString() + "}{" + (val2).ToString() + "} +  \\frac{" + (val3).ToString() + "}{" + (val4).ToString() + "}";

                for (int i = 0; i < 4; i++)
                {
                    questions[i] = Instantiate(wireQuestions, new Vector3(-14 + (i * 3.5f), -6, -0.5f), Quaternion.identity);
                    Destroy(questions[i].transform.GetChild(0).gameObject);

                    int ranPos = Random.Range(0, posChoose.Count);
                    int xpos = posChoose[ranPos];

                    if (q2[questionNo].chimneysAllowed[i].Contains("Ù"))
                    {
                        string[] str4 = q2[questionNo].chimneysAllowed[i].Split('Ù');
                        stage3.transform.GetChild(0).GetChild(1).GetChild(xpos).GetChild(0).GetComponent<TextMeshPro>().text = str4[0];

                        string[] str5 = str4[1].Split('/');
                        stage3.transform.GetChild(0).GetChild(1).GetChild(xpos).GetChild(1).GetChild(0).GetComponent<TextMeshPro>().text = str5[0];
                        stage3.transform.GetChild(0).GetChild(1).GetChild(xpos).GetChild(1).GetChild(1).GetComponent<TextMeshPro>().text = str5[1];
                    }
                    else
                    {
                        string[] str4 = q2[questionNo].chimneysAllowed[i].Split('/');
                        stage3.transform.GetChild(0).GetChild(1).GetChild(xpos).GetChild(1).GetChild(0).GetComponent<TextMeshPro>().text = str4[0];
                        stage3.transform.GetChild(0).GetChild(1).GetChild(xpos).GetChild(1).GetChild(1).GetComponent<TextMeshPro>().text = str4[1];
                    }
                    

                    stage3.transform.GetChild(0).GetChild(1).GetChild(xpos).GetComponent<Game2pt2Drag>().itemNum = i;
                    posChoose.RemoveAt(ranPos);
                }

                for(int i = 0; i < 4; i++)
                {
                    int tempInt = 0;
                    int tempInt1 = 0;

                    string[] str4 = q2[questionNo].fractions[i].Split('/');
                    int.TryParse(str4[0], out tempInt1);
                    int.TryParse(str4[1], out tempInt);
                    for (int j = 0; j < tempInt1; j++)
                    {
                        GameObject temp = Instantiate(pipe, questions[i].transform.position + new Vector3(0, (j * 1.85f) - 0.3f, 0), Quaternion.identity);
                        temp.transform.parent = items.transform;
                        temp.transform.GetChild(0).GetComponent<TextMeshPro>().text = "1";
                        temp.transform.GetChild(0).GetChild(1).GetComponent<TextMeshPro>().text = tempInt.ToString();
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
        for (int i = 0; i < items.transform.childCount; i++)
        {
            Destroy(items.transform.GetChild(i).gameObject);
        }

        if (stage == 0)
        {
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
		if(script!=null)
		{
			StartCoroutine(NS());
		}
		else
		{
        	StartGame();
		}
    }

    IEnumerator NS()
    {
        yield return new WaitForSeconds(1.5f);
        script.NextStep();
    }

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


    public void SortAnsweredTopics(string id, bool correct, float timeTakenToAnswer)
    {
        if (answeredTopics.Count > 0)
        {
            int temp = 0;

            for (temp = 0; temp < answeredTopics.Count; temp++)
            {
                if (answeredTopics[temp].topic_key == id)
                {
                    answeredTopics[temp].num_asked++;
                    if (correct == true)
                    {
                        answeredTopics[temp].num_correct++;
                    }
                    answeredTopics[temp].average_ans_time = timeTakenToAnswer / answeredTopics[temp].num_asked;
                    break;
                }
            }
            if (temp == answeredTopics.Count)
            {
                if (answeredTopics[temp - 1].topic_key != id)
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
