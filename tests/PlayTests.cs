/*
 * Plays a level's body parts with each tool, as a player would, and checks how wounds change.
 * Wounds are found by position through WoundAt and TypeAt. Most arm wounds sit on the line y = -2
 * at x = -6, -4, -2, 0, 2, 4 and 6. Progress is read from the HUD's level bar. A hold's length
 * sets the outcome: shorter holds or waits than those used here leave a wound as it was.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PlayTests : LevelTest
{
    [Fact]
    public void TheBodyMapOpensAPartAndTakesItBackOnceHealed()
    {
        ToLevel(2);
        // Tool buttons stay disabled until a body part is opened, and level 2's body map has no
        // leg button.
        Assert.False(Find("Btn_ToolIce").GetComponent<Button>().enabled);
        Assert.Null(Find("Btn_Leg"));

        Run("click Btn_Arm", "wait 1");
        Assert.Null(Find("Part_Chest"));
        Assert.NotNull(Find("ArmSkin"));
        Assert.True(Find("Btn_ToolIce").GetComponent<Button>().enabled);
        Assert.Equal(0, Progress);

        HealArm();
        // Healing every arm wound fills the bar to 1 within three decimals. The skin is then
        // removed, the part is checked off and locked, the chest can be picked and the body map
        // shows again.
        Assert.Equal(1, Progress, 3);
        Assert.Null(Find("ArmSkin"));
        Assert.NotNull(Find("Part_Arm").transform.Find("Check"));
        Assert.False(Find("Btn_Arm").GetComponent<Button>().interactable);
        Assert.True(Find("Btn_Chest").GetComponent<Button>().interactable);
        Assert.True(Find("BodyMapSprite").GetComponent<SpriteRenderer>().enabled);
    }

    [Fact]
    public void IceHealsBruisesAndBurnsAndShrinksSwellings()
    {
        InArm();
        Run("click Btn_ToolIce", "touch -6 -2", "wait 1.6");
        // After 1.6 seconds of ice the bruise's sprite is partly faded. Once the ice has been held
        // for 2.6 seconds and released, the wound is gone and counted in TotalHealedBruises.
        Assert.True(Find("Bruise").transform.Find("Sprite").GetComponent<SpriteRenderer>().color.a < 1);
        Run("wait 1", "release");
        Assert.Null(WoundAt(-6, -2));
        Assert.Equal(1, ProfileManager.Instance.GetData(ProfileData.TotalHealedBruises));

        Use("ToolIce", -4, -2, 2);
        Run("wait 1");
        Assert.Null(WoundAt(-4, -2));

        Use("ToolScalpel", 6, -2);
        Use("ToolSuction", 6, -2, 3);
        // The scalpel opens the abscess at (6, -2) and suction drains it, leaving a swollen small
        // open wound; ice then only takes the swelling away.
        Assert.Equal(WoundTypeId.WoundSmallOpenSwollen, TypeAt(6, -2));
        Use("ToolIce", 6, -2, 2);
        Assert.Equal(WoundTypeId.WoundSmallOpen, TypeAt(6, -2));
        // Five treatments so far (two ices, scalpel, suction, ice) give 5/16. In
        // WorkingOffTargetHurtsAndOpensAWound, one added burn makes a single treatment 1/17.
        Assert.Equal(5f / 16, Progress, 3);
    }

    [Fact]
    public void LaserSealsClosedWoundsAndHealsBloodVessels()
    {
        InArm();
        Use("ToolLaser", -2, -2);
        Run("wait 1.5");
        Assert.Null(WoundAt(-2, -2));
        Use("ToolLaser", 0, -2);
        // The laser removes the closed wound at (-2, -2) after 1.5 seconds but only seals the one
        // at (0, -2), which the cotton ball must then clean.
        Assert.Equal(WoundTypeId.WoundSmallSealed, TypeAt(0, -2));

        Drag("ToolForceps", 4, -2, 0, 1.8f);
        Run("wait 1.5");
        Use("ToolSuction", 4, -2, 3);
        Stitch(4, -2);
        Use("ToolLaser", 4, -2);

        Assert.Equal(WoundTypeId.WoundMedSealed, TypeAt(4, -2));
        // Sealing takes the three stitches off the wound and returns them to the stitch pool's
        // root.
        Assert.Empty(WoundAt(4, -2).GetComponentsInChildren<Stitch>());
        Assert.Equal(3, WoundStitchPoolManager.Instance.root.transform.childCount);
    }

    [Fact]
    public void CottonBallCleansSealedWoundsAfterHolding()
    {
        InArm();
        Use("ToolLaser", 0, -2);
        // A one-second hold does not clean the sealed wound; a two-second hold and a further
        // second remove it.
        Use("ToolCottonBall", 0, -2, 1);
        Assert.Equal(WoundTypeId.WoundSmallSealed, TypeAt(0, -2));

        Use("ToolCottonBall", 0, -2, 2);
        Run("wait 1");
        Assert.Null(WoundAt(0, -2));
    }

    [Fact]
    public void SuctionDrainsPointByPoint()
    {
        InArm();
        GameObject fat = Find("Fat");
        Run("click Btn_ToolSuction", "touch 2 -2", "wait 0.35");
        // After 0.35 seconds of suction at y = -2, at least one fat point is above that y. After
        // 0.85 seconds one collider is left and the wound is still there, and it only goes once
        // suction is held longer and released.
        Assert.Contains(fat.GetComponentsInChildren<Collider2D>(), point => point.transform.position.y > -2);
        Run("wait 0.5");
        Assert.Single(fat.GetComponentsInChildren<Collider2D>());
        Assert.NotNull(WoundAt(2, -2));

        Run("wait 1", "release");
        Assert.Null(WoundAt(2, -2));
    }

    [Fact]
    public void NeedleStitchesOpenWoundsClosed()
    {
        InArm();
        Drag("ToolForceps", 4, -2, 0, 1.8f);
        Run("wait 1.5");
        Use("ToolSuction", 4, -2, 3);
        Assert.Equal(WoundTypeId.WoundMedOpen, TypeAt(4, -2));

        Run("click Btn_ToolNeedle", "touch 4.3 -2.4", "release");
        Stitch stitch = WoundAt(4, -2).GetComponentInChildren<Stitch>();
        // The stitch lands at the wound's x (4) but at the touch's y (-2.4). The vectors are
        // compared as strings so that tiny float differences do not fail the test.
        Assert.Equal(new Vector3(4, -2.4f, 0).ToString(), stitch.transform.position.ToString());

        Stitch(4, -2);
        Assert.Equal(WoundTypeId.WoundMedClosed, TypeAt(4, -2));
        // The single stitch plus the three from Stitch close the wound with four stitches.
        Assert.Equal(4, WoundAt(4, -2).GetComponentsInChildren<Stitch>().Length);
    }

    [Fact]
    public void ScalpelOpensAbscessesAndCutsIntoInnerLayers()
    {
        InArm();
        Use("ToolScalpel", 6, -2);
        // A scalpel cut on the arm's abscess leaves an open, swollen, infected wound.
        Assert.Equal(WoundTypeId.WoundSmallOpenSwollenInfected, TypeAt(6, -2));

        ToLevel(3);
        Run("click Btn_Chest", "wait 1.5");
        // The chest's scalpel path appears only once the bruise at (-4, -2) is healed. Cutting
        // along it opens a large wound while the inside is still invisible, and 2 seconds later
        // the skin is gone and the inside fully shown.
        Assert.Null(Find("ScalpelPath"));
        Use("ToolIce", -4, -2, 2);
        Run("wait 1");
        Assert.NotNull(Find("ScalpelPath"));
        Run("click Btn_ToolScalpel", "touch -1 -2", "wait 0.1", "move 0 -2", "wait 0.1", "move 1 -2", "wait 0.1", "release");
        Assert.Equal(WoundTypeId.WoundLargeOpen, TypeAt(0, -2));
        Assert.Equal(0, Find("ChestInside").GetComponentInChildren<SpriteRenderer>().color.a);

        Run("wait 2");
        Assert.Null(Find("ChestSkin"));
        Assert.Equal(1, Find("ChestInside").GetComponentInChildren<SpriteRenderer>().color.a);
    }

    [Fact]
    public void ForcepsPullObjectsAndTransplantOrgans()
    {
        ToLevel(3);
        OpenChest();
        Drag("ToolForceps", 0, 0, 0, 1.8f);
        Run("wait 2");
        // Dragging the organ from (0, 0) to the tray at y = 1.8 swaps in a healthy organ. Dragging
        // it back completes the transplant, closes the inside, restores the skin and counts a
        // healed organ.
        Assert.Equal("BandejaIdle", Find("Tray").GetComponent<Animator>().CurrentState);
        Assert.NotNull(Find("TraySprite").transform.Find("HealthyOrgan"));

        Drag("ToolForceps", 0, 1.8f, 0, 0);
        Run("wait 3");
        Assert.Null(Find("ChestInside"));
        Assert.NotNull(Find("ChestSkin"));
        Assert.Equal(1, ProfileManager.Instance.GetData(ProfileData.TotalHealedOrgans));

        Stitch(0, -2);
        Use("ToolLaser", 0, -2);
        Use("ToolCottonBall", 0, -2, 2);
        Run("wait 4", "click Btn_Arm", "wait 1");
        // In the arm, the splinter is dragged to (2, 0) instead of to the tray. The tray is still
        // shown while it is held; on release the tray goes out and the object snaps back into the
        // wound at (4, -2).
        Run("click Btn_ToolForceps", "touch 4 -2", "move 2 0", "wait 0.2");
        Assert.NotNull(Find("Tray"));
        Run("release");
        Assert.Equal("BandejaOut", Find("Tray").GetComponent<Animator>().CurrentState);
        Run("wait 1.5");
        Assert.Equal(WoundTypeId.WoundMedOpenInfectedObject, TypeAt(4, -2));
        Assert.Equal(new Vector3(4, -2, 0), WoundAt(4, -2).transform.Find("Object").position);
        Assert.Null(Find("Tray"));

        // Another tool picked while the tray goes out: the forceps holds nothing after.
        Drag("ToolForceps", 4, -2, 0, 1.8f);
        Run("click Btn_ToolLaser", "wait 1.5");
        Assert.Equal(WoundTypeId.WoundMedOpenInfected, TypeAt(4, -2));
        Assert.Null(WoundAt(4, -2).transform.Find("Object"));
        Assert.Null(Find("Tray"));
        // Touching empty skin with the forceps after that gives no fail feedback.
        Run("click Btn_ToolForceps", "touch -6 2", "release");
        Assert.Null(Find("FailFeedback"));
    }

    [Fact]
    public void WorkingOffTargetHurtsAndOpensAWound()
    {
        InArm();
        // Off-target laser work gives no feedback for 2.9 seconds. In the next 0.2 seconds the
        // heart rate drops by 10 to 13, a fail effect plays and a burn wound appears at the
        // touched point.
        Run("click Btn_ToolLaser", "touch -5 0.5", "wait 2.9");
        Assert.Null(Find("FailFeedback"));
        int hrm = int.Parse(Text("HRMValue"));
        Run("wait 0.2");

        Assert.InRange(hrm - int.Parse(Text("HRMValue")), 10, 13);
        Assert.NotNull(Find("FailFeedback"));
        Assert.NotNull(Find("EffectWoundHealFail1") ?? Find("EffectWoundHealFail2") ?? Find("EffectWoundHealFail3"));
        Assert.Equal(WoundTypeId.Burn, TypeAt(-5, 0.5f));
        Run("release", "click Btn_ToolIce");
        Use("ToolIce", -6, -2, 2);
        // The new burn adds a wound to the level, so healing one bruise gives 1/17.
        Assert.Equal(1f / 17, Progress, 3);

        Run("wait 1");
        // The fail feedback is gone again a second later.
        Assert.Null(Find("FailFeedback"));
    }

    [Fact]
    public void TheClockAndTheHeartRateRunDownToTheGameOver()
    {
        InArm();
        string time = Text("HRMTime");
        // Nine seconds of idle play move the clock and lower the heart rate below 100.
        Run("wait 9");
        Assert.NotEqual(time, Text("HRMTime"));
        Assert.True(int.Parse(Text("HRMValue")) < 100);

        // Continuous off-target damage turns the monitor yellow by 16 seconds and red by a further
        // 6, and starts the low heart rate music.
        Run("click Btn_ToolLaser", "touch -5 0.5", "wait 16");
        Assert.Equal("HRMYellow", Find("HRMMonitor").GetComponent<Animator>().CurrentState);
        Run("wait 6");
        Assert.Equal("HRMRed", Find("HRMMonitor").GetComponent<Animator>().CurrentState);
        Assert.True(Find("LevelMusicLowHRM").GetComponent<AudioSource>().isPlaying);
        Run("release");

        int hrm = int.Parse(Text("HRMValue"));
        Use("ToolIce", -6, -2, 2);
        // Healing the bruise raises the heart rate by 2 to 5.
        Assert.InRange(int.Parse(Text("HRMValue")) - hrm, 2, 5);

        // Fifteen more seconds of damage bring the heart rate to 0, which opens the game over
        // screen and pauses the game.
        Run("click Btn_ToolLaser", "touch -5 0.5", "wait 15");
        Assert.Equal("0", Text("HRMValue"));
        Assert.NotNull(Find("GameOverScreen"));
        Assert.True(GameLogic.Instance.IsPaused);
    }
}
