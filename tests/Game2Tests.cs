using System;
using System.Linq;
using TMPro;
using UnityEngine;
using Xunit;
using static System.FormattableString;

// Game 2 (chimneys) from its scene: the drone carries chimneys from the shelf to the stands (stages 1
// and 2), pieces are dragged into the boxes of the stage 3 boards
public class Game2Tests : Play
{
    Game2Settings settings;
    float droneX;

    // Game2 at the given stage (as the keypad's SetStageNum does, before the first StartGame)
    void Begin(int stage)
    {
        Start("Game2");
        settings = Find("Main Camera").GetComponent<Game2Settings>();
        settings.SetStageNum(stage);
        Run("wait 0.1");
    }

    string PopUp => Find("Pop Up(Clone)").GetComponent<TextMeshPro>().text;
    Game2Question Stand(int i) => settings.questions[i].GetComponent<Game2Question>();
    /// <summary>
    /// Stands are 3.5 apart: stand 0 is at -14, stand 4 at 0.
    /// </summary>
    static float StandX(int i) => -14 + 3.5f * i;
    float ShelfX(float value) => Find("Items").GetComponentsInChildren<Game2Chimney>().First(c => Math.Abs(c.wireValue - value) < 0.001f).transform.position.x;

    void Fly(float x)
    {
        // The wait assumes a flight speed of 20 units a second plus a 0.05 s margin, e.g. 0 to -14
        // waits 0.75 s. droneX starts at 0.
        Run(Invariant($"click {x} 2"), Invariant($"wait {Math.Abs(x - droneX) / 20 + 0.05f}"));
        droneX = x;
    }

    // Pick Up over x, Drop over a stand; landed lets it fall onto the stand
    void Carry(float x, int stand, bool landed = false)
    {
        Fly(x);
        Run("click Pick Up");
        Fly(StandX(stand));
        // The same button drops while carrying; its label reads "DrOp" then.
        Run("click Pick Up");
        // 1.2 s lets the chimney fall and be checked before the pop-up or completion is asserted.
        if (landed) Run("wait 1.2");
    }

    [Fact]
    public void Stage1DroneFillsStandsRefusesTooMuchAndRepeatsAndFiveClearTheBoard()
    {
        Begin(1);
        // five stands of 1 whole, the chimneys 1/4 to 4/4 on the shelf
        Fly(ShelfX(1));
        Assert.Equal(ShelfX(1), Find("Drone").transform.position.x, 3);
        Run("click Pick Up");
        Assert.Equal("DrOp", Find("Pick Up/Label").GetComponent<TextMeshPro>().text);
        Fly(StandX(0));
        Run("click Pick Up", "wait 1.2");
        Assert.True(Stand(0).completed);
        Assert.Equal(1, settings.numCorrect);

        // A single whole repeats stand 0's combination.
        Carry(ShelfX(1), 1, true);
        Assert.Equal("Please make another combination", PopUp);
        Assert.Equal(0, Stand(1).transform.childCount);
        Carry(ShelfX(0.75f), 1);
        // 0.75 + 0.5 exceeds the whole, so the half is refused and the total stays 0.75.
        Carry(ShelfX(0.5f), 1, true);
        Assert.Equal("too much chimney", PopUp);
        Assert.Equal(0.75f, Stand(1).total, 3);
        Carry(ShelfX(0.25f), 1, true);
        Assert.True(Stand(1).completed);

        // a half taken back from stand 2 goes to stand 3
        Carry(ShelfX(0.5f), 2, true);
        // Pick Up over a filled stand takes its chimney back.
        Fly(StandX(2));
        Run("click Pick Up");
        Assert.Equal(0, Stand(2).transform.childCount);
        Fly(StandX(3));
        Run("click Pick Up", "wait 1.2");
        Assert.Equal(0.5f, Stand(3).total, 3);
        Carry(ShelfX(0.5f), 2);
        Carry(ShelfX(0.5f), 2);
        // Stand 3 already holds the half moved there, so a second half repeats stand 2's 1/2+1/2.
        Carry(ShelfX(0.5f), 3, true);
        Assert.Equal("You've already made this combination, try another one", PopUp);
        Carry(ShelfX(0.25f), 3);
        Carry(ShelfX(0.25f), 3);
        // Four quarters complete the fifth stand, which deals the next board.
        for (int i = 0; i < 4; i++) Carry(ShelfX(0.25f), 4);
        Run("wait 1.2");

        // the next board: new stands, the chimneys 1/5 to 5/5
        Assert.Equal(5, settings.numCorrect);
        Assert.Equal(2, settings.questionNo);
        Assert.All(settings.questions, q => Assert.Equal(0, q.transform.childCount));
        Assert.Equal(new[] { 0.2f, 0.4f, 0.6f, 0.8f, 1 }, Find("Items").GetComponentsInChildren<Game2Chimney>().Select(c => c.wireValue));
        Assert.DoesNotContain(log, l => l.StartsWith("Exception"));
    }

    [Fact]
    public void Stage2StandsTakeOnlyTheChimneysTheyAllowInBothLayouts()
    {
        Begin(2);
        // layout 1: stands of 1/4+1/4, 1/2+1/4 and 1/3+1/3, each allowing its two chimneys, 2 units a whole
        Assert.All(Find("Items").GetComponentsInChildren<Game2Chimney>(), c => Assert.Equal(2 * c.wireValue, c.transform.localScale.y, 3));
        Carry(ShelfX(0.5f), 0, true);
        Assert.Equal("This stand does not accept this chimney length", PopUp);
        Assert.Equal(0, Stand(0).transform.childCount);
        Carry(ShelfX(0.25f), 2, true);
        Assert.Equal(0, Stand(2).transform.childCount);
        Carry(ShelfX(1 / 3f), 2);
        Carry(ShelfX(0.25f), 2, true);
        Assert.Equal("This stand does not accept this chimney length", PopUp);
        Assert.Equal(1, Stand(2).transform.childCount);
        // questionNo is set here so that the next board uses layout 2.
        settings.questionNo = 2; // the next board is the first of layout 2
        Carry(ShelfX(1 / 3f), 2);
        Carry(ShelfX(0.25f), 0);
        Carry(ShelfX(0.25f), 0);
        Carry(ShelfX(0.5f), 1);
        Carry(ShelfX(0.25f), 1, true);
        Assert.Equal(3, settings.numCorrect);

        // layout 2: five sums, each stand taking the one chimney of its sum
        Assert.Equal(new[] { "1/4+1/4", "1/3+1/3", "1/2+1/4", "1/5+2/5", "1/2+1/2" }, Labels());
        // The chimney that equals stand 3's sum, e.g. 0.6 for 1/5+2/5.
        Carry(ShelfX(Stand(3).totalRequired), 3, true);
        Assert.True(Stand(3).completed);
        Assert.Equal(1, settings.wiresAnswered);
        Assert.DoesNotContain(log, l => l.StartsWith("Exception"));
    }

    string[] Labels() => Find("Items").GetComponentsInChildren<TextMeshPro>().Where(t => t.name == "Question(Clone)").Select(t => t.text).ToArray();

    [Fact]
    public void Stage3PiecesFillTheBoxesAndTheLastBoardEndsTheStage()
    {
        Begin(3);
        // equations: a wrong digit stays white and is counted, a right one turns green
        string board = "Equations Board(Clone)/";
        Game2Stage3Box first = Find(board + "1/0/0").GetComponent<Game2Stage3Box>();
        // The piece one digit above the box's character, wrapping 9 to 0, so it is always wrong.
        Run("drag " + board + "0/" + (int.Parse(first.character) + 1) % 10 + " " + board + "1/0/0");
        Assert.Equal(1, settings.numIncorrect);
        Assert.NotEqual(Color.green, Find(board + "1/0/0/0").GetComponent<TextMeshPro>().color);
        // Set here so that the board after this one is the last.
        settings.questionNo = 12; // the next board is the last, of fractions
        for (int row = 0; row < 3; row++)
            for (int i = 0; i < 8; i++)
            {
                string box = board + "1/" + row + "/" + i;
                // Pieces 0-9 are the digits, 10 is "-" and 11 is "="; 3 rows of 8 boxes give 24
                // right answers.
                Run("drag " + board + "0/" + "0123456789-=".IndexOf(Find(box).GetComponent<Game2Stage3Box>().character) + " " + box);
                if (row == 0 && i == 0)
                {
                    Assert.Equal(Color.green, Find(box + "/0").GetComponent<TextMeshPro>().color);
                    Assert.InRange(settings.answeredTopics[0].average_ans_time, 0, settings.timer / 2);
                }
            }
        Assert.Equal(24, settings.numCorrect);

        // fractions: "Remove 1/2+1/2" from stands of 3/2, 4/3, 5/4 and 5/2; box i takes piece i
        board = "Fractions Board(Clone)/0/";
        // Piece 1 in box 0 is wrong, the second mistake of this test.
        Run("drag " + board + "1/" + Piece(1) + " " + board + "0/0");
        Assert.Equal(2, settings.numIncorrect);
        foreach (int i in new[] { 3, 0, 1, 2 })
        {
            Run("drag " + board + "1/" + Piece(i) + " " + board + "0/" + i);
            // Box 3: 5/2 less 1/2+1/2 is 3/2, shown as the texts "1", "1" and "2".
            if (i == 3) Assert.Equal("1 1 2", string.Join(" ", Find(board + "0/3").GetComponentsInChildren<TextMeshPro>().Select(t => t.text)));
        }
        Assert.Equal("LEVEL COMPLETE!", PopUp);
        Assert.DoesNotContain(log, l => l.StartsWith("Exception"));
    }

    /// <summary>
    /// The position among the pieces of the one whose itemNum is item.
    /// </summary>
    static int Piece(int item) => Find("Fractions Board(Clone)/0/1").GetComponentsInChildren<Game2pt2Drag>().Select(d => d.itemNum).ToList().IndexOf(item);

    // Every row's question has its answer, with the same numbers in the three languages
    [Fact]
    public void SheetQuestionsAreAnswerableInEveryLanguage()
    {
        string[][] english = SheetReader.ReadSheet("TextSystem/English/Game2", 0, 7, 1);
        foreach (string language in new[] { "English", "French", "Dutch" })
        {
            string[][] rows = SheetReader.ReadSheet("TextSystem/" + language + "/Game2", 0, 7, 1);
            Assert.Equal(english.Length, rows.Length);
            foreach (var (r, e) in rows.Zip(english).Where(p => !p.First[0].StartsWith("Worksheet")))
            {
                string[] question = r[2].Split('|'), chimneys = r[3].Split('|'), lengths = r[4].Split('|');
                // Columns 0, 1, 3, 4 and 6 must match English exactly; in column 2 only the parts
                // after the first '|' must match.
                Assert.Equal(new[] { e[0], e[1], e[3], e[4], e[6] }, new[] { r[0], r[1], r[3], r[4], r[6] });
                Assert.Equal(e[2].Split('|').Skip(1), question.Skip(1));
                if (r[0] == "2" && question.Length > 1) // layout 2: the chimney of each sum
                    for (int j = 0; j < 5; j++) Assert.Equal(Value(question[j + 1]), Value(chimneys[j]), 6);
                if (r[0] == "2" && question.Length == 1) // layout 1: the two allowed chimneys, on the shelf, make the length
                    for (int j = 0; j < 3; j++)
                    {
                        string[] allowed = r[6].Split('$')[j].Split('|');
                        Assert.Equal(Value(lengths[j]), allowed.Sum(Value), 6);
                        Assert.All(allowed, a => Assert.Contains(Value(a), chimneys.Select(Value)));
                    }
                if (r[0] == "3" && r[1] != "") // c/d - a/b = e/f in single digits, the smaller denominator scaled as the settings do
                    for (int j = 0; j < 3; j++)
                    {
                        string[] stand = r[1].Split('|');
                        int k = stand.Length > 1 ? int.Parse(stand[1]) : 1;
                        int[] ab = Numbers(chimneys[j]), cd = Numbers(stand[0]), ef = Numbers(lengths[j]);
                        // The fraction with the smaller denominator is multiplied by k, e.g. stand
                        // "1/2|2" and chimney 1/4 give 2/4 - 1/4 = 1/4.
                        if (ab[1] < cd[1]) ab = ab.Select(n => n * k).ToArray(); else cd = cd.Select(n => n * k).ToArray();
                        Assert.Equal(new[] { cd[1], cd[1], cd[0] - ab[0] }, new[] { ab[1], ef[1], ef[0] });
                        // Every number must fit a single-digit box.
                        Assert.All(ab.Concat(cd).Concat(ef), n => Assert.InRange(n, 0, 9));
                    }
                if (r[0] == "3" && r[1] == "") // each stand's stack less the two removed
                {
                    Assert.Equal(e[2].Split(' ')[1], r[2].Split(' ')[1]);
                    // The second word of column 2 is the removed sum, e.g. 5/2 - (1/2+1/2) = 3/2.
                    for (int j = 0; j < 4; j++) Assert.Equal(Value(chimneys[j]) - Value(r[2].Split(' ')[1]), Value(lengths[j]), 6);
                }
            }
        }
    }

    static int[] Numbers(string fraction) => fraction.Split('/').Select(int.Parse).ToArray();

    // "a/b", "1", "1Ù1/4" (1 1/4), or a sum of them
    static double Value(string f) => f.Split('+').Sum(part =>
    {
        string[] whole = part.Split('Ù');
        int[] n = Numbers(whole.Last());
        return (whole.Length > 1 ? int.Parse(whole[0]) : 0) + (n.Length > 1 ? (double)n[0] / n[1] : n[0]);
    });
}
