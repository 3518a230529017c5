/*
 * Tests for the Game5 potion scene, where each recipe is a list of steps: take an item, set a
 * knob, stir, measure out an amount, and pour. Step reads the current step from the recipe data,
 * and Do performs that step the right way by branching on its kind; DoUntil calls Do repeatedly to
 * reach a chosen kind of step. The tests check how right and wrong actions move the step counter,
 * the pop-up messages and explosions, the tutorial stages, the move to a new stage and the
 * worksheet, and that each language gives the same recipes.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using Xunit;

public class Game5Tests : Play
{
    /// <summary>
    /// Looked up again on each access, so it also finds the new component after a "scene Game5"
    /// reload.
    /// </summary>
    static G5Stage1Settings Potions => Find("Main Camera").GetComponent<G5Stage1Settings>();
    /// <summary>
    /// Each entry holds the step kind followed by its data; for a stir step that is ["Stir", "1/2",
    /// "1/4"].
    /// </summary>
    static string[] Step => Potions.recipes[Potions.recipeNO].questionType[Potions.recipeStep];
    static string Shown(string path) => Find(path).GetComponent<TMP_Text>().text;

    void Begin()
    {
        Start("Game5");
        Run("wait 0.2");
    }

    // The child of a button group whose GenericMenus sends the value
    static int Sending(string group, string value) =>
        Enumerable.Range(0, Find(group).transform.childCount).First(i => Find(group + "/" + i).GetComponent<GenericMenus>()?.values[0] == value);

    // The measures the recipe text asks for: its amount (chosen from column 1) over the measure (column 2)
    static int Measures => (int)System.Math.Round(Value(Step[1].Split(',')[int.Parse(Step[0].Substring("CONVERSION".Length))]) / Value(Step[2]));
    /// <summary>
    /// Space-separated parts are summed, each either a/b or a plain number: "1 1/2" gives 1.5.
    /// </summary>
    static double Value(string amount) => amount.Split(' ').Sum(p => p.Contains('/') ? double.Parse(p.Split('/')[0]) / double.Parse(p.Split('/')[1]) : double.Parse(p));

    // Does the current step right, as the recipe says
    void Do()
    {
        string[] step = Step;
        // Item steps click the shelf object named in the step; knob steps pick the button that
        // sends "Correct"; stirs click each turn in order; pours drag the cauldron onto the vial;
        // any other step is a measure, added Measures times and then submitted.
        if (step[0] == "ITEM") Run("click Shelf/" + step[1]);
        else if (step[0] == "KNOB") Run("click Knob Buttons/" + Sending("Knob Buttons", "Correct"), "click Knob Buttons/Submit");
        else if (step[0] == "Stir") foreach (string turn in step.Skip(1)) Run("click Stir Buttons/" + Sending("Stir Buttons", turn));
        else if (step[0] == "POUR") Run("drag Extra Items/Cauldron(Clone) Extra Items/Vial(Clone)");
        else
        {
            for (int i = Measures; i > 0; i--) Run("click Conversion Buttons/Add");
            Run("click Conversion Buttons/Submit");
        }
    }

    void DoUntil(string kind)
    {
        // Capped at 12 steps, so if the kind never comes the assertion fails instead of the loop
        // running on.
        for (int i = 0; i < 12 && !Step[0].StartsWith(kind); i++) Do();
        Assert.StartsWith(kind, Step[0]);
    }

    [Fact]
    public void RecipeListsTheStepsStrikesOutThoseDoneAndMovesTheTutorialOn()
    {
        Begin();
        GennericTutorial tutorial = Find("Tutorials/Tutorial 1").GetComponent<GennericTutorial>();
        // Opening the recipe moves the tutorial to stage 1 and closing it moves it to stage 2;
        // doing the first step then moves it to 3.
        Run("click Recipe");
        Assert.True(Find("Recipe Menu").activeSelf);
        Assert.Equal(1, tutorial.currentStage);
        Assert.StartsWith("Take a cauldron.\nAdd a frog.\nPour ", Shown("Recipe Menu/List"));
        Assert.EndsWith("Take a vial.\nPour the potion into the vial.\n", Shown("Recipe Menu/List"));
        Run("click Recipe Menu/Close");
        Assert.False(Find("Recipe Menu").activeSelf);
        Assert.Equal(2, tutorial.currentStage);
        Do();
        // A finished step is struck out with <s> tags.
        Assert.StartsWith("<s>Take a cauldron.</s> \nAdd a frog.\n", Shown("Recipe Menu/List"));
        Assert.Equal(3, tutorial.currentStage);
    }

    [Fact]
    public void TheRightItemMovesOnAndTheCauldronSpawnsItsItemAWrongOneShowsTheMessage()
    {
        Begin();
        // The wrong item gives a hint, leaves the step at 0 and spawns nothing.
        Run("click Shelf/frog");
        Assert.Equal("Look for the cauldron on the shelf.", Shown("Pop Up(Clone)"));
        Assert.Equal(0, Potions.recipeStep);
        Assert.Equal(0, Find("Extra Items").transform.childCount);
        Run("click Shelf/cauldron");
        Assert.Equal(1, Potions.recipeStep);
        Assert.InRange(Potions.answeredTopics[0].average_ans_time, 0, Potions.timer / 2);
        Assert.Equal(new Vector3(-12.2f, -5, 0), Find("Extra Items/Cauldron(Clone)").transform.position);
        Run("click Shelf/mushroom");
        Assert.Equal("That is not a frog.", Shown("Pop Up(Clone)"));
        Assert.Equal(1, Potions.recipeStep);
    }

    [Fact]
    public void AKnobAnswerTurnsTheDialAndSubmitChecksIt()
    {
        Begin();
        DoUntil("KNOB");
        // The wrong button is the one sending an empty value.
        int right = Sending("Knob Buttons", "Correct"), wrong = Sending("Knob Buttons", "");
        Assert.True(Find("Knob Buttons/" + right + "/Fraction").activeSelf);
        Assert.Equal("1/2", Shown("Knob Buttons/" + right + "/Fraction/Numerator") + "/" + Shown("Knob Buttons/" + right + "/Fraction/Denominator"));
        Run("click Knob Buttons/" + wrong);
        // The expected dial angle depends on which button index is the wrong one, checked to 1
        // degree.
        Assert.Equal(new[] { 66, 0, 294 }[wrong], Find("Dial").transform.eulerAngles.z, 1);
        Run("click Knob Buttons/Submit");
        Assert.Equal("2/4 is two of four equal parts. Which fraction is the same?", Shown("Pop Up(Clone)"));
        Assert.Equal("KNOB", Step[0]);
        Run("click Knob Buttons/" + right, "click Knob Buttons/Submit");
        Assert.StartsWith("Stir", Step[0]);
        Assert.False(Find("Knob Buttons").activeSelf);
    }

    [Fact]
    public void AddAndRemoveCountTheMeasuresAndSubmitChecksTheCount()
    {
        Begin();
        DoUntil("CONVERSION");
        // Two adds past the right count and one remove leave one measure too many.
        for (int i = 0; i < Measures + 2; i++) Run("click Conversion Buttons/Add");
        Run("click Conversion Buttons/Remove");
        Assert.Equal(Measures + 1 + " quarter litres", Shown("Conversion Buttons/Count"));
        // Markers 0 to Measures are shown, one for each of the Measures + 1 scoops now counted.
        Assert.Equal(Enumerable.Range(0, 10).Select(i => i <= Measures), Enumerable.Range(0, 10).Select(i => Find("Conversion Buttons/Jug/Markers/" + i).activeSelf));
        Assert.Equal(@"\frac{3}{4}", Find("Conversion Buttons/Jug/Labels/2").GetComponent<TEXDraw3D>().text);
        Run("click Conversion Buttons/Submit");
        Assert.Equal("Each scoop is 1/4 litre. Count again.", Shown("Pop Up(Clone)"));
        Assert.StartsWith("CONVERSION", Step[0]);
        // Removing the extra scoop makes the count right, and the recipe moves on to its knob
        // step.
        Run("click Conversion Buttons/Remove", "click Conversion Buttons/Submit");
        Assert.Equal("KNOB", Step[0]);
    }

    [Fact]
    public void AWrongCountWhereTheMessageAsksForTheAnimationExplodesThePotionAndStartsTheRecipeAgain()
    {
        Begin();
        // Finishing the first potion leads to the second recipe, whose measuring step answers a
        // wrong count with the animation.
        DoUntil("POUR");
        Do();
        DoUntil("CONVERSION");
        Assert.Equal("animation", Potions.recipes[1].errorMessage[Potions.recipeStep]);
        // The test takes four scoops to be a wrong count for this step.
        Run("click Conversion Buttons/Add", "click Conversion Buttons/Add", "click Conversion Buttons/Add", "click Conversion Buttons/Add", "click Conversion Buttons/Submit");
        // The animation replaces the pop-up: the recipe goes back to step 0, its items are removed
        // and a red explosion appears, gone 0.5 s later.
        Assert.Equal(0, Potions.recipeStep);
        Assert.Equal(0, Find("Extra Items").transform.childCount);
        Assert.Equal(Color.red, Find("Explosion(Clone)").GetComponent<SpriteRenderer>().color);
        Assert.Null(Find("Pop Up(Clone)"));
        Run("wait 0.5");
        Assert.Null(Find("Explosion(Clone)"));
    }

    [Fact]
    public void TheStirsAreCheckedInOrderAndAWrongOneDestroysThePotion()
    {
        Begin();
        DoUntil("Stir");
        Assert.Equal(new[] { "Stir", "1/2", "1/4" }, Step);
        // Half twice is wrong because the second stir must be a quarter, so the potion is
        // destroyed and the recipe restarts.
        Run("click Stir Buttons/Half", "click Stir Buttons/Half");
        Assert.Equal(0, Potions.recipeStep);
        Assert.Equal(0, Find("Extra Items").transform.childCount);
        Assert.NotNull(Find("Explosion(Clone)"));
        DoUntil("Stir");
        Run("click Stir Buttons/Half");
        Assert.Equal("Stir", Step[0]);
        Run("click Stir Buttons/Quarter");
        Assert.Equal(new[] { "ITEM", "vial" }, Step);
    }

    [Fact]
    public void TheCauldronDraggedOntoTheVialCompletesThePotionAndTwoEndTheStage()
    {
        Begin();
        DoUntil("POUR");
        Assert.NotNull(Find("Extra Items/Vial(Clone)"));
        // Dropping the cauldron anywhere but on the vial does not finish the potion.
        Run("drag Extra Items/Cauldron(Clone) 0 -5");
        Assert.Equal(0, Potions.recipeNO);
        Do();
        Assert.Equal(1, Potions.recipeNO);
        Assert.Equal(0, Find("Extra Items").transform.childCount);
        Assert.StartsWith("Take a cauldron.\nAdd a mushroom.", Shown("Recipe Menu/List"));
        DoUntil("POUR");
        Do();
        Assert.Equal("LEVEL COMPLETE!", Shown("Pop Up(Clone)"));
        // After the level-complete message the next stage loads, with its own tutorial and recipe.
        Run("wait 1.6");
        Assert.Equal(1, Potions.stage);
        Assert.True(Find("Tutorials/Tutorial 2").activeSelf);
        Assert.StartsWith("Take a cauldron.\nAdd a feather.", Shown("Recipe Menu/List"));
    }

    [Fact]
    public void ThreeStagesOfTwoPotionsEachOpenTheWorksheet()
    {
        Begin();
        for (int potion = 1; potion <= 6; potion++)
        {
            DoUntil("POUR");
            Do();
            Assert.Equal(potion, Potions.recipeNO);
            // Each even potion ends a stage, so the loop waits for the next one to load.
            if (potion % 2 == 0) Run("wait 1.6");
        }
        Assert.DoesNotContain(log, line => line.StartsWith("Exception"));
        Assert.Equal(2, Potions.stage);
        Assert.True(Find("Worksheet").activeSelf);
        // The first worksheet mode shows four questions that each begin "How many".
        Run("click Worksheet/Sheet/Modes/Mode 1");
        Assert.All(Enumerable.Range(0, 4), j => Assert.StartsWith("How many", Shown("Worksheet/Sheet/Mode Sheets/Fill In/Questions/" + j)));
    }

    // The sheets: amounts that fit their measures; the same steps, answers and animations in each language, in its own words
    [Fact]
    public void TheSheetsAmountsFitTheirMeasuresAndFrenchAndDutchGiveTheEnglishRecipesInTheirOwnWords()
    {
        Begin();
        // One line per step: the kind without its trailing digits, the fields joined by "|" with
        // field 3 blanked when a row has more than four fields, and then A, - or M for an
        // animation, no message or a written message. Those parts can differ between languages,
        // while the rest must match English.
        string Codes() => string.Join("\n", Potions.recipes.SelectMany(r => r.questionType.Select((t, i) =>
            string.Join("|", t.Select((x, k) => k == 0 ? x.TrimEnd("0123456789".ToCharArray()) : k == 3 && t.Length > 4 ? "" : x))
            + (r.errorMessage[i] == "animation" ? " A" : r.errorMessage[i] == "" ? " -" : " M"))));
        string english = Codes();
        // each amount that a recipe may ask for is the count of measures that the game checks
        foreach (string[] t in Potions.recipes.SelectMany(r => r.questionType).Where(t => t[0].StartsWith("CONVERSION")))
        {
            string[] amounts = t[1].Split(',');
            // Amount z over the measure must equal z, or z + 1 when the first amount is not "0":
            // with "0,1/4,1/2" and "1/4" this gives 1 and 2. This is the count that Measures
            // types.
            for (int z = 1; z < amounts.Length; z++) Assert.Equal(z + (amounts[0] != "0" ? 1 : 0), Value(amounts[z]) / Value(t[2]), 6);
        }
        foreach (string[] language in new[] { new[] { "French", "Prends un chaudron.", "Recette" }, new[] { "Dutch", "Pak een ketel.", "Recept" } })
        {
            // The language is set on the save object, and the scene is then reloaded so the new
            // language takes effect.
            Find("Save Object").GetComponent<FramingSave>().languageSelected = language[0];
            Run("scene Game5", "wait 0.2");
            Assert.Equal(english, Codes());
            Assert.StartsWith(language[1] + "\n", Shown("Recipe Menu/List"));
            Assert.Equal(language[2], Shown("Recipe/Label"));
        }
    }
}
