/*
 * Sets up audio volume, waits two seconds, then loads the loading scene with the menu as its
 * target stage.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;

public class IntroManager : MonoBehaviour
{

    void Start()
    {
        //Audio
        AudioManager.SetupVolume();
        StartCoroutine(WaitToStart());
    }

    private IEnumerator WaitToStart()
    {
        yield return new WaitForSeconds(2.0f);
        LoadingScreen.stage = "App/Menu";
        SceneManager.LoadScene("App/Loading");
    }
}
