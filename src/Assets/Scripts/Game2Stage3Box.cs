/*
 * Scores a dropped letter piece by copying its label into this box and comparing it with
 * character. A match disables the collider so the box cannot score again, and the 24th match calls
 * ClearBoard. Either way the piece returns to startPos and cha is cleared.
 */
using UnityEngine;
using TMPro;

public class Game2Stage3Box : MonoBehaviour
{

	public string character;
	public GameObject cha;

	private Game2Settings settings;

	void Start()
	{
		settings = Camera.main.GetComponent<Game2Settings>();
	}

	public void CheckLetter()
	{
		if (cha != null && GetComponent<BoxCollider>().enabled)
		{
			settings.tutorials.transform.GetChild(settings.stage).GetComponent<GennericTutorial>().ChangeStage(1);

			transform.GetChild(0).GetComponent<TextMeshPro>().text = cha.transform.GetChild(0).GetComponent<TextMeshPro>().text;

			if (transform.GetChild(0).GetComponent<TextMeshPro>().text == character)
			{
				GetComponent<BoxCollider>().enabled = false;
				transform.GetChild(0).GetComponent<TextMeshPro>().color = Color.green;

				settings.stage3Counter++;
				settings.numCorrect++;
				settings.SortAnsweredTopics(settings.topicKey, true, settings.timer);

				if (settings.stage3Counter == 24)
				{
					//finished
					settings.ClearBoard();
				}
			}
			else
			{
				settings.numIncorrect++;
				settings.SortAnsweredTopics(settings.topicKey, false, settings.timer);
			}

			cha.transform.position = cha.GetComponent<Game2Stage3Drag>().startPos;

			cha = null;
		}
	}
}
