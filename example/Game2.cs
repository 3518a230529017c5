using System.Linq;
using TMPro;
using UnityEngine;
using static Make;

// Game2: chimneys. Five stands at the bottom left, the chimneys on the shelf at the bottom right; a
// click on the move area flies the drone there, Pick Up / Drop carries a chimney. Stage 3: boards of
// equation boxes with digit and sign pieces, and of fraction boxes with their pieces
static class Game2
{
    public static void Layout()
    {
        GameObject cam = Parts.MainCamera();

        // a stand: 0 its label (0 the numerator, inactive, with 0 the denominator; 1 the whole), which
        // the settings move off the stand or destroy, so that the stand's children are its chimneys
        GameObject stand = Prefab(Sprite("Stand", null));
        stand.Add<BoxCollider>(c => c.size = new Vector3(2, 1, 2));
        GameObject label = Obj("Label", stand, 0, -1.2f);
        Text("Denominator", Text("Numerator", label, "", 0, 0.4f).Hide(), "", 0, -0.8f);
        Text("Whole", label, "");
        stand.Add<Game2Question>(q => { q.stands = new[] { new Sprite("Stand") }; q.stageNum = new bool[3]; });

        // a chimney, its pivot at the bottom (2 units a whole as the settings scale it): 0 the numerator
        // (0 the line, 1 the denominator, 2 the whole), 1 its top, where the next one stands. Its collider is
        // thin in z: at the drone's z on the shelf (-1), behind it once on a stand (-0.6), so Pick Up over a
        // stand reaches the stand
        GameObject chimney = Prefab(Sprite("Chimney", null));
        chimney.Add<BoxCollider>(c => { c.center = new Vector3(0, 0.5f, 0); c.size = new Vector3(1, 1, 0.2f); c.isTrigger = true; });
        chimney.Add<Rigidbody>(r => r.useGravity = false);
        chimney.Add<Game2Chimney>();
        GameObject number = Text("Numerator", chimney, "", 0, 0.6f, -0.1f).Size(0.5f, 0.5f);
        Text("Line", number, "-", 0, -0.5f);
        Text("Denominator", number, "", 0, -1);
        Text("Whole", number, "", -1, -0.5f);
        Obj("Top", chimney, 0, 1);

        // the drone (0 its body; 1 the chimney it carries), the move area in front of all but the buttons,
        // and the Pick Up / Drop button above it
        GameObject drone = Sprite("Drone", null, 0, 4, -1);
        Sprite("Body", drone);
        GameObject moveArea = Obj("Move Area", null, 0.5f, 1, -3).Size(31, 10);
        moveArea.Add<BoxCollider>();
        GameObject pickUp = Button("Pick Up", null, 14.5f, 6.8f, "GrabDrop", moveArea).Size(3, 1);
        TextMeshPro pickUpText = Text("Label", pickUp, "Pick Up", 0, 0, -0.1f).GetComponent<TextMeshPro>();
        moveArea.Add<Game2Drone>(d => { d.drone = drone; d.speed = 20; d.buttonText = pickUpText; });

        // stage 3, equations: 0 the pieces 0-9, - and =; 1 the equations: 0-2 their boxes (for a, b, c, d,
        // e, f, - and =, in a row as c/d - a/b = e/f), 3-5 their questions (0 c, 1 d, 2 -, 3 a, 4 b)
        GameObject s3p1 = Prefab(Obj("Equations Board"));
        GameObject pieces = Obj("Pieces", s3p1, 1.75f, -8.5f);
        string signs = "0123456789-=";
        for (int i = 0; i < signs.Length; i++) Piece(Sprite("Piece", pieces, -12 + 2 * i, 0), signs[i].ToString()).Add<Game2Stage3Drag>();
        GameObject equations = Obj("Equations", s3p1, 1.75f);
        int[] slots = { 3, 4, 0, 1, 6, 7, 2, 5 };
        for (int i = 0; i < 3; i++)
        {
            GameObject row = Obj("Equation " + (i + 1), equations, 0, 6 - 3 * i);
            for (int j = 0; j < 8; j++) Piece(Sprite("Box 92", row, -7.5f + 1.5f * slots[j], 0), "").Add<Game2Stage3Box>();
        }
        for (int i = 0; i < 3; i++)
        {
            GameObject question = Obj("Question " + (i + 1), equations, -13, 6 - 3 * i);
            string[] names = { "C", "D", "Minus", "A", "B" };
            float[] x = { 0, 0, 1, 2, 2 }, y = { 0.4f, -0.4f, 0, 0.4f, -0.4f };
            for (int j = 0; j < 5; j++) Text(names[j], question, j == 2 ? "-" : "", x[j], y[j]);
        }

        // stage 3, fractions: 0 the board (0 the boxes over the stands, box i taking piece i; 1 the pieces;
        // 2 the title), each box and piece 0 a whole and 1 a fraction (0 numerator, 1 denominator)
        GameObject s3p2 = Prefab(Obj("Fractions Board"));
        GameObject board = Obj("Board", s3p2, 1.75f);
        GameObject boxes = Obj("Boxes", board), drags = Obj("Pieces", board);
        for (int i = 0; i < 4; i++)
        {
            int n = i;
            GameObject box = Fraction(Sprite("Box 107", boxes, -14 + 3.5f * i, 5));
            box.Add<BoxCollider>();
            box.Add<Game2pt2Box>(b => b.boxNum = n);
            GameObject piece = Fraction(Sprite("Piece", drags, 12, 7 - 2 * i));
            piece.Add<BoxCollider>(c => { c.size = new Vector3(0.5f, 0.5f, 1); c.isTrigger = true; });
            piece.Add<Game2pt2Drag>();
        }
        Obj("Title", board, 0, 7.5f).Add<TEXDraw3D>();

        cam.Add<Game2Settings>(s =>
        {
            s.TextFileName = "Game2";
            s.NumberOfColumns = 7;
            s.topicKey = "fractions_chimneys";
            s.tutorials = Parts.Tutorials(new[] { 72, 73, 74, 75 }, new[] { 75, 73, 74, 77 }, new[] { 76, 77 });
            s.textPopUp = Parts.PopUp();
            s.wireQuestions = stand;
            s.items = Obj("Items");
            s.pipe = chimney;
            s.questions = new GameObject[5];
            s.qText = Text("Question", null, "", -4, 8.5f);
            s.helpMenu = Parts.Help(cam, 70);
            s.worksheetMenu = Parts.Worksheet(cam, "Game2", 7);
            s.steamSmoke = Prefab(Sprite("Smoke", null));
            s.drone = drone;
            s.moveArea = moveArea;
            s.dragdrop = pickUp;
            s.s3p1 = s3p1;
            s.s3p2 = s3p2;
            // a colour for each denominator up to 12
            s.chimneyColours = Enumerable.Range(0, 13).Select(d => new Color(d / 12f, 1 - d / 12f, 0.5f)).ToArray();
            s.whitecircle = Prefab(Sprite("Circle", null));
        });
    }

    // A box or piece of the equations: a collider (a small trigger for a piece) and 0 its text
    static GameObject Piece(GameObject go, string text)
    {
        go.Add<BoxCollider>(c => { if (text != "") { c.size = new Vector3(0.5f, 0.5f, 1); c.isTrigger = true; } });
        Text("Text", go, text, 0, 0, -0.1f);
        return go;
    }

    static GameObject Fraction(GameObject go)
    {
        Text("Whole", go, "", -0.6f, 0, -0.1f);
        GameObject fraction = Obj("Fraction", go, 0, 0, -0.1f);
        Text("Numerator", fraction, "", 0, 0.3f);
        Text("Denominator", fraction, "", 0, -0.3f);
        return go;
    }
}
