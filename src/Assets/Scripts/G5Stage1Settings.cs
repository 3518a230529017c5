/*
 * Runs a potion-making fraction game in which text rows become per-recipe step lists and the
 * player works through the current recipe one step at a time. StartGame loads the recipes.
 * GenerateQuestions fills in random conversion amounts and builds the checklist. NextStep reads
 * the first type field of the current step and enables one input: item clicks, a three-button
 * knob, a scoop counter, a stir sequence or a cauldron pour. The answer handlers then advance
 * recipeStep, reset the recipe through DestroyPotion, or move on to the next recipe through
 * CompletePotion. recipeNO, recipeStep, conv and correct are shared between these handlers.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.SceneManagement;
using TMPro;

public class G5Stage1Settings : GenericGetText
{
	public GameObject tutorials;
	public GameObject popUp;

	public string participantID;
	public int numCorrect;
	public int numIncorrect;
	public float avgAnsTime;
	public string topicKey;

	/// <summary>
	/// Seconds since the last StartGame, passed as the answer time in every SortAnsweredTopics call
	/// here.
	/// </summary>
	public float timer;
	/// <summary>
	/// Index of the active tutorial child; StartGame increments it before use.
	/// </summary>
	public int stage;

	private GameScript script;

	public GameObject worksheetMenu;
	public GameObject helpMenu;
	private int currentPage;

	public GameObject textPopUp;

	public int recipeNO;
	public int recipeStep;
	public GameObject recipeMenu;
	public GameObject recipeList;

	public bool itemsCanBeClicked;

	public bool knobCanBeTwisted;
	public GameObject knobButtons;

	public GameObject dial;

	public GameObject conversionButtons;
	private int scoopsNeeded;
	/// <summary>
	/// Counts scoops during a CONVERSION step and matched moves during a Stir step; DisableSteps
	/// resets it to 0.
	/// </summary>
	private int conv;
	private string measurementType;

	public string[] convAnswers;
	public string[] convMeasurements;

	public GameObject stirButtons;

	public bool canDragCauldron;

	/// <summary>
	/// Pending verdict for KNOB and CONVERSION steps, judged by Submit.
	/// </summary>
	public bool correct;

	public GameObject extraItems;
	public GameObject explosion;

	public List<TopicInfoHolder> answeredTopics = new List<TopicInfoHolder>();

	public List<PotionGameQuestion> recipes = new List<PotionGameQuestion>();
	private List<string> recipesComplete = new List<string>();

	public override void Start()
	{
		base.Start();

		GameObject camera;
		camera = GameObject.Find("NotificationCam");

		if (camera != null)
		{
			script = camera.GetComponent<GameScript>();
			script.NextStep();

			stage = -1;
		}
	}

	void Update()
	{
		timer += Time.deltaTime;
	}

	/// <summary>
	/// Example: SetStageNum(1) stores -1, and the StartGame that follows raises it to 0, the first
	/// tutorial child.
	/// </summary>
	public void SetStageNum(int stageNum)
	{
		//-2 : when sequencer sets new stage to one, then move to first question in array
		stage = stageNum - 2;
	}

	public void StartGame()
	{
		//next stage
		stage++;

		timer = 0;
		answeredTopics.Clear();

		// Empties the first six recipes so that reloading does not append steps twice; the list
		// needs at least six entries.
		for (int i = 0; i < 6; i++)
		{
			recipes[i].questionText.Clear();
			recipes[i].questionType.Clear();
			recipes[i].errorMessage.Clear();
		}

		tutorials.transform.GetChild(stage).gameObject.SetActive(true);

		// Each row holds an id, the step text, a one-based recipe number, a '|'-separated step
		// type and an error message; rows whose id contains "sheet" are skipped. Recipe number 2
		// goes to recipes[1].
		for (int i = 0; i < text.Length; i++)
		{
			if (!text[i][0].Contains("sheet"))
			{
				int recipesListNum = 0;
				int.TryParse(text[i][2], out recipesListNum);

				recipes[recipesListNum - 1].questionText.Add(text[i][1]);
				recipes[recipesListNum - 1].questionType.Add(text[i][3].Split('|'));
				recipes[recipesListNum - 1].errorMessage.Add(text[i][4]);
			}
		}

		currentPage = 1;
		GenerateQuestions();
	}

	/// <summary>
	/// Prepares the recipe at recipeNO, then rebuilds the checklist and enables its current step.
	/// </summary>
	private void GenerateQuestions()
	{
		recipesComplete.Clear();

		for (int i = 0; i < recipes[recipeNO].questionText.Count; i++)
		{
			if (recipes[recipeNO].questionType[i].Length > 1)
			{
				if (recipes[recipeNO].questionType[i][0] == "CONVERSION")
				{
					string[] amounts;

					amounts = recipes[recipeNO].questionType[i][1].Split(',');

					// Integer Random.Range excludes the upper bound, and index 0 is never picked.
					// With amounts "0,1/2,3/4" the index is 1 or 2; picking 2 turns the tag into
					// "CONVERSION2" and XX into "3/4".
					int amountIndex = Random.Range(1, amounts.Length);

					// This edits the stored type array in place; StartGame rebuilds the arrays
					// from text.
					recipes[recipeNO].questionType[i][0] += amountIndex;

					recipes[recipeNO].questionText[i] = recipes[recipeNO].questionText[i].Replace("XX", amounts[amountIndex]);
				}
			}

			recipesComplete.Add(recipes[recipeNO].questionText[i]);
		}

		CheckList();
		NextStep();
	}

	/// <summary>
	/// Returns every input to idle and clears the knob labels, correct, conv and measurementType,
	/// so NextStep enables only what the new step needs.
	/// </summary>
	private void DisableSteps()
	{
		itemsCanBeClicked = false;

		knobCanBeTwisted = false;
		knobButtons.SetActive(false);
		for (int i = 0; i < 3; i++)
		{
			knobButtons.transform.GetChild(i).transform.GetChild(0).GetComponent<TextMeshPro>().text = string.Empty;
			knobButtons.transform.GetChild(i).transform.GetChild(1).gameObject.SetActive(false);
		}

		conversionButtons.SetActive(false);

		stirButtons.SetActive(false);

		canDragCauldron = false;

		correct = false;
		conv = 0;
		measurementType = string.Empty;
	}

	private void NextStep()
	{
		DisableSteps();

		if (recipes[recipeNO].questionType[recipeStep][0] == "ITEM")
		{
			itemsCanBeClicked = true;
		}
		else if (recipes[recipeNO].questionType[recipeStep][0] == "KNOB")
		{
			knobCanBeTwisted = true;
			knobButtons.SetActive(true);

			List<int> buttonsLeft = new List<int>();

			buttonsLeft.Add(0);
			buttonsLeft.Add(1);
			buttonsLeft.Add(2);

			// Deals the three options to random buttons by drawing from buttonsLeft without
			// replacement. Option 1 (i == 0) is the right one, and its button gets "Correct" in
			// values[0].
			for (int i = 0; i < 3; i++)
			{
				int r = Random.Range(0, buttonsLeft.Count);

				int button = buttonsLeft[r];

				// An option such as "3/4" goes into the fraction child, with numerator and
				// denominator in its two text children.
				if (recipes[recipeNO].questionType[recipeStep][i + 1].Contains("/"))
				{
					knobButtons.transform.GetChild(button).transform.GetChild(1).gameObject.SetActive(true);

					string[] fracAns = recipes[recipeNO].questionType[recipeStep][i + 1].Split('/');
					knobButtons.transform.GetChild(button).transform.GetChild(1).transform.GetChild(0).GetComponent<TextMeshPro>().text = fracAns[0];
					knobButtons.transform.GetChild(button).transform.GetChild(1).transform.GetChild(1).GetComponent<TextMeshPro>().text = fracAns[1];
				}
				else
				{
					knobButtons.transform.GetChild(button).transform.GetChild(0).GetComponent<TextMeshPro>().text = recipes[recipeNO].questionType[recipeStep][i + 1];
				}

				if (i == 0)
				{
					knobButtons.transform.GetChild(button).GetComponent<GenericMenus>().values[0] = "Correct";
				}
				else
				{
					knobButtons.transform.GetChild(button).GetComponent<GenericMenus>().values[0] = string.Empty;
				}

				buttonsLeft.RemoveAt(r);
			}
		}
		else if (recipes[recipeNO].questionType[recipeStep][0].Contains("CONVERSION"))
		{
			conversionButtons.SetActive(true);

			conv = 0;
			scoopsNeeded = 0;
			for (int i = 0; i < 10; i++)
			{
				convAnswers[i] = string.Empty;
				convMeasurements[i] = string.Empty;

				conversionButtons.transform.GetChild(4).GetChild(0).GetChild(i).gameObject.SetActive(false);

				conversionButtons.transform.GetChild(4).GetChild(1).GetChild(i).GetComponent<TEXDraw3D>().text = string.Empty;
			}

			string[] amounts;
			string[] scoopLabels;

			amounts = recipes[recipeNO].questionType[recipeStep][1].Split(',');

			scoopLabels = recipes[recipeNO].questionType[recipeStep][4].Split(',');

			string amountIndex = recipes[recipeNO].questionType[recipeStep][0];
			amountIndex = amountIndex.Replace("CONVERSION", string.Empty);
			// Recovers the appended index as the scoop target. For example, "CONVERSION2" gives 2,
			// and if amounts[0] is not "0" one more scoop is needed, giving 3.
			int.TryParse(amountIndex, out scoopsNeeded);

			if (amounts[0] != "0")
			{
				scoopsNeeded++;
			}

			// conv was just zeroed, so the step starts correct only when no scoops are needed.
			if (conv == scoopsNeeded)
			{
				correct = true;
			}
			else
			{
				correct = false;
			}

			for (int i = 0; i < scoopLabels.Length; i++)
			{
				if (scoopLabels[i].Contains("/"))
				{
					string[] frac = scoopLabels[i].Split('/');

					// Fractions become TeX for the TEXDraw3D label, so "1/2" is written as
					// \frac{1}{2}.
					string answer = @"\frac{" + frac[0] + "}{" + frac[1] + "}";

					conversionButtons.transform.GetChild(4).GetChild(1).GetChild(i).GetComponent<TEXDraw3D>().text = answer;
				}
				else
				{
					conversionButtons.transform.GetChild(4).GetChild(1).GetChild(i).GetComponent<TEXDraw3D>().text = scoopLabels[i];
				}
			}

			measurementType = recipes[recipeNO].questionType[recipeStep][3];

			conversionButtons.transform.GetChild(4).GetChild(2).GetComponent<TEXDraw3D>().text = measurementType;
			conversionButtons.transform.GetChild(0).GetComponent<TextMeshPro>().text = "0 " + measurementType;
		}
		else if (recipes[recipeNO].questionType[recipeStep][0] == "Stir")
		{
			stirButtons.SetActive(true);
		}
		else if (recipes[recipeNO].questionType[recipeStep][0] == "POUR")
		{
			canDragCauldron = true;
		}
	}

	/// <summary>
	/// Rewrites the checklist, wrapping steps before recipeStep in TextMeshPro &lt;s&gt;
	/// strikethrough tags. For example, with four steps and recipeStep 2, the first two lines are
	/// struck through.
	/// </summary>
	private void CheckList()
	{
		recipeList.GetComponent<TextMeshPro>().text = string.Empty;

		if (recipeStep > 0)
		{
			for (int i = 0; i < recipeStep; i++)
			{
				recipeList.GetComponent<TextMeshPro>().text += "<s>" + recipesComplete[i] + "</s> \n";
			}

			for (int i = recipeStep; i < recipesComplete.Count; i++)
			{
				recipeList.GetComponent<TextMeshPro>().text += recipesComplete[i] + "\n";
			}
		}
		else
		{
			for (int i = recipeStep; i < recipesComplete.Count; i++)
			{
				recipeList.GetComponent<TextMeshPro>().text += recipesComplete[i] + "\n";
			}
		}
	}

	/// <summary>
	/// Compares a clicked name with field 1 of the current step. A match advances, counts as
	/// correct and moves the tutorial to stage 3; a miss replaces any open popup with the step's
	/// error message.
	/// </summary>
	public void CheckItem(string item)
	{
		if (item == recipes[recipeNO].questionType[recipeStep][1])
		{
			recipeStep++;
			NextStep();
			CheckList();

			numCorrect++;
			SortAnsweredTopics(topicKey, true, timer);

			tutorials.transform.GetChild(stage).GetComponent<GennericTutorial>().ChangeStage(3);
		}
		else
		{
			if (popUp != null)
			{
				Destroy(popUp);
			}
			popUp = Instantiate(textPopUp, new Vector3(0, 0, -4), Quaternion.identity);
			popUp.GetComponent<TextMeshPro>().text = recipes[recipeNO].errorMessage[recipeStep];

			numIncorrect++;
			SortAnsweredTopics(topicKey, false, timer);
		}
	}

	/// <summary>
	/// value[0] equal to "Correct", the marker NextStep gives the right knob button, makes the
	/// answer right. value[1] "1" or "2" turns the dial to 66 or 0 degrees, and anything else to
	/// -66.
	/// </summary>
	private void SetAnswer(string[] value)
	{
		if (value[0] == "Correct")
		{
			correct = true;
		}
		else
		{
			correct = false;
		}

		if (value[1] == "1")
		{
			dial.transform.eulerAngles = new Vector3(0, 0, 66);
		}
		else if (value[1] == "2")
		{
			dial.transform.eulerAngles = new Vector3(0, 0, 0);
		}
		else
		{
			dial.transform.eulerAngles = new Vector3(0, 0, -66);
		}
	}

	/// <summary>
	/// Caps at ten scoops. correct holds only while conv equals scoopsNeeded, so overshooting makes
	/// the answer wrong again.
	/// </summary>
	private void Add()
	{
		if (conv < 10)
		{
			conv++;

			conversionButtons.transform.GetChild(4).GetChild(0).GetChild(conv - 1).gameObject.SetActive(true);

			conversionButtons.transform.GetChild(0).GetComponent<TextMeshPro>().text = conv + " " + measurementType;

			if (conv == scoopsNeeded)
			{
				correct = true;
			}
			else
			{
				correct = false;
			}
		}
	}

	private void Remove()
	{
		if (conv > 0)
		{
			conv--;

			conversionButtons.transform.GetChild(4).GetChild(0).GetChild(conv).gameObject.SetActive(false);

			conversionButtons.transform.GetChild(0).GetComponent<TextMeshPro>().text = conv + " " + measurementType;

			if (conv == scoopsNeeded)
			{
				correct = true;
			}
			else
			{
				correct = false;
			}
		}
	}

	/// <summary>
	/// conv is the position in the stir sequence: the first move must equal field 1, the next field
	/// 2, and so on. A wrong move restarts the recipe through DestroyPotion. When conv reaches
	/// Length - 1, every field has matched and the step advances.
	/// </summary>
	private void Stir(string[] value)
	{
		if (value[0] == recipes[recipeNO].questionType[recipeStep][conv + 1])
		{
			conv++;

			SortAnsweredTopics(topicKey, true, timer);
		}
		else
		{
			DestroyPotion();

			SortAnsweredTopics(topicKey, false, timer);
		}

		if (conv == recipes[recipeNO].questionType[recipeStep].Length - 1)
		{
			recipeStep++;
			NextStep();
			CheckList();
		}
	}

	/// <summary>
	/// A wrong answer whose error message contains "animation" restarts the recipe; any other wrong
	/// answer shows its message in a popup.
	/// </summary>
	private void Submit()
	{
		if (correct)
		{
			recipeStep++;
			NextStep();
			CheckList();

			SortAnsweredTopics(topicKey, true, timer);
		}
		else
		{
			if (recipes[recipeNO].errorMessage[recipeStep].Contains("animation"))
			{
				DestroyPotion();
			}
			else
			{
				if (popUp != null)
				{
					Destroy(popUp);
				}
				popUp = Instantiate(textPopUp, new Vector3(0, 0, -4), Quaternion.identity);
				popUp.GetComponent<TextMeshPro>().text = recipes[recipeNO].errorMessage[recipeStep];
			}

			SortAnsweredTopics(topicKey, false, timer);
		}
	}

	/// <summary>
	/// Restarts the current recipe at step 0, flashes a red explosion for half a second, and
	/// removes the items spawned under extraItems.
	/// </summary>
	private void DestroyPotion()
	{
		recipeStep = 0;

		GameObject fire;
		fire = Instantiate(explosion, new Vector3(-12.2f, -5, -0.1f), Quaternion.identity);
		fire.GetComponent<SpriteRenderer>().color = Color.red;
		Destroy(fire, 0.5f);

		// Destroy takes effect at the end of the frame, so childCount stays the same while this
		// loop runs.
		for (int i = 0; i < extraItems.transform.childCount; i++)
		{ 
			Destroy(extraItems.transform.GetChild(i).gameObject);
		}

		NextStep();
		CheckList();
	}

	public void CompletePotion()
	{
		recipeNO += 1;
		recipeStep = 0;

		for (int i = 0; i < extraItems.transform.childCount; i++)
		{
			Destroy(extraItems.transform.GetChild(i).gameObject);
		}

		// StartGame does not reset recipeNO, so the game ends after every second recipe. Finishing
		// recipe 1 makes recipeNO 2 and calls EndGame, and the next round starts at recipe 2.
		if (recipeNO % 2 == 0)
		{
			EndGame();
		}
		else
		{
			GenerateQuestions();
		}
	}

	private void OpenRecipe()
	{
		recipeMenu.SetActive(true);

		tutorials.transform.GetChild(stage).GetComponent<GennericTutorial>().ChangeStage(1);
	}

	private void CloseRecipe()
	{
		recipeMenu.SetActive(false);

		tutorials.transform.GetChild(stage).GetComponent<GennericTutorial>().ChangeStage(2);
	}

	/// <summary>
	/// Saves answeredTopics only when both NotificationCam and the Save Object exist. It then
	/// either lets the sequencer continue after a pause or, with no sequencer, restarts at once.
	/// </summary>
	public void EndGame()
	{
		GameObject camera;
		camera = GameObject.Find("NotificationCam");

		if (camera != null)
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

	IEnumerator NextStepAfterPause()
	{
		// WaitForSeconds uses scaled time, so an open help menu (timeScale 0) holds this pause.
		yield return new WaitForSeconds(1.5f);

		script.NextStep();
	}

	private void Back()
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

		GameObject camera;
		camera = GameObject.Find("NotificationCam");

		if (camera != null)
		{
			camera.transform.GetChild(1).gameObject.SetActive(true);
		}

		Time.timeScale = 1;
	}

	/// <summary>
	/// With timeScale 0, Time.deltaTime is 0, so the answer timer in Update stops while help is
	/// open.
	/// </summary>
	private void OpenHelp()
	{
		helpMenu.SetActive(true);
		helpMenu.transform.GetChild(2).GetChild(1).gameObject.SetActive(true);

		GameObject camera;
		camera = GameObject.Find("NotificationCam");

		if (camera != null)
		{
			camera.transform.GetChild(1).gameObject.SetActive(false);
		}

		Time.timeScale = 0;
	}

	/// <summary>
	/// "Next" moves forward and any other value moves back; pages are children of help-menu child
	/// 2, starting at index 1.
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

	private void OpenWorksheet()
	{
		worksheetMenu.SetActive(true);

		worksheetMenu.transform.GetChild(0).GetChild(2).gameObject.SetActive(false);
	}

	private void WorksheetBack()
	{
		worksheetMenu.transform.GetChild(0).GetChild(0).gameObject.SetActive(true);
		worksheetMenu.transform.GetChild(0).GetChild(2).gameObject.SetActive(true);

		for (int i = 0; i < 3; i++)
		{
			worksheetMenu.transform.GetChild(0).GetChild(1).transform.GetChild(i).gameObject.SetActive(false);
		}
	}

	[System.Serializable]
	public class PotionGameQuestion
	{
		public List<string> questionText = new List<string>();
		public List<string[]> questionType = new List<string[]>();
		public List<string> errorMessage = new List<string>();
	}

	/// <summary>
	/// Keeps one entry per topic_key. A matching entry gets num_asked and, when correct,
	/// num_correct raised; otherwise a new entry under the fixed game key is added.
	/// </summary>
	public void SortAnsweredTopics(string id, bool correct, float timeTakenToAnswer)
	{
		if (answeredTopics.Count > 0)
		{
			int i = 0;

			//sort the array for duplicated topics
			for (i = 0; i < answeredTopics.Count; i++)
			{
				if (answeredTopics[i].topic_key == id)
				{
					answeredTopics[i].num_asked++;
					if (correct)
					{
						answeredTopics[i].num_correct++;
					}
					// The average is the passed time divided by the ask count: a timer of 30
					// seconds on the third ask gives 10.
					answeredTopics[i].average_ans_time = timeTakenToAnswer / answeredTopics[i].num_asked;
					break;
				}
			}

			//add info for new topic
			if (i == answeredTopics.Count)
			{
				// Reached only when no entry matched, leaving i equal to Count.
				if (answeredTopics[i - 1].topic_key != id)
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
