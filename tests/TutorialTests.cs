/*
 * Plays level one's tutorial through the arm and chest, checking each prompt's localisation term,
 * which tool buttons are usable, and when a step hands control back to the player. One test edits
 * the step list after the level loads to switch on extra finish conditions, another registers a
 * scene build that swaps in its own step, and the last checks that a completed level shows no
 * tutorial.
 */
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class TutorialTests : LevelTest
{
    /// <summary>
    /// Shows("UseIce") expects the text Tutorial/UseIce and also that the tutorial is still flagged
    /// as showing.
    /// </summary>
    void Shows(string term)
    {
        Assert.Equal("Tutorial/" + term, Text("TutorialText"));
        Assert.True(LevelConfigManager.Instance.IsShowingTutorial());
    }

    /// <summary>
    /// Reads the button component's enabled flag, which is separate from the interactable flag
    /// checked on body-part buttons.
    /// </summary>
    static bool Usable(string tool) { return Find("Btn_" + tool).GetComponent<Button>().enabled; }

    [Fact]
    public void LevelOnesTutorialStepsThroughEachKindAndCondition()
    {
        ToLevel(1, false);
        Shows("SelectArm");
        Assert.False(Find("Btn_Chest").GetComponent<Button>().interactable);
        Run("click Btn_Arm", "wait 1");

        Shows("UseIce");
        Assert.True(Usable("ToolIce"));
        Assert.False(Usable("ToolLaser"));
        Assert.NotNull(Find("TutorialIndicator"));
        Assert.NotNull(Find("EffectTutorialIndicator"));
        // The burn's collider is off while the ice step runs and is on once that step ends.
        Assert.False(Find("Burn").GetComponent<Collider2D>().enabled);
        Use("ToolIce", -6, -2, 2);
        Run("wait 1");
        Assert.True(Find("Burn").GetComponent<Collider2D>().enabled);
        Assert.True(Usable("ToolLaser"));
        Assert.False(ToolManager.Instance.ToolIce.gameObject.activeSelf);

        Shows("TryLaser");
        // Holding the laser 3.2 s on the wound at (-5, 0.5) must clear it while keeping HRMValue
        // at or below 90.
        Run("click Btn_ToolLaser", "touch -5 0.5", "wait 3.2", "release");
        Assert.True(int.Parse(Text("HRMValue")) <= 90);
        Assert.Null(WoundAt(-5, 0.5f));
        Use("ToolLaser", -2, -2);
        Run("wait 0.5");

        Shows("PickATool");
        Run("click Btn_ToolLaser", "wait 0.5");
        Shows("DrainFat");
        Assert.True(ToolManager.Instance.ToolLaser.gameObject.activeSelf);
        Use("ToolLaser", 0, -2);
        Use("ToolSuction", 2, -2, 3);
        Run("wait 0.5");

        Shows("PullTheSplinter");
        // The tutorial stops showing while the splinter is still held; only after release does the
        // wound at (4, -2) become WoundMedOpenInfected.
        Run("click Btn_ToolForceps", "touch 4 -2", "move 0 1.8", "wait 0.5");
        Assert.False(LevelConfigManager.Instance.IsShowingTutorial());
        Run("release", "wait 1.5");
        Assert.Equal(WoundTypeId.WoundMedOpenInfected, TypeAt(4, -2));
        Assert.Null(Find("TutorialText"));

        Use("ToolIce", -4, -2, 2);
        FinishArm();

        Shows("SelectChest");
        Run("click Btn_Chest", "wait 1");
        Shows("CutThePath");
        Use("ToolIce", -4, -2, 2);
        Run("wait 1");
        CutPath();
        Shows("InsideTheChest");
        Use("ToolScalpel", -0.9f, 0.9f, 0);
        Run("wait 0.5");
        Assert.False(LevelConfigManager.Instance.IsShowingTutorial());
        Use("ToolScalpel", 0.9f, 0.9f, 0);
        // The step stops showing after the first incision, and the next two cuts finish the
        // opening that leads to TakeTheHeart.
        Use("ToolScalpel", 0, -0.9f, 0);

        Shows("TakeTheHeart");
        Run("click Btn_ToolForceps", "touch 0 0", "move 0 1.8", "wait 0.5", "release", "wait 0.3");
        Shows("ChangeTheHeart");
        // While ChangeTheHeart shows the scalpel is disabled; 1.5 s later HealTheInside enables it
        // again and the forceps are unequipped.
        Assert.False(Usable("ToolScalpel"));
        Run("wait 1.5");
        Shows("HealTheInside");
        Assert.True(Usable("ToolScalpel"));
        Assert.False(ToolManager.Instance.ToolForceps.gameObject.activeSelf);
        Drag("ToolForceps", 0, 1.8f, 0, 0);
        Run("wait 1");
        Assert.Null(Find("TutorialText"));

        Run("wait 2");
        Stitch(0, -2);
        Use("ToolLaser", 0, -2);
        Use("ToolCottonBall", 0, -2, 2);
        Run("wait 7");
        // LastCompletedLevel becomes 1 only once stitching and treatment finish, and a replay
        // afterwards shows no tutorial panel.
        Assert.Equal(1, ProfileManager.Instance.GetData(ProfileData.LastCompletedLevel));

        Run("click LevelComplete_Replay", "wait 2");
        Assert.Equal("Level01", Application.loadedLevelName);
        Assert.Null(Find("TutorialPanel"));
    }

    [Fact]
    public void AStepsExtraFinishConditionAndUnequipEndWithTheStep()
    {
        ToLevel(1, false);
        // Steps are indexed from zero in play order, so index 5 is PullTheSplinter and index 8 is
        // InsideTheChest; edits made after the level loads but before the arm is clicked still
        // take effect.
        System.Collections.Generic.List<TutorialData> steps = LevelConfigManager.Instance.TutorialManager.TutorialsInlevel;
        steps[1].FinishWhenThisToolIsUsed = ToolType.ToolLaser;
        steps[6].FinishAfterToolChange = true;
        steps[8].FinishAfterToolChange = true;
        steps[5].RemoveEquippedToolAfterTutorial = true;

        Run("click Btn_Arm", "wait 1");
        Use("ToolIce", -6, -2, 2);
        Run("wait 1");
        Shows("TryLaser");
        Use("ToolLaser", -2, -2);
        Run("wait 0.5");
        Shows("PickATool");
        Run("click Btn_ToolLaser", "wait 0.5");
        Use("ToolLaser", 0, -2);
        Use("ToolSuction", 2, -2, 3);
        Run("wait 0.5", "click Btn_ToolForceps", "touch 4 -2", "move 0 1.8", "wait 0.5", "release", "wait 1.5");
        // With RemoveEquippedToolAfterTutorial on step 5, the forceps are unequipped when the
        // splinter step ends and must be clicked again.
        Assert.False(ToolManager.Instance.ToolForceps.gameObject.activeSelf);
        Run("click Btn_ToolForceps");
        Assert.True(ToolManager.Instance.ToolForceps.gameObject.activeSelf);
        Use("ToolIce", -4, -2, 2);
        FinishArm();

        Run("click Btn_Chest", "wait 1");
        Use("ToolIce", -4, -2, 2);
        Shows("CutThePath");
        Run("wait 1");
        CutPath();
        Shows("InsideTheChest");
        // Step 8 finishes on a tool change, so clicking the forceps ends InsideTheChest before any
        // cut is made.
        Run("click Btn_ToolForceps", "wait 0.5");
        foreach (float[] cut in new[] { new[] { -0.9f, 0.9f }, new[] { 0.9f, 0.9f }, new[] { 0, -0.9f } }) Use("ToolScalpel", cut[0], cut[1], 0);
        Shows("TakeTheHeart");
        Run("click Btn_ToolForceps", "touch 0 0", "move 0 1.8", "wait 0.5", "release", "wait 0.3");
        Shows("ChangeTheHeart");
    }

    [Fact]
    public void ALayerStepShowsOnceWhenSeveralOfItsLayersAreEnabled()
    {
        ToLevelSelection();
        // The step has no wounds and ends when the cotton ball is used; it lists both an inside
        // layer and the outer layer of the chest, and the test expects one prompt while both are
        // enabled.
        TutorialData step = new TutorialData { TutorialLocTerm = "Tutorial/Layers", WoundsInTutorial = new Wound[0], FinishWhenThisToolIsUsed = ToolType.ToolCottonBall };
        // Scene 1 is rebuilt by this callback, so the step list is replaced after
        // Example.Level.Build has created the chest it references.
        Engine.RegisterScene(1, "Level01", () =>
        {
            Example.Level.Build(1);
            BodyPartManager chest = Find("Chest").GetComponent<BodyPartManager>();
            step.BodyLayerForTutorial = new[] { chest.InsideBodyLayer[0], chest.OutBodyLayer };
            Find("LevelConfig").GetComponent<LevelConfigManager>().TutorialManager.TutorialsInlevel = new System.Collections.Generic.List<TutorialData> { step };
        });
        Run("click Patient1Button", "wait 2", "click ContinueStory", "wait 1", "click ContinueStory", "wait 3");
        OpenChest();
        Shows("Layers");
        Drag("ToolForceps", 0, 0, 0, 1.8f);
        Run("wait 2");
        Drag("ToolForceps", 0, 1.8f, 0, 0);
        Run("wait 3");
        Assert.NotNull(Find("ChestSkin"));
        Stitch(0, -2);
        Use("ToolLaser", 0, -2);
        Use("ToolCottonBall", 0, -2, 2);
        Run("wait 1");
        // Using the cotton ball is the step's finish condition, so the tutorial is no longer
        // showing afterwards.
        Assert.False(LevelConfigManager.Instance.IsShowingTutorial());
    }

    [Fact]
    public void ACompletedLevelShowsNoTutorialAndDamageOpensWoundsAgain()
    {
        File.WriteAllLines(Prefs, new[] { "LastCompletedLevel=1" });
        ToLevel(1, false);
        // With level 1 already completed, no tutorial panel appears and the chest button is
        // interactable at once.
        Assert.Null(Find("TutorialPanel"));
        Assert.True(Find("Btn_Chest").GetComponent<Button>().interactable);

        // Without the tutorial, holding the laser 3.2 s at (-5, 0.5) leaves a Burn there instead
        // of clearing it as in the tutorial run.
        Run("click Btn_Arm", "wait 1", "click Btn_ToolLaser", "touch -5 0.5", "wait 3.2", "release");
        Assert.Equal(WoundTypeId.Burn, TypeAt(-5, 0.5f));
    }
}
