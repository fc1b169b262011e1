/*
 * Checks engine behaviour the game relies on. Loading a scene destroys the level's singletons and
 * creates new ones while the profile manager survives. Pausing stops the level clock while
 * animators and timed effects go on. A wound taken from the pool follows the interaction state set
 * on the current layer.
 */
using UnityEngine;
using Xunit;

public class EngineTests : GameTest
{
    [Fact]
    public void SceneLoadKeepsTheProfileAndReplacesTheLevelsSingletons()
    {
        ToLevel(2);
        GameLogic first = GameLogic.Instance;
        ProfileManager profile = ProfileManager.Instance;

        Application.LoadLevel(3);
        Run("wait 0.1");

        // Compared with == so that a destroyed object counts as null, although the reference
        // itself still points to the old instance, as the next line shows.
        Assert.True(first == null);
        Assert.NotSame(first, GameLogic.Instance);
        Assert.NotNull(GameLogic.Instance);
        Assert.Same(profile, ProfileManager.Instance);
        Assert.Equal("Level03", Application.loadedLevelName);
    }

    [Fact]
    public void PauseStopsThePlayersClockWhileAnimatorsRun()
    {
        ToLevel(2);
        Run("click PauseButton", "wait 0.1");
        string time = Text("HRMTime");
        // The sparkles are still active 0.1 seconds after the click; the asserts after the
        // 2-second wait show them gone and the pause screen's animator advanced, while the clock
        // text has not changed.
        Assert.True(Find("Sparkles").activeSelf);

        Run("wait 2");

        Assert.True(GameLogic.Instance.IsPaused);
        Assert.Equal(time, Text("HRMTime"));
        Assert.Null(Find("Sparkles"));
        Assert.Equal("PauseActive", Find("PauseScreen").GetComponent<Animator>().CurrentState);
    }

    [Fact]
    public void APooledWoundRegistersWithTheCurrentLayer()
    {
        ToLevel(2);
        Run("click Btn_Arm", "wait 1");

        GameObject spawned = WoundPoolManager.Instance.spawn(WoundTypeId.WoundSmallOpen);
        // An empty wound list with false must also turn off the collider of the wound spawned just
        // before, not only the wounds that were in the scene.
        BodyMapManager.Instance.CurrentBodyPart.CurrentActiveLayer.UpdateWoundsInteractionState(new Wound[0], false);

        Assert.False(spawned.GetComponent<Collider2D>().enabled);
        Assert.False(Find("Bruise").GetComponent<Collider2D>().enabled);
    }
}
