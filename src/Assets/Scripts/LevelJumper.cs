/*
 * Debug shortcuts: number keys 1 to 6 load the scenes named in levels, and keypad keys 1 to 4 send
 * SetStageNum and StartGame to the main camera's components.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LevelJumper : MonoBehaviour
{
	public string[] levels;

	void Update()
	{
		if (Input.GetKeyDown(KeyCode.Alpha1))
		{
			SceneManager.LoadScene(levels[0]);
		}
		if (Input.GetKeyDown(KeyCode.Alpha2))
		{
			SceneManager.LoadScene(levels[1]);
		}
		if (Input.GetKeyDown(KeyCode.Alpha3))
		{
			SceneManager.LoadScene(levels[2]);
		}
		if (Input.GetKeyDown(KeyCode.Alpha4))
		{
			SceneManager.LoadScene(levels[3]);
		}
		if (Input.GetKeyDown(KeyCode.Alpha5))
		{
			SceneManager.LoadScene(levels[4]);
		}
		if (Input.GetKeyDown(KeyCode.Alpha6))
		{
			SceneManager.LoadScene(levels[5]);
		}

		// On G5Stage1Settings, SetStageNum(n) followed by StartGame ends at stage n - 1, so keypad
		// 3 shows tutorial child 2.
		if (Input.GetKeyDown("[1]"))
		{
			Camera.main.SendMessage("SetStageNum", 1);
			Camera.main.SendMessage("StartGame");
		}
		if (Input.GetKeyDown("[2]"))
		{
			Camera.main.SendMessage("SetStageNum", 2);
			Camera.main.SendMessage("StartGame");
		}
		if (Input.GetKeyDown("[3]"))
		{
			Camera.main.SendMessage("SetStageNum", 3);
			Camera.main.SendMessage("StartGame");
		}
		if (Input.GetKeyDown("[4]"))
		{
			Camera.main.SendMessage("SetStageNum", 4);
			Camera.main.SendMessage("StartGame");
		}
	}
}
