using UnityEngine;
using static Make;

// Game1: wires and bulbs. Five boards on the left, each a question and its wire length; the wires to
// drag on the right; a switch and a bulb for each board; fuses in stage 3, Connect and Cut in stage 4
static class Game1
{
    static readonly string[] names = { "Half", "Third", "Quarter", "Fifth", "Sixth", "Seventh", "Eighth", "Ninth", "Tenth", "Twelfth" };
    static readonly int[] parts = { 2, 3, 4, 5, 6, 7, 8, 9, 10, 12 };

    public static void Layout()
    {
        GameObject cam = Parts.MainCamera();
        GameObject popUp = Parts.PopUp();

        // a board: 0 the switch (its lever turns when pressed), 1 the bulb, renamed "bulb" + its number
        GameObject board = Prefab(Sprite("Board", null));
        board.Add<BoxCollider>(c => c.size = new Vector3(8, 1.6f, 1));
        GameObject switchButton = Button("Switch", board, 6, -0.6f, "Switch", cam, "");
        switchButton.transform.localPosition = new Vector3(6, -0.6f, -1);
        Sprite("Lever", switchButton).transform.localRotation = Quaternion.Euler(0, 0, 45);
        Sprite("Bulb", board, 6, 0.6f, -1);
        GameObject shock = Prefab(Sprite("Shock", null));
        GameObject light = Prefab(Sprite("Light", null));
        GameObject explode = Prefab(Sprite("Explosion", null));
        board.Add<G1Questions>(q =>
        {
            q.stageNum = new bool[4];
            q.shock = shock;
            q.light = light;
            q.explode = explode;
            q.broken = new Sprite("Broken Bulb");
        });

        // the wires, each 8 units a whole, as the boards are
        GameObject[] wires = new GameObject[names.Length];
        for (int i = 0; i < names.Length; i++)
        {
            wires[i] = Prefab(Sprite(names[i] + " Wire", null).Size(8f / parts[i], 0.5f));
            wires[i].Add<BoxCollider>(c => c.isTrigger = true);
            Text("Label", wires[i], "1/" + parts[i], 0, 0, -0.1f);
            float value = 1f / parts[i];
            wires[i].Add<G1WireDrag>(w => w.wireValue = value);
        }
        // two of a wire connect into the wire twice as long; one is cut into two half as long
        int[,] connections = { { 2, 0 }, { 4, 1 }, { 6, 2 }, { 8, 3 }, { 9, 4 } };
        for (int i = 0; i < connections.GetLength(0); i++)
        {
            wires[connections[i, 0]].GetComponent<G1WireDrag>().connect = wires[connections[i, 1]];
            wires[connections[i, 1]].GetComponent<G1WireDrag>().cut = wires[connections[i, 0]];
        }

        GameObject fuse = Prefab(Obj("Fuse", null));
        fuse.Add<LineRenderer>(l =>
        {
            l.positionCount = 2;
            l.SetPosition(0, new Vector3(-18, 1, -0.5f));
            l.SetPosition(1, new Vector3(-17, 1, -0.5f));
        });
        for (int i = 0; i < 3; i++) Sprite("Knot", fuse);
        GameObject fire = Prefab(Sprite("Fire", null));
        fire.Add<G1Fuse>();

        GameObject[] grayOuts = new GameObject[names.Length];
        float[] grayValues = new float[names.Length];
        for (int i = 0; i < names.Length; i++)
        {
            grayOuts[i] = Prefab(Sprite("Gray Out " + names[i], null));
            grayValues[i] = 1f / parts[i];
        }

        GameObject spawns = Obj("Spawn Positions");
        for (int i = 0; i < names.Length; i++) Obj(names[i], spawns, 7, 6.75f - i * 1.5f, -1);
        GameObject cutConnect = Obj("Connect Cut", null, 3, -8).Hide();
        Parts.Labelled(Button("Connect", cutConnect, -2, 0, "ConnectCut", cam, "Connect").Size(3, 1), 38);
        Parts.Labelled(Button("Cut", cutConnect, 2, 0, "ConnectCut", cam, "Cut").Size(3, 1), 39);

        cam.Add<G1Stage1Settings>(s =>
        {
            s.TextFileName = "Game1";
            s.NumberOfColumns = 6;
            s.topicKey = "fractions_wire_lengths";
            s.tutorials = Parts.Tutorials(new[] { 52 }, new[] { 53 }, new[] { 54 }, new[] { 55, 56 });
            s.textPopUp = popUp;
            s.wireQuestions = board;
            s.fuse = fuse;
            s.fusefire = fire;
            s.questions = new GameObject[5];
            s.qText = Prefab(Text("Question", null, ""));
            s.wires = wires;
            s.dragables = Obj("Wires");
            s.spawnPositions = spawns;
            s.fillers = Obj("Fillers");
            s.grayOuts = grayOuts;
            s.grayValues = grayValues;
            s.cutconnect = cutConnect;
            s.helpMenu = Parts.Help(cam, 50);
            s.worksheetMenu = Parts.Worksheet(cam, "Game1", 6);
        });
    }
}
