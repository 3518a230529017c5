/*
 * Tests for the Game4 scene, where fraction questions about track pieces are answered on a keypad
 * and track is then laid on a grid for a train. Begin loads the scene, runs any extra commands
 * (such as a key that jumps to a later stage) and caches Game4Settings for the assertions. Answer
 * reads the newest question text, works out the value and turns it into the digits to type; Type
 * presses them. Way finds a path over the grid by breadth-first search, Cell turns a grid position
 * into a click, and RunToNextQuestion starts the train and waits for what follows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using TMPro;
using UnityEngine;
using Xunit;

public class Game4Tests : Play
{
    /// <summary>
    /// Read by every test; set by Begin only after the commands have run, so stage jumps are
    /// already in effect.
    /// </summary>
    Game4Settings settings;

    void Begin(params string[] commands)
    {
        Start("Game4");
        Run("wait 0.1");
        Run(commands);
        settings = Find("Main Camera").GetComponent<Game4Settings>();
    }

    // The newest of the question's objects in Junk, as a host path
    string Newest(string name) => "Junk/" + Find("Junk").transform.Cast<Transform>().Last(t => t.name == name).GetSiblingIndex();
    /// <summary>
    /// Unity's Vector3 == compares approximately; on failure the actual position is reported.
    /// </summary>
    static void At(GameObject go, float x, float y, float z) => Assert.True(go.transform.position == new Vector3(x, y, z), go.transform.position.ToString());
    /// <summary>
    /// Questions are drawn with TEXDraw3D and read from it; other objects fall back to TMP_Text.
    /// </summary>
    string Text(string path) => Find(path).GetComponent<TEXDraw3D>()?.text ?? Find(path).GetComponent<TMP_Text>().text;

    static double Value(string term)
    {
        // Takes a whole number, a \frac{n}{d}, or both: "2 \frac{1}{4}" gives 2.25 and "3" gives
        // 3. A term that does not match, including an empty one, gives 0.
        Match m = Regex.Match(term, @"^(\d+)? ?(?:\\frac\{(\d+)\}\{(\d+)\})?$");
        double whole = m.Groups[1].Success ? int.Parse(m.Groups[1].Value) : 0;
        return m.Groups[2].Success ? whole + double.Parse(m.Groups[2].Value) / double.Parse(m.Groups[3].Value) : whole;
    }

    // What to type: the question worked out, less the whole shown, over the denominator shown
    string Answer()
    {
        string q = Text(Newest("Question(Clone)")), pad = Newest("Keypad(Clone)");
        // Two question shapes: "? \times X = N" solves to N / X, and "A op B" is computed with ÷,
        // + or -. For "\frac{1}{2} ÷ 4" the value is 0.125.
        Match m = Regex.Match(q, @"^\? \\times (.+) = (\d+)$");
        Match sum = Regex.Match(q, @"^(.+) ([÷+-]) (.+)$");
        double value = m.Success ? Value(m.Groups[2].Value) / Value(m.Groups[1].Value)
            : sum.Groups[2].Value == "÷" ? Value(sum.Groups[1].Value) / Value(sum.Groups[3].Value)
            : Value(sum.Groups[1].Value) + (sum.Groups[2].Value == "+" ? 1 : -1) * Value(sum.Groups[3].Value);
        // When button 13 is hidden the keypad takes a whole number. Otherwise the whole shown on
        // 12 (0 if it does not parse) is taken away and the rest is scaled by the denominator on
        // 13/1. For 0.125 over 8 that gives "1".
        if (!Find(pad + "/13").activeSelf) return Math.Round(value).ToString();
        double whole = double.TryParse(Text(pad + "/12"), out double w) ? w : 0;
        return Math.Round((value - whole) * double.Parse(Text(pad + "/13/1"))).ToString();
    }

    void Type(string answer)
    {
        string pad = Newest("Keypad(Clone)");
        foreach (char c in answer) Run("click " + pad + "/" + c);
        Run("click " + pad + "/Submit");
    }

    /// <summary>
    /// ToDictionary throws if two cells share a gridPos.
    /// </summary>
    Dictionary<Vector2, Game4Grid> Cells() => Find("Background/1").GetComponentsInChildren<Game4Grid>().ToDictionary(c => c.gridPos);
    static string Cell(Vector2 p) => "click Background/1/Grid(Clone)/Cell " + p.x + " " + p.y;

    // The shortest way from the start to the end around the scenery and the trap
    List<Vector2> Way()
    {
        Dictionary<Vector2, Game4Grid> cells = Cells();
        // The search starts at (0, 3); the (-1, -1) entry marks that start as having no
        // predecessor.
        Dictionary<Vector2, Vector2> from = new Dictionary<Vector2, Vector2> { [new Vector2(0, 3)] = new Vector2(-1, -1) };
        Queue<Vector2> next = new Queue<Vector2>(from.Keys);
        Vector2[] steps = { new Vector2(1, 0), new Vector2(-1, 0), new Vector2(0, 1), new Vector2(0, -1) };
        while (next.Count > 0)
        {
            Vector2 at = next.Dequeue();
            foreach (Vector2 p in steps.Select(s => at + s))
                if (cells.TryGetValue(p, out Game4Grid c) && !from.ContainsKey(p) && (c.end || !c.hasObject && !c.sandTrap)) { from[p] = at; next.Enqueue(p); }
        }
        List<Vector2> way = new List<Vector2>();
        // Walks back from the cell before the end at (11, 3) and stops at the start, so the list
        // holds only the cells between them, in order. If the end cannot be reached, the lookup
        // throws.
        for (Vector2 p = from[new Vector2(11, 3)]; p != new Vector2(0, 3); p = from[p]) way.Insert(0, p);
        return way;
    }

    void RunToNextQuestion()
    {
        Run("click Run");
        // Polls for at most 20 × 0.5 s = 10 s, stopping early once a new keypad or a pop-up
        // appears.
        for (int i = 0; i < 20 && !Find("Junk").transform.Cast<Transform>().Any(t => t.name == "Keypad(Clone)") && !Find("Pop Up(Clone)"); i++) Run("wait 0.5");
    }

    [Fact]
    public void TheTrackAddsUpToTheWholeOnTheBarrierAndTheKeypadChecksTheAnswer()
    {
        Begin();
        Assert.Matches(@"^\\frac\{\d+\}\{\d+\} ÷ \d+$", Text("Junk/0"));
        // Number of pieces that make one whole: a wireValue of 0.25 gives 4.
        int pieces = (int)Math.Round(1 / Find("Junk/2").GetComponent<Game4TrackDrag>().wireValue);
        for (int i = 0; i < pieces; i++) Run("drag Junk/2 Background/0/1");
        Assert.Equal(pieces, Find("Background/0/1").transform.childCount);
        Assert.Equal(1, settings.total, 3);
        // One piece beyond a whole is refused: the count stays the same and a "too much track"
        // pop-up appears.
        Run("drag Junk/2 Background/0/1");
        Assert.Equal(pieces, Find("Background/0/1").transform.childCount);
        Assert.Equal("too much track", Run("show Pop Up(Clone)").Split('"')[1]);
        // Dragging a piece off the barrier removes it, and the total drops by one piece's share.
        Run("drag Background/0/1/0 0 -8");
        Assert.Equal(pieces - 1, Find("Background/0/1").transform.childCount);
        Assert.Equal(1 - 1f / pieces, settings.total, 3);

        string answer = Answer();
        // Appending a digit makes the answer wrong for the check on the next line.
        Type(answer + "1");
        Assert.Equal((0, 1), (settings.numCorrect, settings.numIncorrect));
        Run("click Junk/1/Clear");
        Type(answer);
        Assert.Equal((1, 1), (settings.numCorrect, settings.numIncorrect));
        Assert.InRange(settings.answeredTopics[0].average_ans_time, 0, settings.timer / 2);
        Assert.True(settings.canyonTrack.activeSelf);
        Assert.DoesNotContain(log, l => l.StartsWith("Exception"));
    }

    [Fact]
    public void ATrackFromStartToEndAwayFromTheTrapRunsTheTrainAndFiveQuestionsEndTheStage()
    {
        Begin("wait 1");
        Type(Answer());
        Run("wait 4.7");
        At(settings.train, -16, -1.17f, -0.1f);
        At(settings.background, -32, 0, 0);
        Dictionary<Vector2, Game4Grid> cells = Cells();
        Game4Grid trap = cells.Values.Single(c => c.sandTrap);
        Match said = Regex.Match(Text("Junk/0"), @"^Avoid building on the square (.+) the (\w+)\.$");
        Vector2 side = new Dictionary<string, Vector2> { ["to the left of"] = new Vector2(-1, 0), ["to the right of"] = new Vector2(1, 0), ["above"] = new Vector2(0, 1), ["below"] = new Vector2(0, -1) }[said.Groups[1].Value];
        // The trap lies on the named side of the scenery object, so the object sits at the trap's
        // position minus that side; for "to the left of the rock" the rock is one cell to the
        // right of the trap.
        Assert.Equal(said.Groups[2].Value + "(Clone)", cells[trap.gridPos - side].transform.GetChild(0).name);

        List<Vector2> way = Way();
        // Clicking a free cell lays a piece and clicking it again removes it, leaving the cell
        // with no children.
        Run(Cell(way[0]));
        Assert.True(cells[way[0]].isTrack);
        Assert.Equal(2, settings.trackOrder.Count);
        Run(Cell(way[0]));
        Assert.False(cells[way[0]].isTrack);
        Assert.Equal(0, cells[way[0]].transform.childCount);
        foreach (Vector2 p in way.Take(way.Count - 1)) Run(Cell(p));
        Assert.False(settings.runButton.activeSelf);
        // The run button appears only after the last path cell is laid, here together with a piece
        // on the trap.
        Run(Cell(way.Last()), Cell(trap.gridPos));
        Assert.True(settings.runButton.activeSelf);
        Run("click Run", "wait 1");
        // With track on the trap, running leaves the train at its start and the run button
        // visible.
        Assert.True(settings.runButton.activeSelf);
        At(settings.train, -16, -1.17f, -0.1f);
        Run(Cell(trap.gridPos));
        Assert.Equal(way.Count + 2, settings.trackOrder.Count);
        RunToNextQuestion();
        At(settings.train, -16, -1.17f, -0.1f);
        Assert.Equal(1, settings.wiresAnswered);
        Assert.Matches(@"÷", Text("Junk/0"));

        // The other four questions each repeat answering, laying track and running, which reaches
        // the five that end the stage.
        for (int i = 1; i < 5; i++)
        {
            Type(Answer());
            Run("wait 4.7");
            foreach (Vector2 p in Way()) Run(Cell(p));
            RunToNextQuestion();
        }
        Assert.Equal(5, settings.wiresAnswered);
        Assert.Equal("LEVEL COMPLETE!", Run("show Pop Up(Clone)").Split('"')[1]);
        Assert.DoesNotContain(log, l => l.StartsWith("Exception"));
    }

    [Fact]
    public void EveryCanyonGetsItsFourSceneryObjectsWhenFewCellsAreFree()
    {
        Begin("wait 1");
        // Marks every prefab cell above row 1 as taken, so that only rows 0 and 1 are free; the
        // first four scenery objects must still all be placed, in row 1.
        foreach (Game4Grid cell in settings.gridPrefab.GetComponentsInChildren<Game4Grid>(true)) cell.hasObject |= cell.gridPos.y > 1;
        Type(Answer());
        Run("wait 4.7");
        Assert.Equal(settings.scenery.Take(4).Select(o => o.name + "(Clone)"), settings.objects.Take(4).Select(o => o.name));
        Assert.All(settings.objects.Take(4), o => Assert.Equal(1, o.transform.parent.GetComponent<Game4Grid>().gridPos.y));
        Assert.True(Cells().Values.Single(c => c.sandTrap));
    }

    [Fact]
    public void TheLaterStagesAskOnlyTheirOwnQuestionsAndTakeTheirAnswers()
    {
        foreach (string stage in new[] { "2", "3" })
        {
            // The key press jumps to that stage before the settings are cached.
            Begin("key [" + stage + "]");
            // The quests loaded must match the text rows of that stage one for one.
            Assert.Equal(settings.text.Count(row => row[0] == stage), settings.quests.Count);
            Type(Answer());
            Assert.Equal(1, settings.numCorrect);
            Assert.DoesNotContain(log, l => l.StartsWith("Exception"));
        }
    }
}
