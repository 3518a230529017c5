/*
 * Tests for the Game3 scene. They drive it through Play's scripted commands ("click", "wait",
 * "scene") and check both the TextMeshPro texts it builds under Junk/0 and the counters on its
 * G3Stage1Settings component. Most tests read the question first and parse its numbers with a
 * regex, then work out the expected layout or answer from those numbers, so they hold whatever
 * values the game picks. StartLevel must run first in each test, because it loads the scene and
 * stores the component in the shared game field; the other helpers only read the UI or press
 * keypad buttons.
 */
using System.Linq;
using System.Text.RegularExpressions;
using TMPro;
using UnityEngine;
using Xunit;

public class Game3Tests : Play
{
    /// <summary>
    /// Indexed by denominator minus 2, so 2 maps to "Halves", 4 to "Quarters" and 8 to "Eighths".
    /// The two empty entries stand where 6 and 7 would be, and the filter in the Level 1 test skips
    /// them.
    /// </summary>
    static readonly string[] lines = { "Halves", "Thirds", "Quarters", "Fifths", "", "", "Eighths" };
    /// <summary>
    /// Set by StartLevel and reassigned after each scene reload in the language test, because a
    /// reload replaces the component.
    /// </summary>
    G3Stage1Settings game;

    // Game3 at a level (set as the level jumper does), its first question shown
    void StartLevel(int level)
    {
        Start("Game3");
        game = Find("Main Camera").GetComponent<G3Stage1Settings>();
        game.SetStageNum(level);
        // The short wait lets the scene finish building its first question before the tests read
        // it.
        Run("wait 0.1");
    }

    /// <summary>
    /// Every lookup by path throws if the object or its TMP_Text is absent, and the test then
    /// fails.
    /// </summary>
    static string Text(string path) => Find(path).GetComponent<TMP_Text>().text;
    /// <summary>
    /// Group 0 is the whole match, so it is skipped and only the captures are parsed; "3/4 of 12"
    /// with the Level 1 pattern gives {3, 4, 12}. If the question does not match, int.Parse throws.
    /// </summary>
    static int[] Numbers(string pattern) => Regex.Match(Text("Junk/0/Question"), pattern).Groups.Cast<Group>().Skip(1).Select(g => int.Parse(g.Value)).ToArray();
    static int[] Fraction(string path) => new[] { int.Parse(Text(path + "/Numerator")), int.Parse(Text(path + "/Denominator")) };
    /// <summary>
    /// Looks only at direct children and their own activeSelf flag, not activeInHierarchy.
    /// </summary>
    static string[] Active(string path) => Find(path).transform.Cast<Transform>().Where(t => t.gameObject.activeSelf).Select(t => t.name).ToArray();

    // Types the value on the keypad and submits it; a right answer brings the next question 3.5 s later
    void Answer(int value, float wait = 0)
    {
        Type(value);
        Run("click Junk/0/Keypad/Submit", "wait " + wait);
    }

    void Type(int value)
    {
        // Each decimal digit is pressed as the keypad button of that name, so 12 clicks "1" and
        // then "2".
        foreach (char c in value.ToString()) Run("click Junk/0/Keypad/" + c);
    }

    [Fact]
    public void Level1QuestionShowsItsObstacleAndLineAndTheAnswerMovesTheVehicleOn()
    {
        StartLevel(1);
        string question = Text("Junk/0/Question");
        // The obstacle's sprite name, lower-cased and preceded by "a ", must appear in the
        // question.
        Assert.Contains("a " + Find("Map 1/Path 1/Obstacle").GetComponent<SpriteRenderer>().sprite.name.ToLower(), question);
        int[] q = Numbers(@"(\d+)/(\d+) of (\d+)");
        // For 3/4 of 12 this finds "Quarters"; the test expects child q[1] + 1 of that line (child
        // 5 here) to show the whole amount, "12".
        Transform line = Find("Junk/0/" + lines[q[1] - 2]).transform;
        // Exactly one number line may be active, the one found above.
        Assert.Single(Active("Junk/0"), name => lines.Any(n => n != "" && name.StartsWith(n)));
        Assert.Equal(q[2].ToString(), line.GetChild(q[1] + 1).GetComponent<TMP_Text>().text);

        Run("click Junk/0/Hint");
        Assert.True(line.GetChild(0).gameObject.activeSelf);
        // The hint line starts at x = -9 and covers 18 units in all, so 3/4 ends at -9 + 13.5 =
        // 4.5; the check uses 3 decimal places.
        Assert.Equal(-9 + 18f * q[0] / q[1], line.GetChild(0).GetComponent<LineRenderer>().GetPosition(1).x, 3);
        Assert.False(Find("Junk/0/Hint").activeSelf);

        // Multiplying before dividing keeps the integer result exact when the amount is a multiple
        // of the denominator: 12 * 3 / 4 = 9.
        int answer = q[2] * q[0] / q[1];
        // A wrong answer with no wait only raises numIncorrect; the same question stays.
        Answer(answer + 1);
        Assert.Equal(1, game.numIncorrect);
        Run("click Junk/0/Keypad/Clear");
        Assert.Equal("?", Text("Junk/0/Keypad/Answer"));
        // After 2.5 s the question objects are gone and the vehicle sits at the end of the first
        // path's line; the wait of 1 s that follows brings the next question.
        Answer(answer, 2.5f);
        Assert.Equal(0, Find("Junk").transform.childCount);
        Assert.True(Find("Map 1/Vehicle").transform.position == Find("Map 1/Path 1/Line").GetComponent<LineRenderer>().GetPosition(1));
        Run("wait 1");
        Assert.NotEqual(question, Text("Junk/0/Question"));
        Assert.NotNull(Find("Map 1/Path 2/Obstacle").GetComponent<SpriteRenderer>().sprite);
        TopicInfoHolder topic = game.answeredTopics.Single();
        // The wrong and the right attempt both count as asked, and only the second as correct.
        Assert.Equal(("fractions_of_amounts", 2, 1), (topic.topic_key, topic.num_asked, topic.num_correct));
        Assert.InRange(topic.average_ans_time, 0, game.timer / 2);
    }

    [Fact]
    public void Level2ShowsABagForEachAndHintCombinesThem()
    {
        StartLevel(2);
        // Captures the bag count and the denominator of the unit fraction. The keypad already
        // shows that denominator, so only the numerator, equal to the bag count, is typed.
        int[] q = Numbers(@"(\d+) bags.* 1/(\d+) ");
        Assert.Equal(q[0], Active("Junk/0/Bags").Count(name => name == "Bag"));
        Assert.Equal(q[1].ToString(), Text("Junk/0/Bags/0/Denominator"));
        Assert.Equal(q[1].ToString(), Text("Junk/0/Keypad/Fraction/Denominator"));

        Run("click Junk/0/Hint");
        // The hint replaces the separate bags with one combined bag that shows the whole fraction.
        Assert.Equal(new[] { "All Bags" }, Active("Junk/0/Bags"));
        Assert.Equal(q, Fraction("Junk/0/Bags/All Bags"));
        Type(q[0]);
        Assert.Equal(q[0].ToString(), Text("Junk/0/Keypad/Fraction/Numerator"));
        Run("click Junk/0/Keypad/Submit");
        Assert.Equal(1, game.numCorrect);
    }

    // The first three maps multiply unit fractions, the fourth any proper fractions
    [Fact]
    public void Level3GridShowsTheTwoFractionsAndTheProductsNumeratorIsChecked()
    {
        StartLevel(3);
        for (int map = 0; map < 4; map++)
        {
            // For 1/2 across and 1/3 down the grid has 2 * 3 = 6 squares, 1 of them magenta, and
            // the answer is 1 over 6.
            int[] across = Fraction("Junk/0/Grid/Across"), down = Fraction("Junk/0/Grid/Down");
            Assert.Contains(across[0] + "/" + across[1], Text("Junk/0/Question"));
            Assert.Contains(down[0] + "/" + down[1], Text("Junk/0/Question"));
            SpriteRenderer[] squares = Find("Junk/0/Grid").GetComponentsInChildren<SpriteRenderer>();
            Assert.Equal(across[1] * down[1], squares.Length);
            Assert.Equal((across[1] * down[1]).ToString(), Text("Junk/0/Keypad/Fraction/Denominator"));
            int coloured = squares.Count(s => s.color == Color.magenta);
            Assert.Equal(across[0] * down[0], coloured);
            Assert.False(Find("Junk/0/Hint").activeSelf);
            // On the last map a wrong one-digit numerator is submitted first: coloured % 9 + 1 is
            // coloured + 1 for 0 to 8, 1 for 9, and a single digit for anything of two or more
            // digits, so it never equals the right count. Clear then empties the keypad, which is
            // how numIncorrect ends at 1.
            if (map == 3) Run("click Junk/0/Keypad/" + (coloured % 9 + 1), "click Junk/0/Keypad/Submit", "click Junk/0/Keypad/Clear");
            Answer(coloured, 3.5f);
        }
        Assert.Equal((4, 1), (game.numCorrect, game.numIncorrect));
    }

    [Fact]
    public void EachLevelEndsWithLevelCompleteAfterItsMapsThenTheWorksheetOpens()
    {
        StartLevel(1);
        // Maps per level; 3 + 6 + 6 gives the 15 correct answers checked at the end.
        int[] maps = { 3, 6, 6 };
        for (int level = 0; level < 3; level++)
        {
            for (int map = 0; map < maps[level]; map++)
            {
                // Pop-ups from finished levels stay as scene roots, so the count equals the number
                // of levels already done.
                Assert.Equal(level, Engine.Roots().Count(r => r.name == "Pop Up(Clone)" && r.GetComponent<TMP_Text>().text == "LEVEL COMPLETE!"));
                Answer(game.correctValue, 3.5f);
            }
            Assert.Equal(level + 1, Engine.Roots().Count(r => r.name == "Pop Up(Clone)" && r.GetComponent<TMP_Text>().text == "LEVEL COMPLETE!"));
            Assert.True(Find("Map " + (level + 1) + "/Vehicle").transform.position == Find("Map " + (level + 1) + "/Path " + maps[level] + "/Line").GetComponent<LineRenderer>().GetPosition(1));
            // Lets the next level, or the worksheet after the last level, appear before the loop
            // goes on.
            Run("wait 1.5");
        }
        Assert.True(Find("Worksheet").activeSelf);
        Assert.Equal(15, game.numCorrect);
    }

    // Maps 3-4 take a multiple of the denominator, past ten shown as one bag times it; maps 5-6 up to ten bags
    [Fact]
    public void Level2ShowsUpToTenBagsOrOneBagTimesTheNumber()
    {
        StartLevel(2);
        int bigs = 0;
        for (int map = 0; map < 6; map++)
        {
            int[] q = Numbers(@"(\d+) bags.* 1/(\d+) ");
            // A count above ten is shown as one bag with a multiplier; the test expects two such
            // questions in the six maps.
            if (q[0] > 10)
            {
                bigs++;
                Assert.Equal(new[] { "All Bags" }, Active("Junk/0/Bags"));
                Assert.Equal(new[] { 1, q[1] }, Fraction("Junk/0/Bags/All Bags"));
                Assert.Equal("X " + q[0], Text("Junk/0/Bags/All Bags/Times"));
            }
            else Assert.Equal(q[0], Active("Junk/0/Bags").Count(name => name == "Bag"));
            Answer(q[0], 3.5f);
        }
        Assert.Equal((6, 2), (game.numCorrect, bigs));
    }

    // The third map may go past a whole: the line to 2 of its denominator, marked from 2 parts on
    [Fact]
    public void Level1PastAWholeUsesTheLineToTwo()
    {
        StartLevel(1);
        // Two right answers lead to the third map, where the fraction is larger than one.
        Answer(game.correctValue, 3.5f);
        Answer(game.correctValue, 3.5f);
        int[] q = Numbers(@"(\d+)/(\d+) of (\d+)");
        Assert.True(q[0] > q[1]);
        Transform line = Find("Junk/0/" + lines[q[1] - 2] + " To 2").transform;
        Assert.True(line.gameObject.activeSelf);
        // For 5/4 of 8 the line runs to 16 in 8 parts: child 2 must read 16 * 2 / 8 = 4, and child
        // 8 must read 16.
        Assert.Equal(new[] { q[2] * 2 / q[1], q[2] * 2 }, new[] { 2, 2 * q[1] }.Select(p => int.Parse(line.GetChild(p).GetComponent<TMP_Text>().text)));
        Answer(q[2] * q[0] / q[1]);
        Assert.Equal(3, game.numCorrect);
    }

    [Fact]
    public void EachSheetHasTheSlotsEachLevelFillsAndAnObstacleForEachSprite()
    {
        // The placeholders each level's rows must contain; the question texts must have all of
        // them filled in.
        string[][] slots = { new[] { "XYZ", "NUM", "FRAC" }, new[] { "NUM", "FRAC" }, new[] { "FRAC1", "FRAC2" } };
        Start("Game3");
        Run("wait 0.1");
        foreach (string language in new[] { "English", "French", "Dutch" })
        {
            Find("Save Object").GetComponent<FramingSave>().languageSelected = language;
            // English is already loaded, so only the other languages reload the scene after the
            // save object is switched.
            if (language != "English") Run("scene Game3", "wait 0.1");
            game = Find("Main Camera").GetComponent<G3Stage1Settings>();
            for (int level = 1; level <= 3; level++)
            {
                Assert.Contains(game.text, row => row[0] == level.ToString());
                // Every row of the level carries each of its placeholders in column 1.
                Assert.All(game.text.Where(row => row[0] == level.ToString()), row => Assert.All(slots[level - 1], slot => Assert.Contains(slot, row[1])));
            }
            Assert.Equal(game.obstacleSprites.Length, game.text.Count(row => row[0] == "Obstacle"));
            // Each of the three worksheets needs at least four rows.
            Assert.All(new[] { "1", "2", "3" }, w => Assert.True(game.text.Count(row => row[0] == "Worksheet" + w) >= 4));
            Assert.DoesNotMatch("XYZ|NUM|FRAC", Text("Junk/0/Question"));
        }
    }
}
