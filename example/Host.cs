/*
 * Registers each game's layout as a scene, then drives the running scene from text commands. Start
 * resets the engine, registers the scenes and loads one; Run turns each command into simulated
 * mouse, touch or key input, or into a report. Targets resolve through Point and Find, which walk
 * the scene by names or child indices. Each input change is followed by Engine.Frame, so scripts
 * see hover, press and release on separate frames. Show and Describe report an object and its
 * direct children.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

// What the Unity player does with FractioQuest's scenes: registers them, starts one, and turns each
// command into input and frames
public static class Host
{
    public const string Usage = "commands: click PATH | click X Y | drag PATH TARGET | tap PATH | key NAME | type TEXT | wait SECONDS | show PATH | scene NAME | quit";

    public static void Start(string scene, string server)
    {
        Engine.Reset();
        Intro.server = server;
        Engine.RegisterScene("App/Intro", Intro.Layout);
        Engine.RegisterScene("App/Loading", Intro.Loading);
        Engine.RegisterScene("App/Menu", Menu.Layout);
        Engine.RegisterScene("Game1", Game1.Layout);
        Engine.RegisterScene("Game2", Game2.Layout);
        Engine.RegisterScene("Game3", Game3.Layout);
        Engine.RegisterScene("Game4", Game4.Layout);
        Engine.RegisterScene("Game5", Game5.Layout);
        Engine.RegisterScene("Game6", Game6.Layout);
        // Any start scene other than the intro gets Intro.Persistent built before it loads.
        if (scene != "App/Intro") Engine.Build(Intro.Persistent);
        Engine.LoadScene(scene);
        Engine.Frame();
    }

    // Runs one command; returns what it shows, or why it could not be run
    public static string Run(string line)
    {
        // Splitting into at most two parts keeps the argument whole, so "type 3 / 4" passes "3 /
        // 4" with its spaces.
        string[] words = line.Trim().Split(' ', 2);
        string command = words[0], rest = words.Length > 1 ? words[1].Trim() : "";
        switch (command)
        {
            case "": return "";
            case "click":
            case "tap":
                Vector3? at = Point(rest);
                if (at == null) return "no object at " + rest;
                if (command == "tap") Tap(at.Value); else Click(at.Value);
                return "";
            case "drag":
                string[] parts = rest.Split(' ');
                // Object names may contain spaces, so every split of the words into source and
                // target is tried from the left, and the first where both resolve wins; "Board 1
                // 2" first tries "Board" as the source and "1 2" as coordinates.
                for (int split = 1; split < parts.Length; split++)
                {
                    Vector3? from = Point(string.Join(" ", parts.Take(split))), to = Point(string.Join(" ", parts.Skip(split)));
                    if (from != null && to != null) { Drag(from.Value, to.Value); return ""; }
                }
                return "no objects at " + rest;
            case "key":
                KeyCode? key = Input.KeyFor(rest);
                if (key == null) return "no key " + rest;
                Input.PressKey(key.Value);
                // Press and release are a frame apart, so a key-down check sees the press before
                // the release clears it.
                Engine.Frame();
                Input.ReleaseKey(key.Value);
                Engine.Frame();
                return "";
            case "type":
                Input.Type(rest);
                Engine.Frame();
                return "";
            case "wait":
                // Invariant culture makes "0.5" parse the same under any locale.
                if (!float.TryParse(rest, NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds)) return "wait takes seconds: " + rest;
                Engine.Wait(seconds);
                return "";
            case "show":
                GameObject go = Find(rest);
                return go == null ? "no object at " + rest : Show(go);
            case "scene":
                // This goes straight to SceneManager, with no engine reset and no persistent
                // objects rebuilt.
                SceneManager.LoadScene(rest);
                Engine.Frame();
                return "";
            case "quit":
                Engine.quit = true;
                return "";
            default:
                return "unknown command '" + command + "'; " + Usage;
        }
    }

    // Names from a root object joined by '/', or a child's index; inactive objects too
    public static GameObject Find(string path)
    {
        string[] names = path.Split('/');
        // Active roots come before inactive ones of the same name, and the first root under which
        // the whole path resolves wins. A numeric segment is a child index, null when out of
        // range; a name takes the first matching child, active before inactive.
        foreach (GameObject root in Engine.Roots().OrderBy(r => r.activeSelf ? 0 : 1).Where(r => r.name == names[0]))
        {
            Transform t = root.transform;
            for (int i = 1; i < names.Length && t != null; i++)
                t = int.TryParse(names[i], out int index) ? (index < t.childCount ? t.GetChild(index) : null)
                    : t.Cast<Transform>().OrderBy(c => c.gameObject.activeSelf ? 0 : 1).FirstOrDefault(c => c.name == names[i]);
            if (t != null) return t.gameObject;
        }
        return null;
    }

    // A world point: "X Y", or the middle of an object's collider (else its position)
    static Vector3? Point(string target)
    {
        string[] xy = target.Split(' ');
        // Only exactly two numeric words count as coordinates, placed at z 0; anything else is
        // looked up as a path.
        if (xy.Length == 2 && float.TryParse(xy[0], NumberStyles.Float, CultureInfo.InvariantCulture, out float x)
            && float.TryParse(xy[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float y))
            return new Vector3(x, y, 0);
        GameObject go = Find(target);
        if (go == null) return null;
        Collider c = go.GetComponent<Collider>();
        return c ? c.bounds.center : go.transform.position;
    }

    static void MoveMouse(Vector3 world)
    {
        Camera cam = Camera.main;
        // With no main camera, the mouse stays where it was.
        if (cam != null) Input.mousePosition = cam.WorldToScreenPoint(world);
    }

    static void Click(Vector3 world)
    {
        // Hovering a frame before the press lets the down event find the object under the cursor;
        // the extra frame after release lets its effects run.
        MoveMouse(world);
        Engine.Frame();
        Input.PressButton(0);
        Engine.Frame();
        Input.ReleaseButton(0);
        Engine.Frame();
        Engine.Frame();
    }

    static void Drag(Vector3 from, Vector3 to)
    {
        MoveMouse(from);
        Engine.Frame();
        Input.PressButton(0);
        Engine.Frame();
        // Ten steps at i/10 end exactly on the target before release; from (0,0) to (10,0) the
        // cursor passes x = 1, 2, …, 10.
        for (int i = 1; i <= 10; i++)
        {
            MoveMouse(Vector3.Lerp(from, to, i / 10f));
            Engine.Frame();
        }
        Engine.Frame();
        Input.ReleaseButton(0);
        Engine.Frame();
        Engine.Frame();
    }

    static void Tap(Vector3 world)
    {
        Camera cam = Camera.main;
        // Without a camera, the world point is used as screen coordinates.
        Vector3 screen = cam != null ? cam.WorldToScreenPoint(world) : world;
        Input.SetTouch(screen, TouchPhase.Began);
        Engine.Frame();
        Input.SetTouch(screen, TouchPhase.Ended);
        Engine.Frame();
        // Clearing after Ended keeps the finished touch from showing up in later frames.
        Input.ClearTouches();
        Engine.Frame();
    }

    public static string Show(GameObject go)
    {
        StringBuilder s = new StringBuilder(Describe(go));
        for (int i = 0; i < go.transform.childCount; i++)
            s.Append("\n  " + i + " " + Describe(go.transform.GetChild(i).gameObject));
        return s.ToString();
    }

    static string Describe(GameObject go)
    {
        // TextMeshPro text is reported first, then TEXDraw3D text, each quoted.
        string text = go.GetComponent<TMP_Text>() is TMP_Text t ? " \"" + t.text + "\"" : go.GetComponent<TEXDraw3D>() is TEXDraw3D tex ? " \"" + tex.text + "\"" : "";
        return go.name + (go.activeInHierarchy ? " active" : " inactive") + " at " + go.transform.position + text;
    }
}
