/*
 * Builds the menu scene: a main camera, a Dialogue Camera with one audio child per language, and
 * the Menu object with its hidden main menu, language choice, blimp and searchlight. After that
 * come the settings panel, the world view, the journal page and the login box. Objects are made
 * before the components that point at them, so MainMenuManager, LoginManager, SettingsManager and
 * WorldViewManager get finished references in their setters. Each button sends its function to the
 * target given to Button, here menuObject, login, settings or worldView.
 */
using TMPro;
using UnityEngine;
using static Make;

// App/Menu: the login box, the main menu with its blimp and searchlight, the language choice with
// the Dialogue Camera, the settings, the world view and the journal
static class Menu
{
    /// <summary>
    /// Index 0, 1 and 2 pick the language everywhere in this class: the language texts at x -3, 0
    /// and 3, and the audio arrays that WorldView assigns as English, French and Dutch.
    /// </summary>
    static readonly string[] languages = { "English", "French", "Dutch" };

    public static void Layout()
    {
        GameObject cam = Obj("Main Camera", null, 0, 0, -10);
        cam.tag = "MainCamera";
        Camera camera = cam.Add<Camera>();
        cam.Add<GenericTouch>(t => t.cameras = new[] { camera });

        GameObject dialogue = Obj("Dialogue Camera");
        dialogue.Add<DialogueReader>();
        foreach (string language in languages)
        {
            // Each language child gets one path, the level 1 file of that language, for example
            // Assets/Audio/Resources/Audio/French/Level1.wav.
            string folder = "Assets/Audio/Resources/Audio/" + language + "/Level";
            Obj(language, dialogue).Add<GenericAudios>(a => a.audios = new[] { folder + "1.wav" });
        }

        GameObject menuObject = Obj("Menu");
        GameObject mainMenu = Obj("Main Menu", menuObject).Hide();
        GameObject title = Text("Title", mainMenu, "FractioQuest", 0, 6);
        Sprite("Fade", title, 0, 0, 1).Size(32, 18);
        string[] functions = { "Play", "OpenWorldView", "OpenSettings", "Journal", "LogOut", "Quit" };
        for (int i = 0; i < functions.Length; i++)
            Parts.Labelled(Button(functions[i], mainMenu, 0, 3 - 2 * i, functions[i], menuObject).Size(5, 1.4f), 2 + i);
        // Child 4 is the Journal button. The children of mainMenu are Title at 0 (Fade is under
        // Title), then Play, OpenWorldView, OpenSettings and Journal at 1 to 4. Adding a child
        // before the buttons changes which button this finds.
        GenericMenus journal = mainMenu.transform.GetChild(4).GetComponent<GenericMenus>();
        journal.myReason = new TextRef { line = 1 };
        GameObject choice = Obj("Languages", mainMenu, 12, -7);
        for (int i = 0; i < 3; i++)
        {
            // With x = -3 + 3i, English, French and Dutch sit at -3, 0 and 3. The 3-wide colliders
            // meet edge to edge without overlapping.
            GameObject language = Text(languages[i], choice, languages[i], -3 + 3 * i, 0, -0.5f);
            language.Add<BoxCollider>(c => c.size = new Vector3(3, 1, 1));
            language.Add<SelectLanguage>(s => { s.selected = Color.green; s.unselected = Color.white; });
        }
        GameObject blimp = Sprite("Blimp", menuObject, -20, 5, 1);
        GameObject searchLight = Sprite("Searchlight", menuObject, 10, -8, 1);
        GameObject worldView = WorldView();
        menuObject.Add<MainMenuManager>(m =>
        {
            m.menu = mainMenu.transform;
            m.journals = journal;
            m.worldView = worldView;
            m.blimps = new[] { blimp.transform };
            m.searchLights = new[] { searchLight.transform };
            m.min = new Vector2(-20, 2);
            m.max = new Vector2(20, 7);
            m.speed = new Vector2(20, 30);
        });

        Settings();
        // Page is the first and only child of a new root named Journal. GameScript.OpenTheJournal
        // shows child 0 of an object named Journal, so Page stays first.
        GameObject journalPage = Obj("Page", Obj("Journal"), 0, 0, -5).Hide();
        Line("Title", journalPage, 16, 0, 6);
        GameObject entry = Text("Entry", journalPage, "...");
        entry.Add<BoxCollider>(c => c.size = new Vector3(20, 8, 1));
        entry.Add<TextEntry>(t => t.characterLimit = 500);

        // Login runs last because its LoginManager setter reads the MainMenuManager that was added
        // to menuObject above.
        Login(menuObject);
    }

    static void Login(GameObject menuObject)
    {
        GameObject login = Obj("Login");
        GameObject box = Sprite("Box", login);
        GameObject[] fields = new GameObject[2];
        string[] names = { "Username", "Password" };
        for (int i = 0; i < 2; i++)
        {
            // Username sits at y 1.5 and Password at y -0.5. Each sends InputField with its own
            // name to login.
            fields[i] = Text(names[i], box, names[i], 0, 1.5f - 2 * i, -1);
            fields[i].Add<BoxCollider>(c => c.size = new Vector3(8, 1.2f, 1));
            fields[i].Add<GenericMenus>(m => { m.function = "InputField"; m.scriptContainer = login; m.values = new[] { names[i] }; });
        }
        Parts.Labelled(Button("Login Button", login, 0, -3, "Login", login).Size(4, 1.2f), 8);
        // Issue Box, the spinner and Cancel start at scale 0, so they show nothing at first.
        // LoginManager gets them through issueBox and spinnerItems.
        GameObject issueBox = Sprite("Issue Box", login, 0, 0, -3).Size(0, 0);
        Text("Text", issueBox, "", 0, 0.5f, -0.1f);
        Parts.Labelled(Button("Close", issueBox, 0, -1.5f, "Close", login), 14);
        GameObject backdrop = Sprite("Backdrop", login, 0, 0, -2).Size(32, 18);
        // Alpha 0 makes the full-screen backdrop transparent at the start.
        backdrop.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0);
        GameObject spinner = Sprite("Spinner", login, 0, 0, -4).Size(0, 0);
        Sprite("Ring", spinner);
        Sprite("Shine", spinner);
        Sprite("Spin", spinner);
        GameObject cancel = Parts.Labelled(Button("Cancel", login, 0, -4, "CancelLogin", login).Size(0, 0), 9);
        // Button placed Cancel at z -0.5. This moves it to -5, nearer the camera than the spinner
        // at -4 and the blocker at -3.5.
        cancel.transform.localPosition = new Vector3(0, -4, -5);
        GameObject blocker = Sprite("Blocker", login, 0, 0, -3.5f).Size(32, 18);
        // The collider starts disabled, so the 32 by 18 blocker takes no clicks at first.
        blocker.Add<BoxCollider>(c => c.enabled = false);
        login.Add<LoginManager>(l =>
        {
            l.inputFields = new[] { fields[0].GetComponent<TextMeshPro>(), fields[1].GetComponent<TextMeshPro>() };
            l.menu = menuObject.GetComponent<MainMenuManager>();
            l.issueBox = issueBox.transform;
            l.backdrop = backdrop.GetComponent<SpriteRenderer>();
            l.spinnerItems = new[] { spinner.transform, cancel.transform, blocker.transform };
        });
    }

    // Settings: 0 Panel (inactive): the three sliders, Mute and Close
    static void Settings()
    {
        // The settings root is at z -4. Its Panel child starts hidden and holds the cover, the
        // background and the Box with the controls.
        GameObject settings = Obj("Settings", null, 0, 0, -4);
        GameObject panel = Obj("Panel", settings).Hide();
        GameObject cover = Sprite("Cover", panel, 0, 0, 1).Size(32, 18);
        GameObject background = Sprite("Background", panel, 0, 0, 0.5f).Size(14, 12);
        GameObject box = Obj("Box", panel);
        string[] functions = { "Master", "Effects", "Background" };
        Slider[] sliders = new Slider[3];
        for (int i = 0; i < 3; i++)
        {
            Line("Label", box, 10 + i, -5, 3 - 2.5f * i);
            GameObject track = Sprite(functions[i], box, 0, 3 - 2.5f * i);
            track.Add<BoxCollider>(c => c.size = new Vector3(6, 0.4f, 1));
            GameObject handle = Sprite("Handle", track, 0, 0, -0.2f);
            handle.Add<BoxCollider>(c => c.size = new Vector3(0.6f, 0.8f, 1));
            string function = functions[i];
            sliders[i] = handle.Add<Slider>(s =>
            {
                // The limits are x -3 and 3, the ends of the 6-wide track collider. Each handle
                // reports its track's name as the function to settings.
                s.limit1 = new Vector2(-3, 0);
                s.limit2 = new Vector2(3, 0);
                s.reciver = settings;
                s.function = function;
                s.vertical = false;
            });
        }
        GameObject mute = Parts.Labelled(Button("Mute", box, -3, -5, "Mute", settings).Size(3, 1), 13);
        GameObject hover = Sprite("Muted", mute, 0, 0, -0.05f).Hide();
        Parts.Labelled(Button("Close", box, 3, -5, "Close", settings).Size(3, 1), 14);
        settings.Add<SettingsManager>(s =>
        {
            s.boxes = new[] { box.transform };
            s.cover = cover.GetComponent<SpriteRenderer>();
            s.background = background.GetComponent<SpriteRenderer>();
            s.sliders = sliders;
            s.muteButtonHover = hover;
        });
    }

    // The world view (inactive): a level box for each game, with its audio in each language
    static GameObject WorldView()
    {
        GameObject worldView = Obj("World View", null, 0, 0, -3).Hide();
        Sprite("Map", worldView, 0, 0, 0.5f).Size(32, 18);
        Parts.Labelled(Button("Close", worldView, 14, -8, "Close", worldView).Size(3, 1), 14);
        GameObject[] boxes = new GameObject[6];
        for (int i = 0; i < 6; i++)
        {
            string level = i.ToString();
            Parts.Labelled(Button("Level " + (i + 1), worldView, -10 + 4 * i, 4, "OpenLevelBox", worldView, level).Size(3.5f, 1.5f), 17 + i);
            // All six level boxes share the position 0, -2 and start hidden, and each has its own
            // AudioSource.
            boxes[i] = Sprite("Level Box " + (i + 1), worldView, 0, -2, -1).Hide();
            boxes[i].Add<AudioSource>();
            Line("Title", boxes[i], 17 + i, 0, 2);
            Parts.Labelled(Button("Play", boxes[i], -4, -2, "Play", worldView, level).Size(3, 1), 2);
            Parts.Labelled(Button("Listen", boxes[i], 0, -2, "PlayAudio", worldView, level).Size(3, 1), 23);
            Parts.Labelled(Button("Close", boxes[i], 4, -2, "CloseBox", worldView, level).Size(3, 1), 14);
        }
        worldView.Add<WorldViewManager>(w =>
        {
            w.levelBoxes = boxes;
            string[][] audio = new string[3][];
            // audio[l][i] pairs language l with level i + 1. For example, audio[1][0] is
            // Assets/Audio/Resources/Audio/French/Level1.wav.
            for (int l = 0; l < 3; l++)
            {
                audio[l] = new string[6];
                for (int i = 0; i < 6; i++) audio[l][i] = "Assets/Audio/Resources/Audio/" + languages[l] + "/Level" + (i + 1) + ".wav";
            }
            w.EnglishAudio = audio[0];
            w.FrenchAudio = audio[1];
            w.DutchAudio = audio[2];
        });
        return worldView;
    }
}
