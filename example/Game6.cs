using UnityEngine;
using static Make;

// Game6: the maze. The map is 15 x 11 squares of 1.7 from bottomLeft, made by the settings; walls,
// crates and power-ups have no collider, so a click on a square beside the robot walks it there.
// A crate's question shows on the panel at the right, whose four answers drop bombs of four colours.
static class Game6
{
    static readonly string[] colours = { "Red", "Blue", "Green", "Yellow" };

    public static void Layout()
    {
        GameObject cam = Parts.MainCamera();
        Camera mapCam = Obj("Map Camera", null, 0, 0, -10).Add<Camera>();
        Vector3 bottomLeft = new Vector3(-11.9f, -8.5f, 0);

        // the robot's pivot is at its feet, 1.5 below its middle (Update aims from its middle); square (1, 1)
        GameObject robot = Sprite("Robot", null, bottomLeft.x + 1.7f, bottomLeft.y + 1.7f - 1.5f, -0.5f);
        robot.Add<Animator>();

        GameObject crate = Prefab(Sprite("Crate", null));
        crate.Add<Level6Question>(q => q.questionSprites = new[] { new Sprite("Crate"), new Sprite("Cracked Crate") });
        GameObject[] bombs = new GameObject[colours.Length];
        for (int i = 0; i < colours.Length; i++) bombs[i] = Prefab(Sprite(colours[i] + " Bomb", null));

        // the question panel: 0 the question, 1-4 the answers (0 text, 1 fraction: 0 numerator,
        // 1 denominator, 2 line, 3 whole), 5 the panel behind them; made at (0, 0, -1)
        GameObject question = Prefab(Obj("Question"));
        Text("Text", question, "", 13.6f, 5.5f);
        for (int i = 0; i < 4; i++)
        {
            GameObject answer = Button(colours[i] + " Answer", question, 13.6f, 3 - 2.5f * i, "Fire", cam, "", i.ToString(), "").Size(4, 2);
            Text("Text", answer, "", 0, 0, -0.1f);
            GameObject fraction = Obj("Fraction", answer).Hide();
            Text("Numerator", fraction, "", 0.1f, 0.25f, -0.1f);
            Text("Denominator", fraction, "", 0.1f, -0.25f, -0.1f);
            Sprite("Line", fraction, 0.1f, 0, -0.1f).Size(0.3f, 0.05f);
            Text("Whole", fraction, "", -0.2f, 0, -0.1f);
        }
        Sprite("Panel", question, 13.6f, -0.5f).Size(4.8f, 15).Add<BoxCollider>();

        GameObject tutorial = Parts.Tutorials(new[] { 152, 153, 154, 155 }).transform.GetChild(0).gameObject;
        tutorial.SetActive(true);

        cam.Add<Level6GameSettings>(s =>
        {
            s.TextFileName = "Game6";
            s.NumberOfColumns = 3;
            s.topicKey = "fractions_mixed";
            s.tutorial = tutorial.GetComponent<GennericTutorial>();
            s.questionTemplate = question;
            s.Qs = Obj("Crates");
            s.textPopUp = Parts.PopUp();
            s.helpMenu = Parts.Help(cam, 150);
            s.width = 15;
            s.height = 11;
            s.bottomLeft = bottomLeft;
            s.distanceBetween = 1.7f;
            s.wall = Prefab(Sprite("Wall", null));
            s.crate = crate;
            s.bomb = bombs;
            s.explosions = Prefab(Sprite("Explosion", null));
            s.speedBoost = Prefab(Sprite("Speed Boost", null));
            s.radBoost = Prefab(Sprite("Radius Boost", null));
            s.exploColors = new[] { Color.red, Color.blue, Color.green, Color.yellow };
            s.maxHP = 3;
            s.health = 3;
            s.robot = robot;
            s.roboGridPos = new Vector2(1, 1);
            s.mapCam = mapCam;
            s.healthBar = Sprite("Health Bar", null, -13.6f, 7);
            s.healthColours = new[] { new Sprite("Health 1"), new Sprite("Health 2"), new Sprite("Health 3") };
        });
    }
}
