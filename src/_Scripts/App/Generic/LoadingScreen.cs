using UnityEngine;
using UnityEngine.SceneManagement;

public class LoadingScreen : MonoBehaviour
{
    //The scene to load next
    public static string stage;

    void Start()
    {
        SceneManager.LoadScene(stage);
    }
}
