using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Runs the games: each game's scene and its steps, messages for the main camera sent one by one.
/// Kept across scenes on the NotificationCam.
/// </summary>
public class GameScript : MonoBehaviour
{
    [System.Serializable]
    public class Game
    {
        public string scene;
        public string[] steps;
    }

    public Game[] games;
    public int game;
    public bool journalEntrys;

    private int step;
    //The main camera of the game being played: a new one is a new game
    private GameObject playing;

    void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }

    //The level jumper's keypad keys [1] to [4] start that stage: the steps go on from it
    void Update()
    {
        for (int i = 1; i <= 4; i++)
        {
            if (Input.GetKeyDown("[" + i + "]"))
            {
                step = i;
            }
        }
    }

    public void Play()
    {
        SceneManager.LoadScene(games[game].scene);
    }

    //Sends the next step of the open game on the next frame; after the last, goes back to the menu
    public void NextStep()
    {
        if (Camera.main.gameObject != playing)
        {
            playing = Camera.main.gameObject;
            step = 0;
            for (int i = 0; i < games.Length; i++)
            {
                if (games[i].scene == SceneManager.GetActiveScene().name)
                {
                    game = i;
                }
            }
        }
        StartCoroutine(SendStep());
    }

    private IEnumerator SendStep()
    {
        yield return null;
        if (step < games[game].steps.Length)
        {
            step++;
            Camera.main.SendMessage(games[game].steps[step - 1]);
        }
        else
        {
            journalEntrys = true;
            LoadingScreen.stage = "App/Menu";
            SceneManager.LoadScene("App/Loading");
        }
    }

    public void OpenSettings()
    {
        FindObjectOfType<SettingsManager>().Open();
    }

    public void OpenTheJournal()
    {
        GameObject.Find("Journal").transform.GetChild(0).gameObject.SetActive(true);
    }
}
