/*
 * Audio settings panel: Start loads the current volumes into the three sliders, and Master,
 * Effects and Background pass slider values to AudioManager channels 0, 1 and 2. Open and Close
 * play a 0.25 s scale and fade animation. The panel content is the first child, kept inactive
 * except while shown.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

//Used for managing audio settings, has no side effects on the game itself.
public class SettingsManager : MonoBehaviour
{
    public Transform[] boxes;
    public SpriteRenderer cover;
    public SpriteRenderer background;
    public Slider[] sliders;

    public GameObject muteButtonHover;

    private bool once = true;

    private void Start()
    {
        AudioManager.SetupVolume();
        // The panel is enabled and centered around the slider setup, then hidden again.
        transform.GetChild(0).gameObject.SetActive(true);
        transform.GetChild(0).localPosition = Vector3.zero;
        sliders[0].SetSlide(AudioManager.master);
        sliders[1].SetSlide(AudioManager.effects);
        sliders[2].SetSlide(AudioManager.background);
        transform.GetChild(0).gameObject.SetActive(false);
    }

    private void Mute()
    {
        // The hover object is toggled on each call, so it alternates along with the mute.
        AudioManager.Mute();
        if(muteButtonHover.activeInHierarchy)
        {
            muteButtonHover.SetActive(false);
        }
        else
        {
            muteButtonHover.SetActive(true);
        }
    }

    //Used to control changing the master volume of the game.
    private void Master(float volume)
    {
        AudioManager.ChangeVolume(0, volume);
    }

    //Used to control changing the effects volume of the game.
    private void Effects(float volume)
    {
        AudioManager.ChangeVolume(1, volume);
    }

    //Used to control changing the background volume of the game.
    private void Background(float volume)
    {
        AudioManager.ChangeVolume(2, volume);
    }

    private void Close()
    {
        StartCoroutine(Animate(false));
        // Volumes are closed out straight away while the closing animation is still playing.
        AudioManager.CloseVolume();
    }

    public void Open()
    {
        StartCoroutine(Animate(true));
    }

    /// <summary>
    /// Opening enables the panel before animating, and closing disables it only after the boxes
    /// reach zero. Boxes scale between 0 and 1, the cover between clear and white, and the
    /// background between clear and half alpha.
    /// </summary>
    private IEnumerator Animate(bool open)
    {
        Vector3 start = Vector3.zero;
        Vector3 end = Vector3.one;
        Color coverStart = new Color(1, 1, 1, 0);
        Color coverEnd = Color.white;
        Color backStart = new Color(1, 1, 1, 0);
        Color backEnd = new Color(1, 1, 1, 0.5f);

        if(open)
        {
            transform.GetChild(0).gameObject.SetActive(true);
        }

        if(!open)
        {
            start = Vector3.one;
            end = Vector3.zero;
            coverEnd = coverStart;
            coverStart = Color.white;

            backEnd = backStart;
            backStart = new Color(1, 1, 1, 0.5f);
        }

        float timer = 0;

        while(timer < 0.25f)
        {
            cover.color = Color.Lerp(coverStart, coverEnd, timer / 0.25f);
            background.color = Color.Lerp(backStart, backEnd, timer / 0.25f);

            foreach(Transform box in boxes)
            {
                box.localScale = Vector3.Lerp(start, end, timer / 0.25f);
            }

            timer += Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }

        // Set exactly because the loop stops short of the last step.
        cover.color = coverEnd;
        background.color = backEnd;

        foreach(Transform box in boxes)
        {
            box.localScale = end;
        }

        if(!open)
        {
            transform.GetChild(0).gameObject.SetActive(false);
        }
    }
}
