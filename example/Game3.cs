using UnityEngine;
using static Make;

// Game3: map journeys. A map for each stage: 0 the vehicle, then a path for each question (0 the line
// it drives along, 1 the road, 2 the obstacle); the question on top: 0 its text, 1 the keypad, 2-6 the
// number lines to 1 (halves, thirds, quarters, fifths, eighths), 7-10 those to 2 (halves to fifths),
// 11 Hint, 12 the bags, 13 the grid
static class Game3
{
    static readonly string[] obstacles = { "River", "Rockfall", "Fallen Tree", "Mud Pit" };

    public static void Layout()
    {
        GameObject cam = Parts.MainCamera();
        GameObject popUp = Parts.PopUp();

        GameObject question = Prefab(Obj("Map Question"));
        Text("Question", question, "", 0, 5.5f);
        Parts.Keypad(question, 13, -4.5f);
        // a number line: 0 the jump that Hint shows, 1 the zero, then a label for each part
        int[] parts = { 2, 3, 4, 5, 8, 2, 3, 4, 5 };
        string[] names = { "Halves", "Thirds", "Quarters", "Fifths", "Eighths" };
        for (int n = 0; n < parts.Length; n++)
        {
            bool toTwo = n > 4;
            float from = toTwo ? -13 : -9, marks = toTwo ? 2 * parts[n] : parts[n];
            GameObject line = Sprite(names[n % 5] + (toTwo ? " To 2" : ""), question).Hide();
            Obj("Jump", line).Hide().Add<LineRenderer>(l =>
            {
                l.positionCount = 2;
                l.SetPosition(0, new Vector3(from, 0, -0.2f));
                l.SetPosition(1, new Vector3(from, 0, -0.2f));
            });
            Text("Zero", line, "0", from, -0.8f);
            for (int p = toTwo ? 2 : 1; p <= marks; p++) Text("Mark", line, "", from - 2 * from * p / marks, -0.8f);
        }
        Parts.Labelled(Button("Hint", question, 9, -3, "Keypad", null, "Hint").Size(2.5f, 1), 37);
        // ten bags (0 the bar, 1 the numerator, 2 the denominator) and the bag of them all (3 times how many)
        GameObject bags = Obj("Bags", question, 0, -3.5f);
        for (int b = 0; b <= 10; b++)
        {
            GameObject bag = Sprite(b < 10 ? "Bag" : "All Bags", bags, b < 10 ? -9 + 2 * b : 0).Hide();
            Sprite("Bar", bag);
            Text("Numerator", bag, "1", 0, 0.5f);
            Text("Denominator", bag, "", 0, -0.5f);
            if (b == 10) Text("Times", bag, "", 1.5f);
        }
        // the grid: 0 the fraction across, 1 the fraction down, then the squares
        GameObject grid = Obj("Grid", question, -6, -0.5f).Hide();
        for (int f = 0; f < 2; f++)
        {
            GameObject fraction = Obj(f == 0 ? "Across" : "Down", grid, f == 0 ? 4.5f : -1.5f, f == 0 ? -5.8f : 0);
            Text("Numerator", fraction, "", 0, 0.5f);
            Text("Denominator", fraction, "", 0, -0.5f);
        }

        // each map a route of paths one unit long, the obstacle at the end of each
        GameObject[] maps = new GameObject[3];
        for (int m = 0; m < 3; m++)
        {
            maps[m] = Obj("Map " + (m + 1)).Hide();
            Sprite("Vehicle", maps[m], -14, -7);
            for (int p = 1; p <= (m == 0 ? 3 : 6); p++)
            {
                GameObject path = Obj("Path " + p, maps[m]);
                Vector3 start = new Vector3(-14.8f + 0.8f * p, -7 + 0.6f * ((p - 1) % 2)), end = new Vector3(-14 + 0.8f * p, -7 + 0.6f * (p % 2));
                Obj("Line", path).Add<LineRenderer>(l => { l.positionCount = 2; l.SetPosition(0, start); l.SetPosition(1, end); });
                Sprite("Road", path, end.x, end.y);
                Sprite("Obstacle", path, end.x, end.y);
            }
        }

        Sprite[] obstacleSprites = new Sprite[obstacles.Length];
        for (int i = 0; i < obstacles.Length; i++) obstacleSprites[i] = new Sprite(obstacles[i]);

        cam.Add<G3Stage1Settings>(s =>
        {
            s.TextFileName = "Game3";
            s.NumberOfColumns = 3;
            s.topicKey = "fractions_of_amounts";
            s.tutorials = Parts.Tutorials(new[] { 92, 93 }, new[] { 94, 93 }, new[] { 95, 93 });
            s.textPopUp = popUp;
            s.mapQuestions = question;
            s.junk = Obj("Junk");
            s.obstacleSprites = obstacleSprites;
            s.maps = maps;
            s.squareGrid = Prefab(Sprite("Square", null));
            s.helpMenu = Parts.Help(cam, 90);
            s.worksheetMenu = Parts.Worksheet(cam, "Game3", 3);
        });
    }
}
