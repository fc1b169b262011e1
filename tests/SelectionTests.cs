/*
 * Drives the level-selection screen through scripted commands and checks which patient buttons
 * unlock, which star sprites show, how a patient's story plays before its level loads, how Back
 * and Escape step out, and that the rate button reports once. Several tests write the preferences
 * file before navigating, so their assertions depend on that saved progress being read when the
 * screen opens.
 */
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SelectionTests : GameTest
{
    /// <summary>
    /// Buttons are found by the name pattern Patient{level}Button, so level 3 resolves to
    /// Patient3Button.
    /// </summary>
    static Button Patient(int level) { return Find("Patient" + level + "Button").GetComponent<Button>(); }

    [Fact]
    public void ANewProfileUnlocksOnlyTheFirstPatientAndUnlockAllTheRest()
    {
        ToLevelSelection();
        Assert.True(Patient(1).interactable);
        Assert.False(Patient(2).interactable);

        Run("click UnlockAll");

        for (int level = 1; level <= 5; level++) Assert.True(Patient(level).interactable);
    }

    [Fact]
    public void PatientsShowTheirProgressAndStars()
    {
        // LastCompletedLevel=2 is expected to unlock patient 3 but not 4, while the per-level star
        // keys use two-digit level numbers such as Level01.
        File.WriteAllLines(Prefs, new[] { "LastCompletedLevel=2", "BestStarsLevel01=3", "StarNoErrorsLevel01=2",
            "BestStarsLevel02=2", "StarNoErrorsLevel02=0" });
        ToLevelSelection();

        Assert.True(Patient(3).interactable);
        Assert.False(Patient(4).interactable);
        Transform first = Find("Patient1").transform, second = Find("Patient2").transform;
        Assert.Equal("StarNoError", first.Find("Star2").GetComponent<Image>().sprite.name);
        Assert.Equal("StarTime", first.Find("Star3").GetComponent<Image>().sprite.name);
        Assert.Equal("StarTime", second.Find("Star2").GetComponent<Image>().sprite.name);
        Assert.False(second.Find("Star3").gameObject.activeSelf);
        // Patient 3 is unlocked but has no saved stars, so even its first star stays hidden.
        Assert.False(Find("Patient3").transform.Find("Star1").gameObject.activeSelf);
    }

    [Fact]
    public void AStoryIsToldAndItsLevelLoads()
    {
        ToLevelSelection();
        // The waits add up: sparkles exist at 0.1 s, the doors are closing at 0.5 s, and by 1.5 s
        // the doors and patient list are gone and the first story page shows.
        Run("click Patient1Button", "wait 0.1");
        Assert.NotNull(Find("Sparkles"));
        Run("wait 0.4");
        Assert.Equal("ScreenDoorIn", Find("Doors").GetComponent<Animator>().CurrentState);
        Assert.NotNull(Find("Patients"));

        Run("wait 1");
        Assert.Null(Find("Doors"));
        Assert.Null(Find("Patients"));
        Assert.Equal("Story/Patient1_1", Text("StoryText"));
        Assert.Equal("Patient1", Find("StoryImage").GetComponent<Image>().sprite.name);

        Run("click UnlockAll", "click ContinueStory", "wait 1");
        Assert.Equal("Story/Patient1_2", Text("StoryText"));
        Assert.DoesNotContain("Cheat used", Log);

        Run("click ContinueStory", "wait 3");
        Assert.Equal("Level01", Application.loadedLevelName);
    }

    [Fact]
    public void BackClosesTheStoryThenLeavesForTheMainMenu()
    {
        ToLevelSelection();
        // The first Back only closes the story and returns to the patient list; Escape is what
        // then leaves for the main menu.
        Run("click Patient1Button", "wait 1.5", "click Back", "wait 1.5");
        Assert.Null(Find("Story"));
        Assert.NotNull(Find("Patients"));

        Run("key Escape", "wait 3");
        Assert.Equal("MainMenu", Application.loadedLevelName);
    }

    [Fact]
    public void ArrivingFromTheNextLevelButtonOpensTheNextStoryOnce()
    {
        // Level 2 is completed and flagged as just played from its next-level button, so scene 7
        // opens with no patient list and goes straight to patient 3's story.
        File.WriteAllLines(Prefs, new[] { "LastCompletedLevel=2" });
        ToMainMenu();
        ProfileManager.Instance.SetData(ProfileData.ComingFromNextLevel, 2);
        ProfileManager.Instance.SetData(ProfileData.LastLevelPlayed, 2);
        Application.LoadLevel(7);
        Run("wait 0.1");
        Assert.Null(Find("Patients"));

        Run("wait 1");
        Assert.Equal("Story/Patient3_1", Text("StoryText"));

        Run("click ContinueStory", "wait 1", "click ContinueStory", "wait 3", "click PauseButton", "wait 1", "click Pause_LevelSelection", "wait 2");
        Assert.Equal("LevelSelection", Application.loadedLevelName);
        Assert.NotNull(Find("Patients"));
        Assert.Null(Find("Story"));
    }

    [Fact]
    public void RateUsOpensTheStoreAndSendsItsEventOnce()
    {
        ToLevelSelection();
        // Two clicks must open the store URL, but Single requires exactly one trackEvent entry in
        // the log.
        Run("click RateUs", "click RateUs");

        Assert.Contains("Application.OpenURL: market://", Log);
        Assert.Single(System.Text.RegularExpressions.Regex.Matches(Log, "Adjust.trackEvent: ksew1i"));
    }
}
