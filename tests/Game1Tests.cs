/*
 * Plays Game 1 from its scene through the text commands passed to Run. A wire is dragged onto a
 * board by its shelf index, and the board is then checked by clicking child 2 × board of Fillers.
 * Solve works out answers from the lengths on the scene's shelf and the board's rule, so the tests
 * follow the sheet instead of fixed answers. BlowUpStage checks empty boards to move on to later
 * stages, and the last two tests check the state of those stages.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

public class Game1Tests : Play
{
    /// <summary>
    /// Looked up anew on each use, so it follows the camera of whichever scene is loaded at the
    /// time.
    /// </summary>
    static G1Stage1Settings Settings => Find("Main Camera").GetComponent<G1Stage1Settings>();
    static G1Questions Board(int i) => Settings.questions[i].GetComponent<G1Questions>();

    /// <summary>
    /// The distinct lengths on the shelf, longest first; the Stage 4 test compares this order, for
    /// example {0.5, 0.25, 0.125}.
    /// </summary>
    static float[] Wires() => Settings.dragables.GetComponentsInChildren<G1WireDrag>().Select(w => w.wireValue).Distinct().OrderByDescending(v => v).ToArray();

    /// <summary>
    /// "&gt;1" needs two or more wires and "&lt;3" fewer than three. An empty rule allows any
    /// count, and any other text must equal the count, so "2" holds only for 2 wires.
    /// </summary>
    static bool KeepsRule(string rule, int count) =>
        rule == ">1" ? count > 1 : rule == "<3" ? count < 3 : rule == "" || rule == count.ToString();

    /// <summary>
    /// Sorted ascending and joined with no separator, as G1WireDrag.Combination builds the key it
    /// looks up in dontDuplicate; two 0.25 wires give "0.250.25".
    /// </summary>
    static string Combination(IEnumerable<float> wires) => string.Concat(wires.OrderBy(v => v).Select(v => v.ToString()));

    // Wires of the right length for board i that keep its rule (or break it), not used before
    static List<float> Solve(int i, bool keepRule = true)
    {
        G1Questions board = Board(i);
        float[] values = Wires();
        List<float> found = null;
        // Depth-first over multisets: recursing with k rather than k + 1 lets a length repeat, and
        // starting at from keeps each multiset in one order. The search stops once something is
        // found, when the sum passes the target by more than 0.001, or at 13 wires.
        void Search(List<float> chosen, float sum, int from)
        {
            if (found != null || sum > board.totalRequired + 0.001f || chosen.Count > 12) return;
            // Within 0.001 counts as equal, the tolerance G1WireDrag uses, since thirds don't add
            // up exactly in floats. A match with the wrong rule outcome or an already used
            // combination is dropped, and the other branches go on.
            if (Mathf.Abs(sum - board.totalRequired) <= 0.001f)
            {
                if (KeepsRule(board.wiresNeeded, chosen.Count) == keepRule && !Settings.dontDuplicate.Contains(Combination(chosen))) found = new List<float>(chosen);
                return;
            }
            for (int k = from; k < values.Length; k++)
            {
                chosen.Add(values[k]);
                Search(chosen, sum + values[k], k);
                chosen.RemoveAt(chosen.Count - 1);
            }
        }
        Search(new List<float>(), 0, 0);
        // Null when nothing qualifies; the Stage 2 test then checks the board with no wires.
        return found;
    }

    void Drop(float wire, int board)
    {
        // The shelf index of the first wire of that length, matched by exact float equality, so
        // callers must pass the very values the wires hold.
        int index = Settings.dragables.GetComponentsInChildren<G1WireDrag>().ToList().FindIndex(w => w.wireValue == wire);
        // Dropping on the collider's centre lets G1WireDrag's OnTriggerEnter take the board as its
        // question; invariant formatting keeps a decimal point in the command whatever the
        // culture.
        Vector3 at = Board(board).GetComponent<BoxCollider>().bounds.center;
        Run(string.Format(CultureInfo.InvariantCulture, "drag Wires/{0} {1} {2}", index, at.x, at.y));
    }

    void Answer(int board, List<float> wires)
    {
        foreach (float wire in wires) Drop(wire, board);
        // Board i's switch is child 2 × i of Fillers, so board 3 is Fillers/6.
        Run("click Fillers/" + 2 * board);
    }

    // Presses every switch with no wire, so that each board blows up, until the stage ends
    void BlowUpStage(int boards)
    {
        // b % 5 cycles over the five boards, and after each five it waits 1.2 s, the same wait the
        // first test makes before checking the newly dealt boards.
        for (int b = 0; b < boards; b++)
        {
            Run("click Fillers/" + 2 * (b % 5));
            if (b % 5 == 4) Run("wait 1.2");
        }
        Run("wait 2");
    }

    [Fact]
    public void Stage1LightsRightBoardsRefusesAUsedCombinationAndDealsFiveMore()
    {
        // started where the decimal separator is a comma, the sheet's lengths read the same
        CultureInfo culture = CultureInfo.CurrentCulture;
        CultureInfo.CurrentCulture = new CultureInfo("nl-NL");
        try { Start("Game1"); Run("wait 0.1"); }
        finally { CultureInfo.CurrentCulture = culture; }
        Assert.Equal(0, Settings.stage);
        // Boards 0 and 4 both need 0.5 with fewer than three wires, which the duplicate check
        // below relies on.
        Assert.Equal(new object[] { 0.5f, "<3" }, new object[] { Board(0).totalRequired, Board(0).wiresNeeded });
        Assert.Equal(new object[] { 0.5f, "<3" }, new object[] { Board(4).totalRequired, Board(4).wiresNeeded });

        Answer(0, new List<float> { 0.5f });
        Assert.True(Board(0).completed);
        Assert.Contains(Settings.fillers.transform.Cast<Transform>(), t => t.name == "Light(Clone)");
        // 0.5 alone on board 4 would repeat the combination "0.5" already used on board 0, so it
        // is refused and the total stays 0.
        Drop(0.5f, 4);
        Assert.Equal("You've already made this combination, try another one", Settings.popUp.GetComponent<TMPro.TextMeshPro>().text);
        Assert.Equal(0, Board(4).total);
        Answer(4, new List<float> { 0.25f, 0.25f });
        Drop(0.2f, 2);
        Drop(0.2f, 2);
        // The test expects two 0.2 wires on board 2 to be wrong: bulb2 breaks, and this is the one
        // incorrect answer counted later.
        Run("click Fillers/4");
        Assert.Equal("Broken Bulb", GameObject.Find("bulb2").GetComponent<SpriteRenderer>().sprite.name);
        Answer(1, Solve(1));
        // Kept to show that, after the wait, board 3 is a new object once all five boards are
        // checked.
        GameObject first = Settings.questions[3];
        Answer(3, Solve(3));
        Run("wait 1.2");

        Assert.Equal(new[] { 4, 1 }, new[] { Settings.numCorrect, Settings.numIncorrect });
        Assert.Equal(new[] { 5, 4 }, new[] { Settings.answeredTopics[0].num_asked, Settings.answeredTopics[0].num_correct });
        Assert.NotEqual(first, Settings.questions[3]);
        Assert.Contains(1f / 3, Wires());
        Assert.DoesNotContain(0.5f, Wires());
    }

    [Fact]
    public void BoardsThatBreakTheirWireRuleBlowUpAtTheRightLengthAndFiveEndStage2()
    {
        Start("Game1");
        Run("wait 0.1", "key [2]", "wait 0.1");
        Assert.Equal(1, Settings.stage);
        for (int i = 0; i < 5; i++)
        {
            // A right-length set that breaks the board's rule, or, when there is none, an empty
            // board.
            List<float> wires = Solve(i, keepRule: false) ?? new List<float>();
            Answer(i, wires);
            Assert.True(Board(i).completed);
        }
        Assert.Equal(0, Settings.numCorrect);
        Assert.InRange(Settings.answeredTopics[0].average_ans_time, 0, Settings.timer / 5);
        Run("wait 1.1");
        Assert.Equal("LEVEL COMPLETE!", Settings.popUp.GetComponent<TMPro.TextMeshPro>().text);
    }

    [Fact]
    public void Stage3FusesBurnToTheBulbsAndCheckThemByThemselves()
    {
        Start("Game1");
        Run("wait 0.1");
        BlowUpStage(10);
        // Ten boards end stage 1 and five end stage 2, leaving stage index 2.
        BlowUpStage(5);
        Assert.Equal(2, Settings.stage);
        G1Fuse[] fuses = Object.FindObjectsOfType<G1Fuse>();
        int wrong = Settings.numIncorrect;
        Assert.Equal(5, fuses.Length);
        Answer(0, Solve(0));
        // Forty seconds lets every fuse burn out; the four unanswered boards then count as wrong,
        // and five new fuses are dealt.
        Run("wait 40");
        Assert.All(fuses, f => Assert.True(f == null));
        Assert.Equal(new[] { 1, wrong + 4 }, new[] { Settings.numCorrect, Settings.numIncorrect });
        Assert.Equal(5, Object.FindObjectsOfType<G1Fuse>().Length);
        Assert.Single(Settings.answeredTopics);
    }

    [Fact]
    public void Stage4ConnectAndCutMakeNewWiresFromTheSelectedOne()
    {
        Start("Game1");
        Run("wait 0.1");
        BlowUpStage(10);
        BlowUpStage(5);
        BlowUpStage(10);
        Assert.Equal(3, Settings.stage);
        Assert.Equal(new[] { 0.25f }, Wires());
        // Connect and Cut act on the wire clicked just before them, and from 0.25 alone they add
        // 0.5 and 0.125.
        Run("click Wires/0", "click Connect Cut/Connect", "click Wires/0", "click Connect Cut/Cut", "click Wires/0", "click Connect Cut/Connect");
        Assert.Equal(new[] { 0.5f, 0.25f, 0.125f }, Wires());
        Assert.Equal(3, Settings.dragables.transform.childCount);
        GennericTutorial tutorial = Settings.tutorials.transform.GetChild(3).GetComponent<GennericTutorial>();
        Assert.Equal(new[] { false, true }, tutorial.stages.Select(t => t.stageObjects[0].activeSelf));
        Answer(4, Solve(4));
        Assert.True(Board(4).completed);
        Assert.Equal(1, Settings.numCorrect);
    }
}
