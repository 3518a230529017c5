/*
 * Exercises the menu scene and the shared input widgets: login with its messages and cancel,
 * logout, the main menu, volume settings, languages, world-view level boxes, the journal's text
 * entry, touch and tap handling, GenericMenus buttons, the scroll-bar slider, and SheetReader.
 * Most tests log in or start App/Menu and then drive input through Run commands or the fake Input
 * and Engine.Frame. The last few tests build their own GameObjects in the loaded scene. Save and
 * Issue look their objects up on each access, so they still work after a reload.
 */
using System.Collections.Generic;
using System.Net.Sockets;
using TMPro;
using UnityEngine;
using Xunit;

public class MenuTests : Play
{
    /// <summary>
    /// Fetched on each use so it always reads the Save Object that exists now.
    /// </summary>
    static FramingSave Save => Find("Save Object").GetComponent<FramingSave>();
    /// <summary>
    /// The text of the login message box.
    /// </summary>
    static string Issue => Find("Login/Issue Box/Text").GetComponent<TextMeshPro>().text;

    [Fact]
    public void TheRightPairOpensTheMainMenuThatOpensByItselfOnceLoggedIn()
    {
        Start();
        // The 2.1 s wait lets the login box become usable. Tab moves from the username field to
        // the password field.
        Run("wait 2.1", "click Login/Box/Username", "type pupil", "key Tab", "type fractions");
        // Nine asterisks, one for each letter of "fractions", once the '|' caret is removed.
        Assert.Equal("*********", Find("Login/Box/Password").GetComponent<TextMeshPro>().text.Replace("|", ""));
        Run("key Return", "wait 1");
        Assert.True(Save.loggedIn);
        Assert.Equal("P001", Save.participantID);
        Assert.False(Find("Login").activeSelf);
        Assert.True(Find("Menu/Main Menu").activeSelf);
        // Reloading the menu while logged in skips the login box.
        Run("scene App/Menu", "wait 0.5");
        Assert.False(Find("Login").activeSelf);
        Assert.True(Find("Menu/Main Menu").activeSelf);
    }

    [Fact]
    public void BlankFieldsAndAWrongPasswordShowTheirMessages()
    {
        Start();
        Run("wait 2.1", "click Login/Login Button");
        Assert.Equal("Username cannOt be blank", Issue);
        // Each message box is closed, with a 0.5 s wait, before the next field is tried.
        Run("click Login/Issue Box/Close", "wait 0.5", "click Login/Box/Username", "type pupil", "click Login/Login Button");
        Assert.Equal("PasswOrd cannOt be blank", Issue);
        // Return submits the form just as the login button does.
        Run("click Login/Issue Box/Close", "wait 0.5", "click Login/Box/Password", "type halves", "key Return", "wait 0.5");
        Assert.Equal("WrOng username Or passwOrd", Issue);
        Assert.False(Save.loggedIn);
        Assert.True(Find("Login").activeSelf);
    }

    [Fact]
    public void CancelWhileTheSpinnerTurnsStopsTheLogin()
    {
        TcpListener silent = Silent();
        try
        {
            Start();
            Save.server = Url(silent);
            // The silent server keeps the login pending; 2.5 s later the blocker still catches
            // clicks.
            Run("wait 2.1", "click Login/Box/Username", "type pupil", "key Tab", "type fractions", "key Return", "wait 2.5");
            Assert.True(Find("Login/Blocker").GetComponent<BoxCollider>().enabled);
            Run("click Login/Cancel", "wait 0.5");
            Assert.False(Find("Login/Blocker").GetComponent<BoxCollider>().enabled);
            // Cancelling also hides the spinner by scaling it to zero.
            Assert.Equal(Vector3.zero, Find("Login/Spinner").transform.localScale);
            Assert.False(Save.loggedIn);
            Assert.True(Find("Login").activeSelf);
        }
        finally { silent.Stop(); }
    }

    [Fact]
    public void LogOutShowsTheLoginBoxAndTheNextLoginWorks()
    {
        LogIn();
        Run("click Menu/Main Menu/LogOut", "wait 0.5");
        Assert.False(Save.loggedIn);
        Assert.True(Find("Login").activeSelf);
        Assert.False(Find("Menu/Main Menu").activeSelf);
        Run("click Login/Box/Username", "type pupil", "key Tab", "type fractions", "key Return", "wait 1");
        Assert.True(Save.loggedIn);
        Assert.True(Find("Menu/Main Menu").activeSelf);
    }

    [Fact]
    public void TheMainMenuSlidesInItsBlimpAndSearchlightMoveAndPlayAndQuitWork()
    {
        LogIn();
        // Right after login the settings button has reached x 0.
        Assert.Equal(0, Find("Menu/Main Menu/OpenSettings").transform.localPosition.x);
        Vector3 blimp = Find("Menu/Blimp").transform.position;
        Quaternion light = Find("Menu/Searchlight").transform.rotation;
        Run("wait 0.5");
        Assert.NotEqual(blimp, Find("Menu/Blimp").transform.position);
        // Both the blimp and the searchlight move on their own within 0.5 s.
        Assert.NotEqual(light.eulerAngles, Find("Menu/Searchlight").transform.rotation.eulerAngles);
        Run("click Menu/Main Menu/Quit");
        // Quit only sets Engine.quit here, so the scene stays and Play still works.
        Assert.True(Engine.quit);
        Run("click Menu/Main Menu/Play");
        Assert.Equal("Game1", Engine.activeScene);
    }

    [Fact]
    public void TheSlidersSetTheVolumesMuteTogglesItsMarkAndCloseKeepsTheVolumesForTheNextMenu()
    {
        LogIn();
        Run("click Menu/Main Menu/OpenSettings", "wait 0.5",
            "drag Settings/Panel/Box/Master/Handle -1.5 3", "drag Settings/Panel/Box/Effects/Handle 0 0.5",
            "drag Settings/Panel/Box/Background/Handle 1.5 -2", "click Settings/Panel/Box/Mute");
        // Each drag sets its slider to the value listed in the same order.
        Assert.Equal(new[] { 0.25f, 0.5f, 0.75f }, new[] { AudioManager.master, AudioManager.effects, AudioManager.background });
        Assert.True(AudioManager.muted);
        // Muting silences the listener whatever the master volume is.
        Assert.Equal(0, AudioListener.volume);
        Assert.True(Find("Settings/Panel/Box/Mute/Muted").activeSelf);
        Run("click Settings/Panel/Box/Close", "wait 0.5");
        Assert.False(Find("Settings/Panel").activeSelf);
        AudioManager.ChangeVolume(0, 1);
        Run("scene App/Menu", "wait 0.5");
        Assert.Equal(0.25f, AudioManager.master);
        Assert.False(AudioManager.muted);
        // After the reload the listener plays at the master volume again, with mute cleared.
        Assert.Equal(0.25f, AudioListener.volume);
        Run("click Menu/Main Menu/OpenSettings", "wait 0.5", "click Settings/Panel/Box/Mute");
        Assert.True(AudioManager.muted);
        Assert.True(Find("Settings/Panel/Box/Mute/Muted").activeSelf);
    }

    [Fact]
    public void FrenchColoursTheChoiceAndPutsTheDialogueTextsAndGamesInFrench()
    {
        LogIn();
        Run("click Menu/Main Menu/Languages/French");
        Assert.Equal(Color.green, Find("Menu/Main Menu/Languages/French").GetComponent<TextMeshPro>().color);
        Assert.Equal(Color.white, Find("Menu/Main Menu/Languages/English").GetComponent<TextMeshPro>().color);
        Assert.Equal("French", Save.languageSelected);
        DialogueReader reader = Find("Dialogue Camera").GetComponent<DialogueReader>();
        // French dialogue is loaded: three interactions and a glossary in French.
        Assert.Equal(3, reader.allInteractions.Count);
        Assert.Equal("Bienvenue dans FractioQuest !", reader.allInteractions[0][1]);
        Assert.Equal("numérateur", reader.glossary[1][0]);
        Assert.Equal("Jouer", Find("Menu/Main Menu/Play/Label").GetComponent<TextMeshPro>().text);
        Run("click Menu/Main Menu/Play", "wait 0.1");
        // The game started from the French menu shows its question in French.
        Assert.StartsWith("Fais", Find("Question(Clone)").GetComponent<TextMeshPro>().text);
    }

    [Fact]
    public void ALevelBoxPlaysItsAudioInTheChosenLanguageClosesAndPlaysItsGame()
    {
        LogIn();
        Run("click Menu/Main Menu/Languages/Dutch", "click Menu/Main Menu/OpenWorldView", "click World View/Level 3", "click World View/Level Box 3/Listen");
        AudioSource audio = Find("World View/Level Box 3").GetComponent<AudioSource>();
        // The level box's clip comes from the Dutch audio folder.
        Assert.Equal("Audio/Dutch/Level3", audio.clip.name);
        Assert.True(audio.isPlaying);
        Run("click World View/Level Box 3/Close");
        Assert.False(audio.isPlaying);
        // Close stops the audio and hides the box.
        Assert.False(Find("World View/Level Box 3").activeSelf);
        Run("click World View/Level 3", "click World View/Level Box 3/Play");
        // Level 3 is stored as game index 2 before Game3 loads.
        Assert.Equal(2, Find("NotificationCam").GetComponent<GameScript>().game);
        Assert.Equal("Game3", Engine.activeScene);
    }

    [Fact]
    public void TheJournalGivesItsReasonUntilAGameIsFinishedThenTakesWriting()
    {
        LogIn();
        Run("click Menu/Main Menu/Journal", "wait 0.1");
        // Before any game is finished, the tutorial box explains why the journal is closed.
        Assert.Contains("Finish a game to open your journal.", Find("Box/0").GetComponent<TextMeshPro>().text);
        Assert.False(Find("Journal/Page").activeSelf);
        Find("NotificationCam").GetComponent<GameScript>().journalEntrys = true;
        Run("scene App/Menu", "wait 0.5", "click Menu/Main Menu/Journal");
        Assert.True(Find("Journal/Page").activeSelf);
        Run("click Journal/Page/Entry", "type I like halves", "key LeftArrow", "key Backspace", "key Return");
        Assert.Equal("I like halv\ns", Find("Journal/Page/Entry").GetComponent<TextEntry>().text);
    }

    [Fact]
    public void TypingFillsTheJournalEntryToItsLimit()
    {
        LogIn();
        Find("NotificationCam").GetComponent<GameScript>().journalEntrys = true;
        Run("scene App/Menu", "wait 0.5", "click Menu/Main Menu/Journal", "click Journal/Page/Entry", "type " + new string('a', 300), "type " + new string('b', 300));
        // The entry stops accepting characters at 500: all 300 a's and the first 200 b's.
        Assert.Equal(new string('a', 300) + new string('b', 200), Find("Journal/Page/Entry").GetComponent<TextEntry>().text);
    }

    [Fact]
    public void AClickAfterTheCaretPutsItBeforeTheCharacterClicked()
    {
        LogIn();
        Find("NotificationCam").GetComponent<GameScript>().journalEntrys = true;
        Run("scene App/Menu", "wait 0.5", "click Menu/Main Menu/Journal", "click Journal/Page/Entry", "type abcdef", "key LeftArrow", "key LeftArrow", "key LeftArrow");
        // "abc|def" is shown: a press on the left of the e, with the mouse at the screen's depth as in Unity
        Input.mousePosition = Camera.main.WorldToScreenPoint(new Vector3(0.9f, 0, -10));
        Input.PressButton(0);
        // One frame with the button held, released before the wait, makes a single click.
        Engine.Frame();
        Input.ReleaseButton(0);
        Run("wait 0.1", "type X");
        Assert.Equal("abcdXef", Find("Journal/Page/Entry").GetComponent<TextEntry>().text);
    }

    [Fact]
    public void ReturnInALineFieldMovesToItsLinkedFieldAndTabBackTypesAtTheEnd()
    {
        Start("App/Menu");
        TextEntry[] fields = new TextEntry[2];
        for (int i = 0; i < 2; i++)
        {
            GameObject go = new GameObject("Field " + i);
            go.AddComponent<TextMeshPro>();
            fields[i] = go.AddComponent<TextEntry>();
            // Both fields are built by hand as single-line fields that are linked to each other.
            fields[i].type = TextEntry.fieldType.singleLine;
            fields[i].characterLimit = 50;
        }
        fields[0].linkedText = fields[1];
        fields[1].linkedText = fields[0];
        Run("wait 0.1");
        // Selects the first field so that typing goes into it.
        fields[0].Switch();
        // The caret is left one place back. Return in a single-line field moves the selection to
        // the linked field.
        Run("wait 0.1", "type abc", "key LeftArrow", "key Return");
        Assert.True(fields[1].selected);
        Run("key Tab", "type d");
        // Tab returns to the first field and types at its end, not at the caret left before.
        Assert.Equal("abcd", fields[0].text);
    }

    [Fact]
    public void TheArrowSlidesTheTrayOpenAndClosed()
    {
        Start();
        Run("wait 2.1", "click NotificationCam/Game Bar/Tray/Arrow", "wait 0.5");
        // The first arrow click slides the tray out to x −14, and the second slides it back to
        // −16.9.
        Assert.Equal(new Vector3(-14, 4.1f, -1), Find("NotificationCam/Game Bar/Tray").transform.position);
        Run("click NotificationCam/Game Bar/Tray/Arrow", "wait 0.5");
        Assert.Equal(new Vector3(-16.9f, 4.1f, -1), Find("NotificationCam/Game Bar/Tray").transform.position);
    }

    [Fact]
    public void ATapOnAMenuButtonActsAsAClick()
    {
        LogIn();
        Run("tap Menu/Main Menu/OpenSettings", "wait 0.5");
        Assert.True(Find("Settings/Panel").activeSelf);
    }

    [Fact]
    public void ATouchThatSlidesOffAButtonBeforeItLiftsDoesNotPressIt()
    {
        LogIn();
        // Each frame gets one touch phase: it begins on the settings button, moves off to (10, 5)
        // and ends there.
        Input.SetTouch(Camera.main.WorldToScreenPoint(Find("Menu/Main Menu/OpenSettings").transform.position), TouchPhase.Began);
        Engine.Frame();
        Input.SetTouch(Camera.main.WorldToScreenPoint(new Vector3(10, 5, 0)), TouchPhase.Moved);
        Engine.Frame();
        Input.SetTouch(Camera.main.WorldToScreenPoint(new Vector3(10, 5, 0)), TouchPhase.Ended);
        Engine.Frame();
        Input.ClearTouches();
        Run("wait 0.5");
        // The touch ended away from the button, so settings never opened.
        Assert.False(Find("Settings/Panel").activeSelf);
    }

    // A button of the shared GenericMenus that no menu scene has, nearer than the rest; it sends
    // Pressed to a receiver that notes whether the button shows itself toggled
    class Receiver : MonoBehaviour
    {
        public List<bool> toggled = new List<bool>();
        /// <summary>
        /// Records the button's toggle state at the moment Pressed arrives.
        /// </summary>
        void Pressed() => toggled.Add(GetComponent<GenericMenus>().IsToggled);
    }

    static GenericMenus Button()
    {
        GameObject go = new GameObject("Button");
        // z −9 puts this button in front of the menu's own colliders, so a click on it hits it
        // first.
        go.transform.position = new Vector3(12, -3, -9);
        go.AddComponent<SpriteRenderer>().sprite = new Sprite("Off");
        go.AddComponent<BoxCollider>();
        go.AddComponent<Receiver>();
        GenericMenus button = go.AddComponent<GenericMenus>();
        // GenericMenus sends this message name to scriptContainer, the same object that holds the
        // Receiver.
        button.function = "Pressed";
        button.scriptContainer = go;
        return button;
    }

    [Fact]
    public void AQuickClickOnAHoldDownButtonPressesItOnce()
    {
        Start("App/Menu");
        GenericMenus button = Button();
        button.canHoldDownButton = true;
        button.holdDownDelay = 0.5f;
        button.waitDelay = 0.1f;
        // The click is released before holdDownDelay runs out, so there is only one press and no
        // repeats.
        Run("wait 0.1", "click Button");
        Assert.Single(button.GetComponent<Receiver>().toggled);
    }

    [Fact]
    public void AToggleButtonShowsTheStateSetAndEachClickTurnsIt()
    {
        Start("App/Menu");
        GenericMenus button = Button();
        button.useHoverSprite = button.useToggleSprite = true;
        button.hover = new Sprite("Hover");
        button.toggle = new Sprite("On");
        button.toggleHover = new Sprite("On Hover");
        Run("wait 0.1");
        // The toggle state is set before any click, and the getter reflects it.
        button.IsToggled = true;
        Assert.True(button.IsToggled);
        Run("click Button", "click Button");
        // Each click flips the state before Pressed is sent: true goes to false, then back to
        // true.
        Assert.Equal(new[] { false, true }, button.GetComponent<Receiver>().toggled);
    }

    [Fact]
    public void AScrollBarShowsWhenAPartRowIsBeyondTheVisibleRows()
    {
        Start("App/Menu");
        GameObject bar = new GameObject("Bar"), list = new GameObject("List"), handle = new GameObject("Handle");
        bar.AddComponent<BoxCollider>();
        handle.transform.SetParent(bar.transform);
        // Five items in the list, while visibleHeight is 2.
        for (int i = 0; i < 5; i++) new GameObject("Item").transform.SetParent(list.transform);
        Slider slider = handle.AddComponent<Slider>();
        slider.mode = Slider.Mode.ScrollBar;
        slider.scroll = list.transform;
        slider.width = 2;
        slider.visibleHeight = 2;
        Run("wait 0.1");
        // The bar holding the handle is active, because the rows go past the visible height.
        Assert.True(bar.activeSelf);
    }

    [Fact]
    public void ASheetEndingInABlankLineGivesOnlyItsRows()
    {
        // The trailing blank line adds no row, so only the single two-cell row is returned.
        Assert.Equal(new[] { new[] { "1", "one" } }, SheetReader.ReadSheet("Sheet", 0, 2, 1));
    }
}
