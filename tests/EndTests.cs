/*
 * Plays whole levels through LevelTest's helpers and checks the screens that end a level. It
 * covers a level complete (score, stars, saved records, ads, the next patient's story) and the
 * last level's achievements. It also covers a game over continued once after a rewarded ad, a
 * skipped or missing ad, and the pause screen. A test that needs earlier progress writes
 * "key=value" lines into Prefs before its first scene starts, because GameTest's constructor
 * deletes that file and the host loads the profile from it. Each test reads the game's console
 * output through Log to check which ads and analytics calls were made.
 */
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class EndTests : LevelTest
{
    /// <summary>
    /// Waits 3 seconds after the chest is healed so that the level complete screen is up before the
    /// callers assert on it; the callers check that the game is paused at that point.
    /// </summary>
    void CompleteLevel(int level)
    {
        InArm(level);
        HealArm();
        HealChest();
        Run("wait 3");
    }

    [Fact]
    public void ALevelCompleteScoresSavesAndLeadsToTheNextStory()
    {
        // Marking level 1 as completed lets the saved LastCompletedLevel move on to 2 once this
        // run finishes level 2.
        File.WriteAllLines(Prefs, new[] { "LastCompletedLevel=1" });
        CompleteLevel(2);

        Assert.True(GameLogic.Instance.IsPaused);
        Player player = GameLogic.Instance.Player;
        Assert.Equal(player.GetCurrentScore().ToString(), Text("LevelComplete_Score"));
        Assert.Equal(3, player.LevelStars);
        Assert.Equal("StarNoError", Find("Star2").GetComponent<Image>().sprite.name);
        Assert.Equal("StarsShown", Find("StarsAnimator").GetComponent<Animator>().CurrentState);
        Assert.NotNull(Find("BestScore"));
        Assert.Null(Find("LevelComplete_Doors"));
        // The best-score and star records are saved under keys ending in the two-digit level
        // number, here "02".
        Assert.Equal(player.GetCurrentScore(), PlayerPrefs.GetInt("BestScoreLevel02"));
        Assert.Equal(3, PlayerPrefs.GetInt("BestStarsLevel02"));
        Assert.Equal(2, PlayerPrefs.GetInt("StarNoErrorsLevel02"));
        Assert.Equal(2, PlayerPrefs.GetInt("StarTimeLevel02"));
        Assert.Equal(2, PlayerPrefs.GetInt("LastCompletedLevel"));

        // More Games, then Next. The log must show the more-apps call, the level's milestone and
        // the closed interstitial. No Adjust event is expected, because the second test shows one
        // sent only for the last level.
        Run("click LevelComplete_MoreGames", "wait 1", "click LevelComplete_Next", "wait 1");
        Assert.Contains("Chartboost.showMoreApps: Default", Log);
        Assert.Contains("SpilEvent: milestoneAchieved name=level02", Log);
        Assert.Contains("SpilEvent: didCloseInterstitial screenType=levelComplete", Log);
        Assert.DoesNotContain("Adjust.trackEvent", Log);
        Assert.Equal("LevelSelection", Application.loadedLevelName);
        Assert.Null(Find("Patients"));
        // The story text holds the term for patient 3's first page, so Next moves on to the story
        // of the next patient.
        Assert.Equal("Story/Patient3_1", Text("StoryText"));

        // The two ContinueStory clicks go through patient 3's story into level 3, and Btn_Arm
        // opens its arm for a second completion.
        Run("click ContinueStory", "wait 1", "click ContinueStory", "wait 3", "click Btn_Arm", "wait 1");
        HealArm();
        HealChest();
        Run("wait 3", "click LevelComplete_Next", "wait 1");
        // One interstitial is shown for each of the two completions' Next clicks, so both counts
        // cover the whole log.
        Assert.Equal(2, Regex.Matches(Log, "Chartboost.showInterstitial").Count);
        Assert.Equal(2, Regex.Matches(Log, "SpilEvent: didDisplayInterstitial").Count);

        // Restarts the host on the same Prefs file, so the assertions after it only pass if the
        // unlocked patient 3 and patient 2's third star were saved.
        Example.Host.Start(Prefs, SystemLanguage.English);
        Run("wait 3", "click Play", "wait 1", "click Easy", "wait 3");
        Assert.True(Find("Patient3Button").GetComponent<Button>().interactable);
        Assert.NotNull(Find("Patient2").transform.Find("Star3"));
    }

    [Fact]
    public void TheLastLevelCompletesTheAchievementsAndSendsItsEventOnce()
    {
        // Levels 1 to 4 are seeded with three stars each and level 4 as the last completed one, so
        // finishing level 5 completes both the levels and the stars achievements.
        File.WriteAllLines(Prefs, new[] { "LastCompletedLevel=4", "BestStarsLevel01=3", "BestStarsLevel02=3", "BestStarsLevel03=3", "BestStarsLevel04=3" });
        CompleteLevel(5);
        Assert.True(AchievementManager.Instance.IsAchievementCompleted(Achievements.CompleteLevels));
        Assert.True(AchievementManager.Instance.IsAchievementCompleted(Achievements.GetStars2));
        Assert.Equal("Gameplay/Btn_LevelSelectionTitle", Text("Title"));

        // Replay reloads the same scene and must leave it running, unpaused and at time scale 1.
        Run("click LevelComplete_MoreGames", "wait 1", "click LevelComplete_Replay", "wait 1");
        Assert.Equal("Level05", Application.loadedLevelName);
        Assert.False(GameLogic.Instance.IsPaused);
        Assert.Equal(1, Time.timeScale);
        Run("click Btn_Arm", "wait 1");
        HealArm();
        HealChest();
        Run("wait 3", "click LevelComplete_Next", "wait 1");

        Assert.Equal("LevelSelection", Application.loadedLevelName);
        Assert.NotNull(Find("Patients"));
        // Level 5 is completed twice in this test, yet its Adjust token must appear in the log
        // exactly once.
        Assert.Single(Regex.Matches(Log, "Adjust.trackEvent: g10wvu"));
    }

    /// <summary>
    /// Holds the laser on bare skin at (-5, 0.5) for 32 seconds. PlayTests shows the heart rate
    /// reaching 0 sooner than that, so the game over screen is up after the final 2-second wait.
    /// </summary>
    void FailByDamage()
    {
        Run("click Btn_ToolLaser", "touch -5 0.5", "wait 32", "release", "wait 2");
    }

    [Fact]
    public void GameOverContinuesOnceAfterTheRewardedAd()
    {
        InArm();
        FailByDamage();
        Assert.True(GameLogic.Instance.IsPaused);
        Assert.Null(Find("FailFeedback"));
        string score = Text("GameOver_Score");
        Assert.True(int.Parse(score) > 0);
        Assert.StartsWith("00:", Text("GameOver_Time"));
        // The first game over offers Continue.
        Assert.NotNull(Find("GameOver_Continue"));

        // The rewarded video finishes because GameTest's constructor sets TestResult to Finished.
        // Half a second later the adrenaline animation plays, and after one more second play
        // resumes with the heart rate at 100, the clock reset to 04:5x and the score unchanged.
        Run("click GameOver_MoreGames", "wait 1", "click GameOver_Continue", "wait 0.5");
        Assert.Contains("Advertisement.Show: rewardedVideo Finished", Log);
        Assert.Equal("Jeringa", Find("Adrenaline").GetComponent<Animator>().CurrentState);
        Run("wait 1");
        Assert.Null(Find("GameOverScreen"));
        Assert.False(GameLogic.Instance.IsPaused);
        Assert.Equal("100", Text("HRMValue"));
        Assert.StartsWith("04:5", Text("HRMTime"));
        Assert.Equal(score, GameLogic.Instance.Player.GetCurrentScore().ToString());

        // Play is checked to work again after the continue: pulling the splinter out with the
        // forceps leaves an infected open wound at (4, -2).
        Drag("ToolForceps", 4, -2, 0, 1.8f);
        Run("wait 1.5");
        Assert.Equal(WoundTypeId.WoundMedOpenInfected, TypeAt(4, -2));

        // A second failure shows the game over panel without a Continue button, so the continue is
        // offered once per level.
        FailByDamage();
        Assert.NotNull(Find("GameOverPanel"));
        Assert.Null(Find("GameOver_Continue"));
        Run("click GameOver_MoreGames", "wait 1", "click GameOver_LevelSelection", "wait 1");
        Assert.Contains("Chartboost.showMoreApps: GameOver", Log);
        Assert.Equal("LevelSelection", Application.loadedLevelName);
    }

    [Fact]
    public void ASkippedOrMissingAdLeavesTheGameOverScreenUsable()
    {
        InArm();
        FailByDamage();
        // A skipped video grants no continue: the panel stays up, the game stays paused and only
        // the dismiss event is logged.
        UnityEngine.Advertisements.Advertisement.TestResult = UnityEngine.Advertisements.ShowResult.Skipped;
        Run("click GameOver_Continue", "wait 2");

        Assert.NotNull(Find("GameOverPanel"));
        Assert.True(GameLogic.Instance.IsPaused);
        Assert.Contains("SpilEvent: didDismissRewardedVideo screenType=GameOver", Log);

        // No ad ready: nothing is shown, and a later sparkle starts none.
        UnityEngine.Advertisements.Advertisement.TestReady = false;
        Run("click GameOver_Continue", "wait 2");
        UnityEngine.Advertisements.Advertisement.TestReady = true;
        Run("click GameOver_MoreGames", "wait 1");
        // The one Advertisement.Show line is the skipped video's from the first Continue click.
        Assert.Single(Log.Split('\n'), line => line.StartsWith("Advertisement.Show"));
        Run("click GameOver_LevelSelection", "wait 1");
        Assert.Equal("LevelSelection", Application.loadedLevelName);
    }

    [Fact]
    public void PauseStopsTheGameAndResumes()
    {
        InArm();
        // The ice is still held on the bruise when the pause button is clicked, so the check below
        // shows that pausing stops the tool's particles.
        Run("click Btn_ToolIce", "touch -6 -2", "wait 0.5", "click PauseButton", "wait 0.5");
        Assert.NotNull(Find("PauseScreen"));
        // Kept to show that the level clock does not move while the pause screen's sound buttons
        // are used.
        string time = Text("HRMTime");
        Assert.Equal(GameLogic.Instance.Player.GetCurrentScore().ToString(), Text("Pause_Score"));
        Assert.StartsWith("00:0", Text("Pause_Time"));
        Assert.False(ToolManager.Instance.ToolIce.GetComponentInChildren<ParticleSystem>().isPlaying);

        Run("click Pause_MusicOn", "wait 0.5");
        Assert.True(MusicManager.Instance.IsMuted);
        Assert.Equal(1, PlayerPrefs.GetInt("MutedMusic"));
        Run("click Pause_SoundOn", "wait 0.5");
        Assert.True(SfxManager.Instance.IsMuted);
        Assert.Equal(1, PlayerPrefs.GetInt("MutedSound"));
        Assert.Equal(time, Text("HRMTime"));

        // The touch from before the pause is released first, then Continue closes the pause screen
        // and unpauses.
        Run("release", "click Pause_Continue", "wait 1");
        Assert.Null(Find("PauseScreen"));
        Assert.False(GameLogic.Instance.IsPaused);

        // Escape opens the pause screen during play and closes it again.
        Run("key Escape", "wait 0.5");
        Assert.NotNull(Find("PauseScreen"));
        Run("key Escape", "wait 1");
        Assert.Null(Find("PauseScreen"));

        // The host's pause and resume commands leave the game paused on the pause screen.
        Run("pause", "resume", "wait 0.5");
        Assert.NotNull(Find("PauseScreen"));
        Assert.True(GameLogic.Instance.IsPaused);
        Run("click Pause_MainMenu", "wait 1");
        Assert.Equal("MainMenu", Application.loadedLevelName);
    }
}
