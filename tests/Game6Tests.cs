/*
 * Drives the Game6 maze scene by simulated clicks and waits, then checks the state of the
 * Level6GameSettings on the main camera. Walk turns one-letter moves into clicks on the square
 * beside the robot's current grid position, and Answer clicks an answer button chosen by its
 * GenericMenus values. BreakFirstCrate chains both into the usual opening: reach the first crate,
 * answer it right, step out of the blast and wait for the explosion. Every test calls Start first,
 * because Game, Walk and Answer read from the scene it loads. Some tests skip play by calling
 * DamageWall on crates directly, or set health by hand to reach an ending fast.
 */
using System.Globalization;
using System.Linq;
using TMPro;
using UnityEngine;
using Xunit;

// Game6, the maze: the robot starts on square (1, 1); the first crate, question type 1 (one step),
// is at (4, 1), three squares to its right; crate 8 (type 8, two steps) is at (5, 5)
public class Game6Tests : Play
{
    /// <summary>
    /// Indexed by the colour number that Answer parses from a button, so the order here has to
    /// match the bomb prefab names that the game uses.
    /// </summary>
    static readonly string[] colours = { "Red", "Blue", "Green", "Yellow" };

    /// <summary>
    /// Looked up again on each use rather than cached, so after a scene reload it reads the new
    /// camera's settings.
    /// </summary>
    Level6GameSettings Game => Find("Main Camera").GetComponent<Level6GameSettings>();

    // Clicks the middle of the square beside the robot, one each way ("R", "L", "U", "D"), and waits for the walk
    void Walk(string moves)
    {
        foreach (char move in moves)
        {
            // The target is bottomLeft plus the neighbouring grid square scaled by 1.7, the size
            // of a square; any letter other than R, L or U counts as down.
            Vector2 to = (Vector2)Game.bottomLeft + (Game.roboGridPos
                + (move == 'R' ? new Vector2(1, 0) : move == 'L' ? new Vector2(-1, 0) : move == 'U' ? new Vector2(0, 1) : new Vector2(0, -1))) * 1.7f;
            // InvariantCulture keeps a '.' decimal point in the click command whatever the
            // machine's locale is. The 0.6 s wait lets the move finish, because the next move is
            // computed from roboGridPos.
            Run(string.Format(CultureInfo.InvariantCulture, "click {0} {1}", to.x, to.y), "wait 0.6");
        }
    }

    // Clicks the right or a wrong answer of the question shown; returns its bomb colour
    int Answer(bool right)
    {
        // Single throws unless exactly one question panel is active, so the robot has to be
        // bumping a crate when this is called.
        GameObject shown = Game.questions.Single(q => q.activeSelf);
        // Children 1 to 4 are the answer buttons (child 0 holds the question text). The first
        // child whose values[0] being "correct" matches the wanted result is picked, and First
        // throws if there is none.
        int button = Enumerable.Range(1, 4).First(i => (shown.transform.GetChild(i).GetComponent<GenericMenus>().values[0] == "correct") == right);
        Run("click Question(Clone)/" + button);
        // values[1] holds the bomb colour index, which callers use with colours and exploColors.
        return int.Parse(shown.transform.GetChild(button).GetComponent<GenericMenus>().values[1]);
    }

    // From the start: a right answer at the first crate, and out of the blast until it breaks
    void BreakFirstCrate()
    {
        Start("Game6");
        Run("wait 0.1");
        Walk("RRR");
        Answer(true);
        Walk("LL");
        Run("wait 2");
    }

    /// <summary>
    /// Searches every scene object, active or not as Engine lists them, for a TextMeshPro whose
    /// text matches exactly.
    /// </summary>
    static bool Shown(string text) => Engine.SceneObjects().Any(g => g.GetComponent<TextMeshPro>() is TextMeshPro t && t.text == text);

    [Fact]
    public void AClickBesideTheRobotWalksOneSquareWallsStopItAndACrateShowsItsQuestion()
    {
        Start("Game6");
        Run("wait 0.1");
        // Square (1, 0) is not walkable, so the robot stays put.
        Walk("D");
        Assert.True(Game.roboGridPos == new Vector2(1, 1));
        Walk("R");
        Assert.True(Game.roboGridPos == new Vector2(2, 1));
        Assert.True(Find("Robot").transform.position == new Vector3(-8.5f, -8.3f, -0.5f));
        // The first R reaches (3, 1). The second R runs into the crate at (4, 1), so the robot
        // does not move and the crate's question opens.
        Walk("RR");
        Assert.True(Game.roboGridPos == new Vector2(3, 1));
        GameObject question = Game.questions[0];
        Assert.True(question.activeSelf);
        // The question text is the part of step 0 before the '£' separator; the answers follow
        // that separator.
        Assert.Equal(Game.questionsCreated[0].questions[0].Split('£')[0], question.transform.GetChild(0).GetComponent<TextMeshPro>().text);
        Assert.StartsWith("Shaded:", question.transform.GetChild(0).GetComponent<TextMeshPro>().text);
        // Moving away from the crate hides its question again.
        Walk("L");
        Assert.False(question.activeSelf);
        Assert.DoesNotContain(log, l => l.StartsWith("Exception"));
    }

    [Fact]
    public void AnAnswerDropsItsBombThatExplodesAfterThreeSecondsAWrongOneIsCountedARightOneBreaksTheCrateAndTheBlastHurts()
    {
        Start("Game6");
        Run("wait 0.1");
        Walk("RRR");
        // The first child of Qs is the crate that the robot is bumping.
        GameObject crate = Game.Qs.transform.GetChild(0).gameObject;
        int colour = Answer(false);
        GameObject bomb = Find(colours[colour] + " Bomb(Clone)");
        // The bomb is dropped on the robot's own square, (3, 1).
        Assert.True(bomb.transform.position == new Vector3(-6.8f, -6.8f, -0.1f));
        // L goes to (2, 1). R is then blocked because the bomb occupies (3, 1), so the robot stays
        // at (2, 1).
        Walk("LR");
        Assert.True(Game.roboGridPos == new Vector2(2, 1));
        Assert.DoesNotContain(log, l => l.StartsWith("Exception"));
        Walk("L");
        // The two waits bracket the moment of explosion: the bomb still exists after the first and
        // has been destroyed after the second.
        Run("wait 0.8");
        Assert.True(bomb);
        Run("wait 0.2");
        Assert.False(bomb);
        Assert.Equal(Game.exploColors[colour], Find("Explosion(Clone)").GetComponent<SpriteRenderer>().color);
        // Positions are scaled by 10 and rounded so that float noise cannot fail the check. The
        // blast covers (2, 1), the bomb's square (3, 1) and the crate's square (4, 1), but not the
        // robot at (1, 1).
        Assert.Equal(new[] { -85, -68, -51 }, Engine.SceneObjects().Where(g => g.name == "Explosion(Clone)").Select(g => (int)System.Math.Round(g.transform.position.x * 10)).OrderBy(x => x));
        Assert.Equal(1, Game.numIncorrect);
        Assert.True(crate);
        // Health is unchanged because the robot stood outside the blast.
        Assert.Equal(3, Game.health);

        Walk("RRR");
        Answer(true);
        // This time the robot stays on (3, 1) beside its own bomb, so the blast breaks the crate
        // and also costs one health.
        Run("wait 3.1");
        Assert.False(crate);
        Assert.Equal(1, Game.numCorrect);
        Assert.Equal(2, Game.health);
        Assert.Equal(Game.healthColours[1], Game.healthBar.GetComponent<SpriteRenderer>().sprite);
        Assert.Equal("fractions_mixed", Game.answeredTopics[0].topic_key);
        // Both answers to the first crate count: two asked, one of them right.
        Assert.Equal(2, Game.answeredTopics[0].num_asked);
        Assert.Equal(1, Game.answeredTopics[0].num_correct);
        Assert.InRange(Game.answeredTopics[0].average_ans_time, 0, Game.timer / 2);
    }

    [Fact]
    public void NoHealthLeftEndsTheGame()
    {
        Start("Game6");
        Run("wait 0.1");
        Walk("RRR");
        // With one health left, a single blast ends the game.
        Game.health = 1;
        Answer(false);
        Run("wait 3.1");
        Assert.False(Game.healthBar.activeSelf);
        Assert.True(Shown("LEVEL COMPLETE!"));
        Run("wait 1.6");
        // After 1.6 s the scene has been left, so either there is no Main Camera or it has no
        // Level6GameSettings.
        Assert.Null(Find("Main Camera")?.GetComponent<Level6GameSettings>());
    }

    // Without the NotificationCam (a game started by the level jumper) an ended game starts again from a fresh map
    [Fact]
    public void AnEndedGameWithoutTheNotificationCamStartsAgainFromAFreshMap()
    {
        Start("Game6");
        // Removing the NotificationCam before the reload means the game must run without it.
        Object.Destroy(Find("NotificationCam"));
        Run("scene Game6", "wait 0.1", "key [1]", "wait 0.1");
        // The wall count of the first map, compared with each rebuilt map below.
        int walls = Engine.SceneObjects().Count(g => g.name == "Wall(Clone)");
        Walk("RRR");
        Game.health = 1;
        Answer(false);
        Run("wait 3.1");
        Assert.True(Shown("LEVEL COMPLETE!"));
        // The game-over pop-up is shown, yet health and the health bar are already reset for the
        // new round.
        Assert.Equal((3, true), (Game.health, Game.healthBar.activeSelf));
        Run("wait 0.1");
        for (int round = 0; round < 2; round++)
        {
            Assert.Equal(walls, Engine.SceneObjects().Count(g => g.name == "Wall(Clone)"));
            Level6Question[] crates = Game.Qs.GetComponentsInChildren<Level6Question>();
            // Each map holds 18 crates, each with one question panel and one generated question.
            Assert.Equal((18, 18, 18), (crates.Length, Game.questions.Count, Game.questionsCreated.Count));
            // Crates appear in question type order, 0 to 17.
            Assert.Equal(Enumerable.Range(0, 18), crates.Select(c => c.questionType));
            foreach (Level6Question crate in crates)
            {
                while (crate.step < Game.questionsCreated[crate.questionType].questions.Count) crate.DamageWall();
                // A short wait lets the broken crate be removed before the next one is damaged.
                Run("wait 0.02");
            }
            // The last crate's square reads block type 2 once that crate has been broken.
            Assert.Equal(2, Game.GridPosToBlockType(crates.Last().pos));
        }
        // Three pop-ups are counted: the game over, plus one for each round of breaking all 18
        // crates.
        Assert.Equal(3, Engine.SceneObjects().Count(g => g.GetComponent<TextMeshPro>()?.text == "LEVEL COMPLETE!"));
        Assert.DoesNotContain(log, l => l.StartsWith("Exception"));
    }

    [Fact]
    public void ABrokenCrateLeavesABoostTakenByWalkingOntoIt()
    {
        BreakFirstCrate();
        // with the seed the first crate leaves a speed boost
        GameObject boost = Find("Speed Boost(Clone)");
        // The boost lies on the broken crate's square, (4, 1).
        Assert.True(boost.transform.position == new Vector3(-5.1f, -6.8f, 0));
        // The third move walks onto (4, 1) and picks up the boost.
        Walk("RRR");
        Assert.False(boost);
        Assert.True(Shown("Speed Boost!"));
        // The click targets (3, 1), one square back. A normal move needs 0.6 s, but with the boost
        // it finishes within 0.4 s at animator speed 3, and the speed then falls back to 1.
        Run("click -6.8 -6.8", "wait 0.1");
        Assert.Equal(3, Find("Robot").GetComponent<Animator>().speed);
        Run("wait 0.3");
        Assert.True(Game.roboGridPos == new Vector2(3, 1));
        Assert.Equal(1, Find("Robot").GetComponent<Animator>().speed);
    }

    [Fact]
    public void ATwoStepCrateShowsItsNextStepAfterARightAnswerAndBreaksAfterTheLast()
    {
        BreakFirstCrate();
        // After the first crate is gone, the route runs (4, 1), (4, 3), (5, 3), (5, 4) and then
        // bumps the crate above.
        Walk("RRRUURUU");
        GameObject crate = Game.Qs.GetComponentsInChildren<Level6Question>().Single(q => q.questionType == 7).gameObject;
        Assert.True(crate.transform.position == new Vector3(-3.4f, 0, 0));
        Assert.Equal(2, Game.questionsCreated[7].questions.Count);
        for (int step = 0; step < 2; step++)
        {
            Assert.Equal(Game.questionsCreated[7].questions[step].Split('£')[0], Game.questions[7].transform.GetChild(0).GetComponent<TextMeshPro>().text);
            Answer(true);
            // DL steps to (4, 3), out of the blast. After the wait, RUU returns to (5, 4) and
            // bumps the crate again, which shows its next step.
            Walk("DL");
            Run("wait 2.5");
            Assert.Equal(step == 0, (bool)crate);
            Walk("RUU");
        }
        // The first crate plus the two steps of this one make three right answers.
        Assert.Equal(3, Game.numCorrect);
    }

    // Each language's sheet, as the game reads it (loaded again through the LevelJumper): every question
    // that GenerateQuestions can pick, the same steps in each language, four answers a step that the
    // game can show (a fraction is "n/d" or "w n/d")
    [Fact]
    public void EachLanguageHoldsEveryQuestionTheGameCanPickWithFourAnswersAStep()
    {
        // The number of filled question rows per type, out of 20 rows of five steps each.
        int[] counts = { 10, 20, 10, 10, 10, 18, 16, 10, 20, 20, 15, 10, 10, 14, 15, 20, 20, 20 };
        Start("Game6");
        string[] languages = { "English", "French", "Dutch" }, biggest = { "Which fraction", "Quelle fraction", "Welke breuk" };
        string[,,] english = null;
        for (int l = 0; l < 3; l++)
        {
            Find("Save Object").GetComponent<FramingSave>().languageSelected = languages[l];
            // Keys 1 then 6 reload Game6 so that the newly selected language's sheet is read.
            Run("key 1", "key 6", "wait 0.1");
            string[,,] all = Game.allQuestions;
            // The first language read, English, becomes the reference for which steps exist.
            english = english ?? all;
            Assert.StartsWith(biggest[l], all[3, 0, 0]);
            for (int type = 0; type < 18; type++)
                for (int q = 0; q < 20; q++)
                {
                    // Rows below the type's count are filled and the rows above it are empty.
                    Assert.Equal(q < counts[type], all[type, q, 0] != null);
                    for (int step = 0; step < 5; step++)
                    {
                        Assert.Equal(english[type, q, step] == null, all[type, q, step] == null);
                        if (all[type, q, step] == null) continue;
                        // Answers follow '£' and are separated by '|'.
                        string[] answers = all[type, q, step].Split('£')[1].Split('|');
                        Assert.Equal(4, answers.Distinct().Count());
                        // A fraction is an optional whole number and a space, then
                        // numerator/denominator, with a denominator that neither starts with zero
                        // nor is zero.
                        Assert.All(answers.Where(a => a.Contains("/")), a => Assert.Matches(@"^(\d+ )?\d+/[1-9]\d*$", a));
                    }
                }
        }
    }

    [Fact]
    public void BreakingAllEighteenCratesEndsTheStage()
    {
        Start("Game6");
        Run("wait 0.1");
        Level6Question[] crates = Game.Qs.GetComponentsInChildren<Level6Question>();
        Assert.Equal(18, crates.Length);
        // Every crate but the first is broken directly. The stage then must not end until the
        // first crate is broken in play.
        foreach (Level6Question crate in crates.Skip(1))
            while (crate.step < Game.questionsCreated[crate.questionType].questions.Count) crate.DamageWall();
        Assert.False(Shown("LEVEL COMPLETE!"));
        Walk("RRR");
        Answer(true);
        Walk("LL");
        Run("wait 2");
        Assert.True(Shown("LEVEL COMPLETE!"));
    }
}
