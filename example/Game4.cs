using TMPro;
using UnityEngine;
using static Make;

// Game4: train tracks. A question with a keypad and a track to drag onto the barrier; after a right
// answer the train goes to the canyon, a grid of 12 x 6 cells from the start (0,3) to the end (11,3)
// where the player lays a track around the scenery and the hidden sand trap, then presses Run
static class Game4
{
    public static void Layout()
    {
        GameObject cam = Parts.MainCamera();

        // the background in two parts, each a screen wide: the town with the barrier, and the canyon
        GameObject background = Obj("Background");
        GameObject town = Sprite("Town", background, 0, 0, 5);
        GameObject canyonTrack = Sprite("Canyon Track", town, 8, -1.17f, -5).Hide();
        GameObject barrier = Sprite("tracks + objects_1 (12)", town, 0, 0, -6);
        barrier.Add<BoxCollider>(c => c.size = new Vector3(4, 3, 1));
        GameObject train = Sprite("Train", town, -16, -1.17f, -5.1f);
        Sprite("Canyon", background, 32, 0, 0);

        // a track a whole of 2 units at scale 1: 0 where the next one joins (as the drag's offsets
        // place it), 1 its label, where the pieces left join when one is taken off
        GameObject track = Prefab(Sprite("Track", null));
        track.Add<BoxCollider>(c => c.isTrigger = true);
        Obj("End", track, 2.17f, 0.73f, 0);
        Obj("Label", track, 1, 0, -0.1f).Add<TEXDraw3D>();
        track.Add<Game4TrackDrag>();

        // the cells, row by row (child 36 the start); the start and the end hold a track already
        GameObject grid = Prefab(Obj("Grid"));
        for (int y = 0; y < 6; y++)
            for (int x = 0; x < 12; x++)
            {
                GameObject cell = Obj("Cell " + x + " " + y, grid, -11 + 2 * x, -7.17f + 2 * y);
                cell.Add<BoxCollider>(c => c.size = new Vector3(2, 2, 1));
                bool ends = y == 3 && (x == 0 || x == 11);
                if (ends) Sprite("track", cell);
                cell.Add<Game4Grid>(g => { g.gridPos = new Vector2(x, y); g.hasObject = g.isTrack = ends; g.start = ends && x == 0; g.end = ends && x == 11; });
            }
        // rock, cactus, lake, tree, the sand trap (hidden by the code) and the track laid on a cell
        string[] sceneryNames = { "rock", "cactus", "lake", "tree", "sand trap", "track" };
        GameObject[] scenery = new GameObject[sceneryNames.Length];
        for (int i = 0; i < scenery.Length; i++) scenery[i] = Prefab(Sprite(sceneryNames[i], null));

        GameObject keypad = Prefab(Parts.Keypad(null, 0, 0));
        keypad.transform.GetChild(12).GetComponent<TextMeshPro>().text = "";
        GameObject run = Parts.Labelled(Button("Run", null, 13, -8, "Run", cam).Size(3, 1), 116).Hide();

        cam.Add<Game4Settings>(s =>
        {
            s.TextFileName = "Game4";
            s.NumberOfColumns = 3;
            s.topicKey = "fractions_division";
            s.tutorials = Parts.Tutorials(new[] { 112, 113, 114, 115 }, new[] { 112, 113, 114, 115 }, new[] { 112, 113, 114, 115 });
            s.textPopUp = Parts.PopUp();
            s.qText = Prefab(Obj("Question")).Add<TEXDraw3D>().gameObject;
            s.helpMenu = Parts.Help(cam, 110);
            s.worksheetMenu = Parts.Worksheet(cam, "Game4", 3);
            s.junk = Obj("Junk");
            s.background = background;
            s.speed = 0.5f;
            s.canyonTrack = canyonTrack;
            s.gridPrefab = grid;
            s.scenery = scenery;
            s.tracks = new[] { new Sprite("Straight"), new Sprite("Curve") };
            s.runButton = run;
            s.train = train;
            s.keypadPrefab = keypad;
            s.dragTrack = track;
        });
    }
}
