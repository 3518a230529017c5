/*
 * Builds three kinds of worksheet from imported text rows. Start runs the base import, then keeps
 * the rows whose first column contains "Worksheet", storing their mode, question and '|'-separated
 * answers. StartSheet shows the panel for the requested mode and fills four question slots with
 * random, non-repeating rows of that mode. It also writes the expected answers into the shared
 * `answers` list and puts encoded strings on the GenericMenus buttons. TF and MultiChoice decode
 * those strings, mark the chosen button and colour the question green or red against `answers`.
 */
using UnityEngine;
using TMPro;
using System.Collections.Generic;

[System.Serializable]
public class WorkSheet{
	public string worksheetmode;
	public string questionText;
	public string[] answers;
}
public class GenericWorkSheet : GenericGetText {
	private GameObject modeSelected = null;
	public Sprite tDefault;
	public Sprite fDefault;
	public Sprite tSelected;
	public Sprite fSelected;
    public Sprite multichoiceSelected;
    public Sprite multichoiceDefault;
    public Sprite multichoiceHover;
	public List<WorkSheet> ws = new List<WorkSheet>();
	public string[] questions = new string[4];
	Vector3[] positions = new Vector3[6];
	public List<string> answers = new List<string>();
	public override void Start () {
		base.Start ();
		for(int i = 0; i < text.Length; i ++) {
			if (text [i] [0].Contains ("Worksheet")) {
				WorkSheet w = new WorkSheet ();
				w.worksheetmode = text [i] [0];
				w.questionText = text [i] [1];
				w.answers = text [i] [2].Split ('|');
				ws.Add (w);
			}
		}
	}
	/// <summary>
	/// mode[0] picks the panel under child 0/1, with a non-numeric value falling back to index 0;
	/// siblings 0 and 2 are hidden.
	/// </summary>
	void StartSheet(string[] mode) {
		int modeIndex = 0;
		int.TryParse (mode [0], out modeIndex);
		modeSelected = transform.GetChild(0).GetChild(1).GetChild(modeIndex).gameObject;
		transform.GetChild (0).GetChild (0).gameObject.SetActive (false);
		transform.GetChild (0).GetChild (2).gameObject.SetActive (false);
		modeSelected.SetActive (true);
		// Each pick removes its row, so a mode needs at least as many rows as there are question
		// slots.
		if(mode[0] == "0") {
			answers.Clear ();
			List<WorkSheet> rows = new List<WorkSheet>();
			for (int i = 0; i < ws.Count; i ++) {
				if (ws [i].worksheetmode == "Worksheet1") {
					rows.Add (ws [i]);
				}
			}
			for(int j = 0; j < questions.Length; j++) { 
				int rand = Random.Range (0, rows.Count);
				questions [j] = rows [rand].questionText;
				modeSelected.transform.GetChild (1).GetChild (j).GetComponent<TextMeshPro> ().text = questions [j];
				answers.Add(rows [rand].answers [0]);
				rows.RemoveAt (rand);
			}
			List<int> poss = new List<int> ();
			for(int j = 0; j < 6; j++) {
				positions [j] = modeSelected.transform.GetChild (2).GetChild (j).transform.position;
				poss.Add (j);
			}
			// Two random numbers from 1 to 8 (the upper bound is exclusive) join the four real
			// answers to make six.
			answers.Add (Random.Range (1,9).ToString ());
			answers.Add (Random.Range (1,9).ToString ());
			// Shuffles the six answer slots: slot k takes a stored position drawn without
			// replacement and shows answers[k].
			for(int k = 0; k < 6; k++) {
				int posRand = Random.Range (0, poss.Count);
				int positionIndex = poss [posRand];
				modeSelected.transform.GetChild (2).GetChild (k).transform.position = positions [positionIndex];
				modeSelected.transform.GetChild (2).GetChild (k).GetComponent<TextMeshPro> ().text = answers [k];
				poss.RemoveAt (posRand);
			}
		}
		if (mode [0] == "1") {
			answers.Clear ();
			List<WorkSheet> rows = new List<WorkSheet>();
			for (int i = 0; i < ws.Count; i ++) {
				if (ws [i].worksheetmode == "Worksheet2") {
					rows.Add (ws [i]);
				}
			}
			for(int j = 0; j < questions.Length; j++) { 
				int rand = Random.Range (0, rows.Count);
				questions [j] = rows [rand].questionText;
				modeSelected.transform.GetChild (1).GetChild (j).GetComponent<TextMeshPro> ().text = questions [j];
				// The expected answer gets the question index appended; the T/F buttons carry
				// "T"+j and "F"+j, which TF decodes.
				answers.Add(rows [rand].answers [0] + j.ToString());
				modeSelected.transform.GetChild (1).GetChild (j).GetChild (0).GetComponent<GenericMenus> ().values [0] = "T" + j.ToString();
				modeSelected.transform.GetChild (1).GetChild (j).GetChild (1).GetComponent<GenericMenus> ().values [0] = "F" + j.ToString();
				rows.RemoveAt (rand);
			}
		}
		if (mode [0] == "2") {
			answers.Clear ();
			List<WorkSheet> rows = new List<WorkSheet>();
			// Each question adds four indices and removes four, so the list is empty again before
			// the next question.
			List<int> poss = new List<int> ();
			for (int i = 0; i < ws.Count; i ++) {
				if (ws [i].worksheetmode == "Worksheet3") {
					rows.Add (ws [i]);
				}
			}
			for(int j = 0; j < questions.Length; j++) { 
				int rand = Random.Range (0, rows.Count);
				questions [j] = rows [rand].questionText;
				modeSelected.transform.GetChild (1).GetChild (j).GetComponent<TextMeshPro> ().text = questions [j];
				answers.Add (rows [rand].answers [0]);
				for(int k = 0; k < 4; k++) {
					positions [k] = modeSelected.transform.GetChild (1).GetChild (j).GetChild (k).transform.position;
					poss.Add (k);
				}
				for(int k = 0; k < 4; k++) {
					int posRand = Random.Range (0, poss.Count);
					int positionIndex = poss [posRand];
					modeSelected.transform.GetChild (1).GetChild (j).GetChild (k).transform.position = positions [positionIndex];
					modeSelected.transform.GetChild (1).GetChild (j).GetChild (k).GetChild (0).GetComponent<TextMeshPro> ().text = rows [rand].answers [k];
					// Encoded as "answer|question|choice", which MultiChoice splits back apart.
					string value = rows [rand].answers [k] + "|" + j.ToString () + "|" + k.ToString ();
					modeSelected.transform.GetChild (1).GetChild (j).GetChild (k).GetComponent<GenericMenus> ().values [0] = value;
					poss.RemoveAt (posRand);
				}
				rows.RemoveAt (rand);
			}
		}
	}

	/// <summary>
	/// Reads the letter from the first character and the question index from the second, so only
	/// single-digit indices decode. For example, "F2" selects F on question 2 and colours it green
	/// if answers[2] contains "F".
	/// </summary>
	void TF(string[] truefalse) {
		char[] cArr = truefalse [0].ToCharArray ();
		int i = (int)char.GetNumericValue (cArr [1]);
		Debug.Log (cArr [0].ToString ());
		Debug.Log (answers [i]);
		if(cArr[0].ToString () == "T") {
			modeSelected.transform.GetChild (1).GetChild (i).GetChild (0).GetComponent<SpriteRenderer> ().sprite = tSelected;
			modeSelected.transform.GetChild (1).GetChild (i).GetChild (1).GetComponent<SpriteRenderer> ().sprite = fDefault;
		} else {
			modeSelected.transform.GetChild (1).GetChild (i).GetChild (0).GetComponent<SpriteRenderer> ().sprite = tDefault;
			modeSelected.transform.GetChild (1).GetChild (i).GetChild (1).GetComponent<SpriteRenderer> ().sprite = fSelected;
		}
		if (answers[i].Contains(cArr[0].ToString ())) {
			Debug.Log ("correct");
			modeSelected.transform.GetChild (1).GetChild (i).GetComponent<TextMeshPro> ().color = Color.green;
		} else {
			Debug.Log ("incorrect");
			modeSelected.transform.GetChild (1).GetChild (i).GetComponent<TextMeshPro> ().color = Color.red;
		}
	}
    void MultiChoice(string[] mc)
    {
        // The chosen text must equal the stored answer exactly; afterwards all four buttons return
        // to the default sprites and only the chosen one keeps the selected sprite, also set as
        // its hover sprite.
        string[] multichoice = mc[0].Split('|');
        int i = 0;
        int.TryParse(multichoice[1], out i);
        int choice = 0;
        int.TryParse(multichoice[2], out choice);
        if (answers[i] == multichoice[0])
        {
            modeSelected.transform.GetChild(1).GetChild(i).GetComponent<TextMeshPro>().color = Color.green;
        }
        else
        {
            modeSelected.transform.GetChild(1).GetChild(i).GetComponent<TextMeshPro>().color = Color.red;
        }
        for (int j = 0; j < 4; j++)
        {
            modeSelected.transform.GetChild(1).GetChild(i).GetChild(j).GetComponent<SpriteRenderer>().sprite = multichoiceDefault;
            modeSelected.transform.GetChild(1).GetChild(i).GetChild(j).GetComponent<GenericMenus>().basicSprite = multichoiceDefault;
            modeSelected.transform.GetChild(1).GetChild(i).GetChild(j).GetComponent<GenericMenus>().hover = multichoiceHover;
        }
        modeSelected.transform.GetChild(1).GetChild(i).GetChild(choice).GetComponent<SpriteRenderer>().sprite = multichoiceSelected;
        modeSelected.transform.GetChild(1).GetChild(i).GetChild(choice).GetComponent<GenericMenus>().basicSprite = multichoiceSelected;
        modeSelected.transform.GetChild(1).GetChild(i).GetChild(choice).GetComponent<GenericMenus>().hover = multichoiceSelected;


    }
	void Continue() {
		// Does nothing when no NotificationCam object is found.
		GameObject notificationCam = GameObject.Find ("NotificationCam");
		if (notificationCam != null) {
			notificationCam.GetComponent<GameScript> ().NextStep ();
		} 
	}
}
