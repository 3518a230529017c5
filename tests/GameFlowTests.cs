/*
 * Plays Game 1 to check behaviour shared by all games: stage ends that save and advance, the
 * closing worksheet and its return to the menu, the save spinner during an unanswered save, the
 * help pages with pausing, worksheet modes, tutorials, and keyboard jumps between stages and
 * scenes. BlowUpStage clicks the filler boards in a fixed cycle, and a stage ends when its last
 * board is clicked. Settings and Text look their objects up again on each use, so they follow
 * scene changes.
 */
using System.Linq;
using System.Net.Sockets;
using TMPro;
using UnityEngine;
using Xunit;

// What every game shares, played through Game 1
public class GameFlowTests : Play
{
    static G1Stage1Settings Settings => Find("Main Camera").GetComponent<G1Stage1Settings>();
    static string Text(string path) => Find(path).GetComponent<TextMeshPro>().text;
    const string Sheets = "Worksheet/Sheet/Mode Sheets/";

    // Every board blown up, stage after stage
    void BlowUpStage(int boards)
    {
        for (int b = 0; b < boards; b++)
        {
            // b % 5 cycles through Fillers/0, 2, 4, 6 and 8. After the fifth click (Fillers/8) the
            // test waits 1.2 s before the next cycle.
            Run("click Fillers/" + 2 * (b % 5));
            if (b % 5 == 4) Run("wait 1.2");
        }
    }

    [Fact]
    public void EachStageEndSavesItsResultsAndStartsTheNextUntilTheWorksheetLeadsBackToTheJournal()
    {
        LogIn();
        Run("click Menu/Main Menu/Play", "wait 0.1");
        Assert.Equal("Game1", Engine.activeScene);
        Assert.Equal(0, Settings.stage);
        // The save count before play; each stage end has to add exactly one.
        int saves = framing.Saves.Count;
        int[] boards = { 10, 5, 10, 15 };
        for (int stage = 0; stage < 4; stage++)
        {
            // One board is held back so that the explicit Fillers/8 click ends the stage. For 10
            // boards, nine clicks run b = 0 to 8, waiting after b = 4, and that final click is the
            // tenth.
            BlowUpStage(boards[stage] - 1);
            Run("click Fillers/8", "wait 1");
            Assert.Equal("LEVEL COMPLETE!", Settings.popUp.GetComponent<TextMeshPro>().text);
            Assert.Equal(saves + stage + 1, framing.Saves.Count);
            // The newest save records as many questions asked as the stage had boards.
            Assert.Contains("\"num_asked\":" + boards[stage], framing.Saves.Last());
            Run("wait 1.6");
            if (stage < 3) Assert.Equal(stage + 1, Settings.stage);
        }
        Assert.True(Find("Worksheet").activeSelf);
        // Continue stays hidden until a worksheet mode has been used.
        Assert.False(Find("Worksheet/Sheet/Continue").activeSelf);
        Run("click Worksheet/Sheet/Modes/Mode 2", "click " + Sheets + "True Or False/Back", "click Worksheet/Sheet/Continue", "wait 0.5");
        Assert.Equal("App/Menu", Engine.activeScene);
        // Finishing a game unlocks journal entries, so the journal page opens.
        Assert.True(Find("NotificationCam").GetComponent<GameScript>().journalEntrys);
        Run("click Menu/Main Menu/Journal");
        Assert.True(Find("Journal/Page").activeSelf);
    }

    [Fact]
    public void AKeypadJumpToTheLastStageLeadsOnToTheWorksheetWhenItIsFinished()
    {
        Start("Game1");
        // Keypad 4 jumps to the last stage, which has 15 boards: 14 here plus the Fillers/8 click.
        Run("wait 0.1", "key [4]", "wait 0.1");
        BlowUpStage(14);
        Run("click Fillers/8", "wait 2.6");
        Assert.True(Find("Worksheet").activeSelf);
        Assert.DoesNotContain(log, l => l.StartsWith("Exception"));
    }

    [Fact]
    public void TheSaveSpinnerTurnsWhileTheServerHasNotAnswered()
    {
        // A listener that never answers keeps the save pending.
        TcpListener silent = Silent();
        try
        {
            Start("Game1");
            FramingSave save = Find("Save Object").GetComponent<FramingSave>();
            save.server = Url(silent);
            // Keypad 2 starts the five-board stage, so BlowUpStage(5) ends it with its fifth
            // click.
            Run("wait 0.1", "key [2]", "wait 0.1");
            BlowUpStage(5);
            // Polls for up to 30 × 0.05 s until the spinner appears.
            for (int i = 0; i < 30 && Find("Save Spinner(Clone)") == null; i++) Run("wait 0.05");
            Transform spinner = Find("Save Spinner(Clone)/Spinner").transform;
            float angle = spinner.eulerAngles.z;
            Run("wait 0.2");
            Assert.NotEqual(angle, spinner.eulerAngles.z);
            Assert.True(save.isSaving);
            Run("wait 1");
            // A second later the spinner has been removed even though the server never replied.
            Assert.Null(Find("Save Spinner(Clone)"));
        }
        finally { silent.Stop(); }
    }

    [Fact]
    public void HelpOpensOnATapOnPageOneTurnsItsPagesAndClosesWhileTheGamePausesWithoutItsBar()
    {
        Start("Game1");
        Run("wait 0.1", "tap Help");
        Assert.True(Find("Help Menu/Pages/Page 1").activeSelf);
        // The game is paused while help is open.
        Assert.Equal(0, Time.timeScale);
        Assert.False(Find("NotificationCam/Game Bar").activeSelf);
        Run("click Help Menu/Pages/Page 1/Next");
        Assert.Equal(new[] { false, true }, new[] { Find("Help Menu/Pages/Page 1").activeSelf, Find("Help Menu/Pages/Page 2").activeSelf });
        Run("click Help Menu/Pages/Page 2/Previous", "click Help Menu/Back");
        Assert.False(Find("Help Menu").activeSelf);
        // Closing help also resets it, so it opens on page 1 next time.
        Assert.False(Find("Help Menu/Pages/Page 1").activeSelf);
        Assert.Equal(1, Time.timeScale);
        Assert.True(Find("NotificationCam/Game Bar").activeSelf);
    }

    [Fact]
    public void EachWorksheetModeFillsFourQuestionsAndMarksTheAnswers()
    {
        Start("Game1");
        Run("wait 0.1");
        // Opens the worksheet directly instead of finishing four stages.
        Camera.main.SendMessage("OpenWorksheet");
        GenericWorkSheet sheet = Find("Worksheet").GetComponent<GenericWorkSheet>();
        Run("click Worksheet/Sheet/Modes/Mode 3");
        Transform question = Find(Sheets + "Multiple Choice/Questions/0").transform;
        // The index of the choice whose text is the first question's right answer.
        int right = question.Cast<Transform>().ToList().FindIndex(t => t.GetChild(0).GetComponent<TextMeshPro>().text == sheet.answers[0]);
        // A wrong choice is clicked first and then the right one, so the check covers a selection
        // being replaced.
        Run("click " + Sheets + "Multiple Choice/Questions/0/" + (right + 1) % 4, "click " + Sheets + "Multiple Choice/Questions/0/" + right);
        Assert.Equal(Color.green, question.GetComponent<TextMeshPro>().color);
        Assert.Equal("Choice Selected", question.GetChild(right).GetComponent<SpriteRenderer>().sprite.name);
        Assert.Equal("Choice", question.GetChild((right + 1) % 4).GetComponent<SpriteRenderer>().sprite.name);
        // every question's answers are shuffled, the right one (its first) not always in the first place
        Assert.Contains(Enumerable.Range(1, 3), j => Find(Sheets + "Multiple Choice/Questions/" + j + "/0").transform.localPosition.x != -3);
        Run("click " + Sheets + "Multiple Choice/Back");
        Assert.True(Find("Worksheet/Sheet/Modes").activeSelf);
        Assert.False(Find(Sheets + "Multiple Choice").activeSelf);

        Run("click Worksheet/Sheet/Modes/Mode 1");
        for (int j = 0; j < 4; j++)
            Assert.Contains(sheet.ws, w => w.worksheetmode == "Worksheet1" && w.questionText == Text(Sheets + "Fill In/Questions/" + j) && w.answers[0] == sheet.answers[j]);
        Transform answers = Find(Sheets + "Fill In/Answers").transform;
        Assert.Equal(sheet.answers.OrderBy(a => a), answers.Cast<Transform>().Select(t => t.GetComponent<TextMeshPro>().text).OrderBy(a => a));
        // The answer cards must not sit in the plain 6, 3.5, 1 … column, so their order or layout
        // has changed.
        Assert.NotEqual(Enumerable.Range(0, 6).Select(k => 6 - 2.5f * k), answers.Cast<Transform>().Select(t => t.position.y));

        Run("click " + Sheets + "Fill In/Back", "click Worksheet/Sheet/Modes/Mode 2", "click " + Sheets + "True Or False/Questions/0/True", "click " + Sheets + "True Or False/Questions/1/False");
        for (int j = 0; j < 2; j++)
        {
            // The first question is answered True and the second False. Each row is marked green
            // if its answer starts with that letter, and red otherwise.
            bool marked = sheet.answers[j].StartsWith(j == 0 ? "T" : "F");
            Assert.Equal(marked ? Color.green : Color.red, Find(Sheets + "True Or False/Questions/" + j).GetComponent<TextMeshPro>().color);
        }
        Assert.Equal("True Selected", Find(Sheets + "True Or False/Questions/0/True").GetComponent<SpriteRenderer>().sprite.name);
    }

    [Fact]
    public void AStageTutorialShowsItsPulsingBoxAndReadsItAloud()
    {
        Start("Game1");
        Run("wait 0.1");
        GameObject box = Find("Box");
        Assert.Contains("Drag wires onto a board", Text("Box/0"));
        Assert.NotNull(box.GetComponent<GenericPulse>());
        Vector3 size = box.transform.localScale;
        Run("wait 0.2");
        Assert.NotEqual(size, box.transform.localScale);
        Run("wait 2", "click Box/1");
        // Clicking the box's second child speaks the tutorial text.
        Assert.StartsWith("Drag wires onto a board", Crosstales.RTVoice.Speaker.Speaking);
    }

    [Fact]
    public void NumberKeysLoadTheGamesAndKeypadKeysStartAStage()
    {
        Start("Game1");
        Run("wait 0.1", "key [2]", "wait 0.1");
        Assert.Equal(1, Settings.stage);
        // The stage's tutorial under the tutorials object is shown.
        Assert.True(Settings.tutorials.transform.GetChild(1).gameObject.activeSelf);
        Run("key Alpha4", "wait 0.1");
        Assert.Equal("Game4", Engine.activeScene);
    }
}
