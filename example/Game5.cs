using System.Linq;
using UnityEngine;
using static Make;

// Game5: potions. Six recipes, two a stage, of steps: click the right item on the shelf (the cauldron
// and the vial there spawn theirs), choose the knob's answer, add measures, stir in order, and drag
// the cauldron onto the vial to pour
static class Game5
{
    static readonly string[] items = { "cauldron", "vial", "frog", "mushroom", "feather", "crystal", "flower", "bone" };
    static readonly string[] turns = { "1/4", "1/2", "3/4", "1" };
    static readonly string[] turnNames = { "Quarter", "Half", "Three Quarters", "Whole" };

    public static void Layout()
    {
        GameObject cam = Parts.MainCamera();

        // what the shelf's cauldron and vial spawn: the cauldron drags, the vial is its trigger
        GameObject cauldron = Prefab(Sprite("Cauldron", null).Size(3, 3));
        cauldron.Add<BoxCollider>();
        cauldron.Add<G5Items>(g => { g.cauldron = true; g.spawnPos = new Vector3(-12.2f, -5, 0); });
        GameObject vial = Prefab(Sprite("Vial", null).Size(1, 2));
        vial.Add<BoxCollider>(c => c.isTrigger = true);
        vial.Add<G5Items>(g => { g.vial = true; g.spawnPos = new Vector3(-4, -5, 0); });

        // the shelf: each item named as the recipes name it
        GameObject shelf = Obj("Shelf", null, 0, 5);
        for (int i = 0; i < items.Length; i++)
        {
            GameObject item = Sprite(items[i], shelf, -10.5f + 3 * i, 0).Size(2, 2);
            item.Add<BoxCollider>();
            GameObject spawn = i == 0 ? cauldron : i == 1 ? vial : null;
            item.Add<G5Items>(g => g.spawnItem = spawn);
        }

        GameObject recipe = Obj("Recipe Menu", null, 0, 0, -3).Hide();
        Sprite("Background", recipe).Size(16, 16).Add<BoxCollider>();
        GameObject list = Text("List", recipe, "", 0, 1, -0.1f);
        Parts.Labelled(Button("Close", recipe, 0, -7, "CloseRecipe", cam).Size(3, 1), 14);
        Parts.Labelled(Button("Recipe", null, -12, 8, "OpenRecipe", cam).Size(3, 1), 136);

        // the knob's answers (0 Label, 1 Fraction: 0 Numerator, 1 Denominator) turn the dial; 3 Submit
        GameObject dial = Sprite("Dial", null, 6, -1);
        GameObject knob = Obj("Knob Buttons", null, 6, -5).Hide();
        for (int i = 0; i < 3; i++)
        {
            GameObject answer = Button("Answer " + (i + 1), knob, -3 + 3 * i, 0, "SetAnswer", cam, "", (i + 1).ToString()).Size(2, 2);
            Text("Label", answer, "", 0, 0, -0.1f);
            GameObject fraction = Obj("Fraction", answer, 0, 0, -0.1f).Hide();
            Text("Numerator", fraction, "", 0, 0.25f);
            Text("Denominator", fraction, "", 0, -0.25f);
        }
        Parts.Labelled(Button("Submit", knob, 0, -2.5f, "Submit", cam).Size(3, 1), 35);

        // 0 the count, 1 Add, 2 Remove, 3 Submit, 4 the jug: 0 its ten Markers, 1 their Labels, 2 the Unit
        GameObject conversion = Obj("Conversion Buttons", null, 6, -5).Hide();
        Text("Count", conversion, "", 0, 2);
        Parts.Labelled(Button("Add", conversion, -3, 0, "Add", cam).Size(2.5f, 1), 137);
        Parts.Labelled(Button("Remove", conversion, 0, 0, "Remove", cam).Size(2.5f, 1), 138);
        Parts.Labelled(Button("Submit", conversion, 3, 0, "Submit", cam).Size(2.5f, 1), 35);
        GameObject jug = Obj("Jug", conversion, 7, 0);
        GameObject markers = Obj("Markers", jug), labels = Obj("Labels", jug);
        for (int i = 0; i < 10; i++)
        {
            Sprite("Marker " + (i + 1), markers, 0, -3 + 0.8f * i).Hide();
            Obj("Label " + (i + 1), labels, -1.5f, -3 + 0.8f * i).Add<TEXDraw3D>();
        }
        Obj("Unit", jug, 0, 5.5f).Add<TEXDraw3D>();

        GameObject stir = Obj("Stir Buttons", null, 6, -5).Hide();
        Line("Title", stir, 139, 0, 1.5f);
        for (int i = 0; i < turns.Length; i++)
            Text("Label", Button(turnNames[i], stir, -4.5f + 3 * i, 0, "Stir", cam, turns[i]).Size(2, 1), turns[i], 0, 0, -0.1f);

        int[] tutorial = { 132, 133, 134, 135 };
        cam.Add<G5Stage1Settings>(s =>
        {
            s.TextFileName = "Game5";
            s.NumberOfColumns = 5;
            s.topicKey = "fractions_measures";
            s.tutorials = Parts.Tutorials(tutorial, tutorial, tutorial);
            s.textPopUp = Parts.PopUp();
            s.recipeMenu = recipe;
            s.recipeList = list;
            s.knobButtons = knob;
            s.dial = dial;
            s.conversionButtons = conversion;
            s.convAnswers = new string[10];
            s.convMeasurements = new string[10];
            s.stirButtons = stir;
            s.extraItems = Obj("Extra Items");
            s.explosion = Prefab(Sprite("Explosion", null).Size(4, 4));
            s.recipes = Enumerable.Range(0, 6).Select(i => new G5Stage1Settings.PotionGameQuestion()).ToList();
            s.helpMenu = Parts.Help(cam, 130);
            s.worksheetMenu = Parts.Worksheet(cam, "Game5", 5);
        });
    }
}
