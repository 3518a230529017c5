/*
 * Checks that a fresh start shows the intro, replaces it with the login screen at about two
 * seconds, and applies the master volume saved beforehand.
 */
using UnityEngine;
using Xunit;

public class StartTests : Play
{
    [Fact]
    public void IntroLoadsTheMenuAfterTwoSecondsWithTheSavedVolumes()
    {
        PlayerPrefs.SetFloat("MasterVolume", 0.25f);
        PlayerPrefs.Save();
        Start();
        Assert.Contains("FractioQuest", Run("show Intro"));
        // Waiting 1.9 then 0.2 seconds brackets the two-second switch from both sides.
        Run("wait 1.9");
        Assert.NotNull(Find("Intro"));
        Run("wait 0.2");
        Assert.Null(Find("Intro"));
        Assert.Contains("Login Button", Run("show Login"));
        Assert.Equal(0.25f, AudioManager.master);
        Assert.Equal(0.25f, AudioListener.volume);
    }
}
