/*
 * Animates the main menu backdrop and entrance. Start launches an endless sweep coroutine for each
 * searchlight and staggered, looping trip coroutines for the blimps. Show, started from the login
 * screen, slides and fades the menu in after a delay. The private handlers forward button actions
 * to the GameScript on the "NotificationCam" object, to FramingSave or to the world view object,
 * or quit the application.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.SceneManagement;

public class MainMenuManager : MonoBehaviour
{
    public Transform menu;
    public FramingSave saving;
    public GenericMenus journals;
    public GameObject worldView;

    [Header("Blimp Settings")]
    public Transform[] blimps;
    //Sets the minimum height and length of the blimp
    public Vector2 min;
    //Sets the maximum height and length of the blimp
    public Vector2 max;
    //sets the time range of the blimp's speed
    public Vector2 speed;
    /// <summary>
    /// Time since level load at the latest blimp departure, shared by all blimps so that departures
    /// stay at least 5 s apart.
    /// </summary>
    private float lastSpawn;

    [Header("Searchlights")]
    public Transform[] searchLights;
    /// <summary>
    /// Height of a blimp's bob in units; the spawn height range is lowered by it.
    /// </summary>
    public float bounceHeight = 1;
    /// <summary>
    /// Seconds a searchlight takes to sweep from one end of its arc to the other.
    /// </summary>
    public float searchSpeed = 3;

    

    //Changes the direction the blimp is moving in.
    private bool isLeft = true;

    private void LogOut()
    {
        saving.LogOut();
    }

    private void Start()
    {
        StartCoroutine(Setup());
        saving = GameObject.Find("Save Object").GetComponent<FramingSave>();
    }

    private void Play()
    {
        GameObject.Find("NotificationCam").GetComponent<GameScript>().Play();
    }

    private void OpenWorldView()
    {
        worldView.gameObject.SetActive(true);
    }

    private void OpenSettings()
    {
        GameObject.Find("NotificationCam").GetComponent<GameScript>().OpenSettings();
    }

    private void Journal()
    {
        GameObject.Find("NotificationCam").GetComponent<GameScript>().OpenTheJournal();
    }

    private void Quit()
    {
        Debug.Log("Quit application");
        Application.Quit();
    }

    /// <summary>
    /// Starts every searchlight at once, then each blimp followed by a random 5 to 7 s wait, since
    /// the integer Random.Range excludes 8.
    /// </summary>
    private IEnumerator Setup()
    {
        for(int i = 0; i < searchLights.Length; i++)
        {
            StartCoroutine(SearchLight(i));
        }

        for(int i = 0; i < blimps.Length; i++)
        {
            StartCoroutine(Blimp(i));
            yield return new WaitForSeconds(Random.Range(5, 8));
        }
    }

    /// <summary>
    /// On each trip the blimp picks a direction, a height and a duration from the speed range, then
    /// moves across while bobbing. It then waits 5 to 14 s, and longer if needed until 5 s have
    /// passed since any blimp last departed.
    /// </summary>
    private IEnumerator Blimp(int i)
    {
        while(true)
        {
            lastSpawn = Time.timeSinceLevelLoad;
            Transform blimp = blimps[i];
            SpriteRenderer render = blimp.GetComponent<SpriteRenderer>();
            
            // isLeft is one field for all blimps, so each departure by any blimp reverses the
            // direction of the next one.
            isLeft = !isLeft;
            render.flipX = isLeft;
            
            // Keeping the base at or below max.y - bounceHeight keeps the top of the bob near
            // max.y.
            float height = Random.Range(min.y, max.y - bounceHeight);
            float time = Random.Range(speed.x, speed.y);
            
            float start;
            float end;
            if(isLeft)
            {
                start = min.x;
                end = max.x;
            }
            else
            {
                start = max.x;
                end = min.x;
            }

            float remaining = time;

            // The bob phase starts at a random point and moves between about 0 and 1 at one unit
            // per second.
            float bounceTime = Random.Range(0f, 1f);
            bool up = true;

            while(remaining > 0)
            {
                if(up)
                {
                    bounceTime += Time.deltaTime;
                    if(bounceTime > 1)
                    {
                        up = false;
                    }
                }
                else
                {
                    bounceTime -= Time.deltaTime;
                    if(bounceTime < 0)
                    {
                        up = true;
                    }
                }

                remaining -= Time.deltaTime;
                // remaining / time falls from 1 to 0, so x runs from end to start: with isLeft
                // set, the blimp moves from max.x to min.x.
                blimp.localPosition = new Vector3(Mathf.Lerp(start, end, remaining / time), height + (bounceTime * bounceHeight), 0);
                yield return new WaitForEndOfFrame();
            }
            yield return new WaitForSeconds(Random.Range(5, 15));
            // Another blimp may have left during the wait, so this holds back until the shared
            // lastSpawn is at least 5 s old.
            while(Time.timeSinceLevelLoad - lastSpawn < 5)
            {
                yield return new WaitForEndOfFrame();
            }
        }
    }

    private IEnumerator SearchLight(int i)
    {
        Transform searchLight = searchLights[i];
        // place bounces between 0 and searchSpeed and maps to an angle from -45 to 45 degrees; it
        // starts at a random point and direction.
        float place = Random.Range(0, searchSpeed);
        bool direction = Random.Range(0, 2) > 0;

        while(true)
        {
            if(direction)
            {
                place += Time.deltaTime;
                if(place > searchSpeed)
                {
                    direction = false;
                }
            }
            else
            {
                place -= Time.deltaTime;
                if(place < 0)
                {
                    direction = true;
                }
            }
            searchLight.rotation = Quaternion.Euler(0, 0, Mathf.Lerp(-45, 45, place / searchSpeed));

            yield return new WaitForEndOfFrame();
        }
    }

    /// <summary>
    /// Waits delay seconds, copies the journal flag into journals.canPress and activates the menu,
    /// then plays a 0.5 s entrance. Children 2 to 4 slide in from the right 0.125 s apart, the play
    /// button rises 2.5 units into place, and the title and its child sprite fade from transparent
    /// to their set colours.
    /// </summary>
    public IEnumerator Show(float delay)
    {
        yield return new WaitForSeconds(delay);

        journals.canPress = GameObject.Find("NotificationCam").GetComponent<GameScript>().journalEntrys;

        menu.gameObject.SetActive(true);
        float timer = 0;

        Transform playButton = menu.GetChild(1);
        SpriteRenderer fadeIn = menu.GetChild(0).GetChild(0).GetComponent<SpriteRenderer>();
        TextMeshPro title = menu.GetChild(0).GetComponent<TextMeshPro>();

        StartCoroutine(SlideIn(menu.GetChild(2), 0));
        StartCoroutine(SlideIn(menu.GetChild(3), 0.125f));
        StartCoroutine(SlideIn(menu.GetChild(4), 0.25f));

        // The final values are read from the scene as placed; the start colours are the same
        // colours with alpha zero.
        Vector3 playButtonEnd = playButton.transform.localPosition;
        Color fadeStart = fadeIn.color - new Color(0, 0, 0, fadeIn.color.a);
        Color fadeEnd = fadeIn.color;
        Color textStart = title.color - new Color(0, 0, 0, title.color.a);
        Color textEnd = title.color;

        while(timer < 0.5f)
        {
            playButton.localPosition = Vector3.Lerp(playButtonEnd - new Vector3(0, 2.5f, 0), playButtonEnd, timer / 0.5f);
            fadeIn.color = Color.Lerp(fadeStart, fadeEnd, timer / 0.5f);
            title.color = Color.Lerp(textStart, textEnd, timer / 0.5f);

            timer += Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }
        
        playButton.localPosition = playButtonEnd;
        fadeIn.color = fadeEnd;
        title.color = textEnd;
    }

    /// <summary>
    /// Takes the button's current position as its end and moves it 4 units right at once, before
    /// the delay, so it stays out of place until its slide begins.
    /// </summary>
    private IEnumerator SlideIn(Transform button, float delay)
    {
        Vector3 buttonStart = button.localPosition + new Vector3(4, 0, 0);
        Vector3 buttonEnd = button.localPosition;
        button.localPosition = buttonStart;

        yield return new WaitForSeconds(delay);

        float timer = 0;
        while(timer < 0.25f)
        {
            button.localPosition = Vector3.Lerp(buttonStart, buttonEnd, timer / 0.25f);
            timer += Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }

        button.localPosition = buttonEnd;
    }
}
