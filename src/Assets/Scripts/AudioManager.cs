using UnityEngine;

//Keeps the volume settings: the three volumes saved in the PlayerPrefs, the mute until the settings start again
public static class AudioManager
{
    public static float master = 1;
    public static float effects = 1;
    public static float background = 1;
    public static bool muted;

    public static void SetupVolume()
    {
        master = PlayerPrefs.GetFloat("MasterVolume", 1);
        effects = PlayerPrefs.GetFloat("EffectsVolume", 1);
        background = PlayerPrefs.GetFloat("BackgroundVolume", 1);
        muted = false;
        ApplyVolume();
    }

    //0 is the master volume, 1 the effects and 2 the background
    public static void ChangeVolume(int i, float volume)
    {
        if (i == 0)
        {
            master = volume;
        }
        else if (i == 1)
        {
            effects = volume;
        }
        else
        {
            background = volume;
        }
        ApplyVolume();
    }

    public static void Mute()
    {
        muted = !muted;
        ApplyVolume();
    }

    public static void CloseVolume()
    {
        PlayerPrefs.SetFloat("MasterVolume", master);
        PlayerPrefs.SetFloat("EffectsVolume", effects);
        PlayerPrefs.SetFloat("BackgroundVolume", background);
        PlayerPrefs.Save();
    }

    private static void ApplyVolume()
    {
        AudioListener.volume = muted ? 0 : master;
    }
}
