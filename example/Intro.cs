/*
 * Builds the intro scene and the loading scene, and Layout also calls Persistent to build the
 * objects that later scenes rely on. Persistent builds prefabs and objects first, then passes them
 * to the components that use them. The Save Spinner prefab goes to FramingSave. The tool tip and
 * listen prefabs go to GenericToolTips on NotificationCam, and GameScript there gets the six
 * games. Set server before Persistent runs, because its value is assigned to FramingSave when that
 * component is added; a later change to server does not reach it.
 */
using TMPro;
using UnityEngine;
using static Make;

// App/Intro and App/Loading, and the objects that the intro makes for every scene after it
static class Intro
{
    public static string server = "";

    public static void Layout()
    {
        GameObject intro = Obj("Intro");
        intro.Add<IntroManager>();
        Text("Title", intro, "FractioQuest");
        Persistent();
    }

    public static void Loading()
    {
        GameObject loading = Obj("Loading");
        loading.Add<LoadingScreen>();
        Text("Text", loading, "Loading...");
    }

    // Save Object and NotificationCam, kept across scenes
    public static void Persistent()
    {
        GameObject spinner = Prefab(Obj("Save Spinner", null, 14, -7, -3));
        GameObject spin = Sprite("Spinner", spinner);
        spinner.Add<SaveSpinner>(s => s.saving = spin.transform);

        GameObject save = Obj("Save Object");
        save.Add<FramingSave>(f => { f.server = server; f.saveSpinner = spinner; });

        GameObject toolTip = Prefab(new GameObject("Tool Tip", typeof(RectTransform)));
        toolTip.Add<TextMeshPro>();
        Sprite("Box", toolTip);
        Sprite("Outline", toolTip);

        GameObject listen = Prefab(Obj("Listen"));
        listen.Add<BoxCollider>();
        listen.Add<SpriteRenderer>();
        listen.Add<GenericSpeechHandler>();
        listen.Add<GenericMenus>(m => m.function = "ReadMessage");

        GameObject cam = Obj("NotificationCam", null, 0, 0, -10);
        cam.Add<Camera>();
        cam.Add<GenericToolTips>(t => { t.toolTip = toolTip; t.listenButton = listen; t.toolTipInfo = new TextBoxInfo { presetColours = Presets.ToolTip }; });
        cam.Add<GameScript>(g => g.games = new[]
        {
            Game("Game1", 4, true), Game("Game2", 3, true), Game("Game3", 3, true),
            Game("Game4", 3, true), Game("Game5", 3, true), Game("Game6", 1, false)
        });
        Obj("Tool Tips", cam, 0, 0, 2);
        GameObject bar = Obj("Game Bar", cam, 0, 0, 9);
        GameObject tray = Sprite("Tray", bar, -16.9f, 4.1f, 0);
        tray.Add<TrayManager>();
        Button("Arrow", tray, 1.2f, 0, "Slide", tray);
    }

    /// <summary>
    /// Builds a game entry with one StartGame step per stage, then one OpenWorksheet step if
    /// worksheet is true. For example, Game("Game1", 4, true) gives four StartGame steps and then
    /// OpenWorksheet, five steps in all. Game("Game6", 1, false) gives a single StartGame.
    /// </summary>
    static GameScript.Game Game(string scene, int stages, bool worksheet)
    {
        string[] steps = new string[stages + (worksheet ? 1 : 0)];
        for (int i = 0; i < steps.Length; i++) steps[i] = i < stages ? "StartGame" : "OpenWorksheet";
        return new GameScript.Game { scene = scene, steps = steps };
    }
}
