/*
 * Builders for the objects that game scenes share. Each creates its objects at the root or under a
 * given parent and returns the top object. Help sends its buttons' functions to the camera passed
 * in. The worksheet sends mode and answer buttons to itself and Back to the camera. Keypad keys
 * have no target. Labelled puts a line of the text sheet on a button, and Help, Worksheet and
 * Keypad use it, as does Menu.
 */
using System.Linq;
using UnityEngine;
using static Make;

// What every game scene holds: the main camera with its LevelJumper, the pop-up, the help pages,
// the worksheet, the tutorials, and the keypad of the games that have one
static class Parts
{
    public static GameObject MainCamera()
    {
        GameObject cam = Obj("Main Camera", null, 0, 0, -10);
        cam.tag = "MainCamera";
        Camera camera = cam.Add<Camera>();
        cam.Add<GenericTouch>(t => t.cameras = new[] { camera });
        cam.Add<LevelJumper>(j => j.levels = new[] { "Game1", "Game2", "Game3", "Game4", "Game5", "Game6" });
        return cam;
    }

    /// <summary>
    /// A prefab holding only an empty text.
    /// </summary>
    public static GameObject PopUp() => Prefab(Text("Pop Up", null, ""));

    public static GameObject Labelled(GameObject button, int line)
    {
        // The label sits at local z -0.1, just in front of its button, and its text comes from the
        // given line.
        Line("Label", button, line, 0, 0, -0.1f);
        return button;
    }

    // The Help button, and the help menu: 0 Background, 1 Back, 2 Pages (0 Title, 1 Page 1, 2 Page 2)
    public static GameObject Help(GameObject cam, int firstLine)
    {
        Labelled(Button("Help", null, 14.5f, 8, "OpenHelp", cam).Size(2, 1), 27);
        GameObject help = Obj("Help Menu", null, 0, 0, -6).Hide();
        Sprite("Background", help).Size(32, 18).Add<BoxCollider>();
        Labelled(Button("Back", help, 14, -8, "Back", cam).Size(3, 1), 24);
        GameObject pages = Obj("Pages", help, 0, 0, -0.5f);
        Line("Title", pages, 27, 0, 7);
        for (int i = 0; i < 2; i++)
        {
            GameObject page = Obj("Page " + (i + 1), pages).Hide();
            Line("Text", page, firstLine + i);
            string turn = i == 0 ? "Next" : "Previous";
            // Page 1 shows firstLine and has Next on the right (x 4, label 25). Page 2 shows
            // firstLine + 1 and has Previous on the left (x -4, label 26). Both pages start
            // hidden.
            Labelled(Button(turn, page, i == 0 ? 4 : -4, -6, "ChangePage", cam, turn).Size(3, 1), 25 + i);
        }
        return help;
    }

    // The worksheet (GenericWorkSheet on the game's sheet): 0 Sheet (0 Modes, 1 Mode Sheets, 2 Continue)
    public static GameObject Worksheet(GameObject cam, string sheet, int columns)
    {
        GameObject worksheet = Obj("Worksheet", null, 0, 0, -5).Hide();
        GameObject page = Sprite("Sheet", worksheet);
        page.Add<BoxCollider>(c => c.size = new Vector3(32, 18, 1));
        GameObject modes = Obj("Modes", page);
        for (int i = 0; i < 3; i++) Labelled(Button("Mode " + (i + 1), modes, -8 + 8 * i, 0, "StartSheet", worksheet, i.ToString()).Size(6, 2), 29 + i);
        GameObject sheets = Obj("Mode Sheets", page);
        string[] names = { "Fill In", "True Or False", "Multiple Choice" };
        for (int mode = 0; mode < 3; mode++)
        {
            GameObject modeSheet = Obj(names[mode], sheets).Hide();
            Labelled(Button("Back", modeSheet, 14, -8, "WorksheetBack", cam).Size(3, 1), 24);
            GameObject questions = Obj("Questions", modeSheet);
            for (int j = 0; j < 4; j++)
            {
                // Each mode sheet has four questions 4 apart, at y 6, 2, -2 and -6.
                GameObject question = Text("Question " + (j + 1), questions, "", -6, 6 - 4 * j);
                if (mode == 1)
                {
                    // Mode 1 gives each question True and False buttons with labels 33 and 34.
                    // Both send TF with an empty value.
                    Labelled(Button("True", question, 10, 0, "TF", worksheet, ""), 33);
                    Labelled(Button("False", question, 13, 0, "TF", worksheet, ""), 34);
                }
                // The mode test is in the loop condition, so only mode 2 gets answer buttons.
                // These sit at x -3, 1, 5 and 9, each holding an empty text.
                for (int k = 0; mode == 2 && k < 4; k++)
                    Text("Answer", Button("Answer " + (k + 1), question, -3 + 4 * k, -1.5f, "MultiChoice", worksheet, "").Size(3, 1), "", 0, 0, -0.1f);
            }
            if (mode == 0)
            {
                GameObject answers = Obj("Answers", modeSheet);
                // Fill In gets six answer texts at x 10, from y 6 down in steps of 2.5 to -6.5.
                for (int k = 0; k < 6; k++) Text("Answer " + (k + 1), answers, "", 10, 6 - 2.5f * k);
            }
        }
        Labelled(Button("Continue", page, 0, -8, "Continue", worksheet).Size(4, 1), 32);
        worksheet.Add<GenericWorkSheet>(w =>
        {
            w.TextFileName = sheet;
            w.NumberOfColumns = columns;
            w.tDefault = new Sprite("True");
            w.fDefault = new Sprite("False");
            w.tSelected = new Sprite("True Selected");
            w.fSelected = new Sprite("False Selected");
            w.multichoiceDefault = new Sprite("Choice");
            w.multichoiceHover = new Sprite("Choice Hover");
            w.multichoiceSelected = new Sprite("Choice Selected");
        });
        return worksheet;
    }

    // One GennericTutorial a game stage (inactive until the stage starts); each tutorial stage shows
    // one pulsing box with a line of the text sheet and a listen button
    public static GameObject Tutorials(params int[][] gameStages)
    {
        GameObject tutorials = Obj("Tutorials");
        for (int s = 0; s < gameStages.Length; s++)
        {
            int[] lines = gameStages[s];
            Obj("Tutorial " + (s + 1), tutorials).Hide().Add<GennericTutorial>(t => t.stages = lines.Select(line => new GennericTutorial.TutorialStage
            {
                textBoxes = { new TextBoxInfo { lineNumber = new TextRef { line = line }, pos = new Vector3(0, 7, -8), useTTS = true } }
            }).ToArray());
        }
        return tutorials;
    }

    // 0-9, Clear and Submit send Keypad; 12 the answer; 13 the answer as a fraction (inactive)
    public static GameObject Keypad(GameObject parent, float x, float y)
    {
        GameObject pad = Obj("Keypad", parent, x, y);
        string[] keys = { "0", "1", "2", "3", "4", "5", "6", "7", "8", "9", "Clear", "Submit" };
        for (int i = 0; i < keys.Length; i++)
        {
            // Maps keys onto a 3-wide grid. Keys 1 to 9 take cells 0 to 8, Clear takes cell 9, 0
            // takes cell 10 and Submit takes cell 11, so the bottom row reads Clear, 0, Submit.
            int cell = i == 0 ? 10 : i == 10 ? 9 : i == 11 ? 11 : i - 1;
            // cell % 3 gives x -1.5, 0 or 1.5, and cell / 3 gives y from 1.5 down to -3. For
            // example, key 0 in cell 10 lands at x 0, y -3. The target is null.
            GameObject key = Button(keys[i], pad, -1.5f + 1.5f * (cell % 3), 1.5f - 1.5f * (cell / 3), "Keypad", null, keys[i]);
            if (i < 10) Text("Label", key, keys[i], 0, 0, -0.1f); else Labelled(key, i == 10 ? 36 : 35);
        }
        Text("Answer", pad, "?", 0, 3);
        // The hidden Fraction sits at the same place as Answer, with the numerator 0.6 above and
        // the denominator 0.6 below.
        GameObject fraction = Obj("Fraction", pad, 0, 3).Hide();
        Text("Numerator", fraction, "?", 0, 0.6f);
        Text("Denominator", fraction, "", 0, -0.6f);
        return pad;
    }
}
