/*
 * Checks the main menu and its settings. The language comes from the device or from a saved
 * choice, the music and sound switches are saved, and the music keeps playing across scene loads.
 * Screens change only after the sparkle and exit animations, and Escape goes back or quits. The
 * chosen difficulty is stored, and More Games, profile deletion and the debug texts work. Calling
 * ToMainMenu a second time restarts the host on the same Prefs file, which is how these tests
 * check that a choice was saved.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests : GameTest
{
    /// <summary>
    /// Finds the named child of the object tagged SfxContainer, so a test can ask whether that
    /// effect's AudioSource is playing.
    /// </summary>
    static AudioSource Sound(string name) { return GameObject.FindGameObjectWithTag("SfxContainer").transform.Find(name).GetComponent<AudioSource>(); }

    [Theory]
    [InlineData(SystemLanguage.French, "French", "Français")]
    [InlineData(SystemLanguage.German, "German", "Deutsch")]
    [InlineData(SystemLanguage.Japanese, "English", "English")]
    public void TheDevicesLanguageIsPicked(SystemLanguage device, string language, string name)
    {
        ToMainMenu(device);

        Assert.Equal(language, I2.Loc.LocalizationManager.CurrentLanguage);
        Assert.Equal(name, Text("LanguageName"));
        // The flag sprite is named "Flag" followed by the language's name.
        Assert.Equal("Flag" + language, Find("LanguageIcon").GetComponent<Image>().sprite.name);
    }

    [Fact]
    public void AChosenLanguageIsShownAndSaved()
    {
        ToMainMenu();
        Run("click LanguageButton");
        Assert.NotNull(Find("LanguageMenu"));

        Run("click Language_Italian", "wait 0.1");

        Assert.Null(Find("LanguageMenu"));
        Assert.Equal("Italiano", Text("LanguageName"));
        Assert.Equal("Italian", I2.Loc.LocalizationManager.CurrentLanguage);
        // The language is saved as the int value of its LanguageIDs member.
        Assert.Equal((int)LanguageIDs.Italian, PlayerPrefs.GetInt("Language"));
        // The first click opens the menu and the second closes it.
        Run("click LanguageButton", "click LanguageButton");
        Assert.Null(Find("LanguageMenu"));

        // After the restart the Italian name, flag and current language come only from the saved
        // profile.
        ToMainMenu();
        Assert.Equal("Italiano", Text("LanguageName"));
        Assert.Equal("FlagItalian", Find("LanguageIcon").GetComponent<Image>().sprite.name);
        Assert.Equal("Italian", I2.Loc.LocalizationManager.CurrentLanguage);
    }

    [Fact]
    public void MusicIsSwitchedSavedAndKeptAcrossScenes()
    {
        ToMainMenu();
        AudioSource music = MusicManager.Instance.transform.Find("MenuMusic").GetComponent<AudioSource>();
        Assert.True(music.isPlaying);

        Run("click MusicOn", "wait 0.5");
        Assert.True(MusicManager.Instance.IsMuted);
        Assert.False(music.isPlaying);
        Assert.NotNull(Find("MusicOff"));
        Assert.Null(Find("MusicOn"));
        Assert.Equal(1, PlayerPrefs.GetInt("MutedMusic"));

        Run("click MusicOff", "wait 0.5");
        Assert.True(music.isPlaying);
        Assert.Equal(0, PlayerPrefs.GetInt("MutedMusic"));

        // A trip to level selection and back must not add a second music source, and the same
        // AudioSource must still be playing.
        Run("click Play", "wait 1", "click Easy", "wait 3", "click Back", "wait 3");
        Assert.Equal("MainMenu", Application.loadedLevelName);
        Assert.Single(MusicManager.Instance.GetComponentsInChildren<AudioSource>());
        Assert.True(music.isPlaying);
    }

    [Fact]
    public void TheSavedMusicChoiceFollowsTheMusicAfterADeletedProfile()
    {
        ToMainMenu();
        // Mutes the music, deletes the profile, then unmutes. The asserts and the restart check
        // that the last choice, unmuted, is what is saved and what plays.
        Run("click MusicOn", "click DeleteProfile", "click MusicOff");
        Assert.False(MusicManager.Instance.IsMuted);
        Assert.Equal(0, PlayerPrefs.GetInt("MutedMusic"));

        ToMainMenu();
        Assert.False(MusicManager.Instance.IsMuted);
        Assert.True(MusicManager.Instance.transform.Find("MenuMusic").GetComponent<AudioSource>().isPlaying);
    }

    [Fact]
    public void SoundIsSwitchedAndSaved()
    {
        ToMainMenu();
        Run("click SoundOn", "wait 0.5");
        Assert.True(SfxManager.Instance.IsMuted);
        Assert.NotNull(Find("SoundOff"));
        Assert.Equal(1, PlayerPrefs.GetInt("MutedSound"));

        // While sound is muted, a button click plays no click effect.
        Run("click LanguageButton");
        Assert.False(Sound("UIButtonClick").isPlaying);

        Run("click SoundOff");
        Assert.False(SfxManager.Instance.IsMuted);
        Assert.Equal(0, PlayerPrefs.GetInt("MutedSound"));
        // Unmuting plays the click sound at once.
        Assert.True(Sound("UIButtonClick").isPlaying);
    }

    [Fact]
    public void ScreensChangeAfterTheSparkleAndTheExitAnimation()
    {
        ToMainMenu();
        // 0.2 seconds after the click the main menu is still up with its sparkles; the difficulty
        // menu replaces it only after the further 0.5 seconds, with the swoosh sound.
        Run("click Play", "wait 0.2");
        Assert.NotNull(Find("MainMenu"));
        Assert.NotNull(Find("Sparkles"));

        Run("wait 0.5");
        Assert.Null(Find("MainMenu"));
        Assert.NotNull(Find("DifficultyMenu"));
        Assert.True(Sound("ScreenSwoosh").isPlaying);

        // Escape goes back from the difficulty menu to the main menu, and Escape on the main menu
        // quits the application.
        Run("key Escape", "wait 1");
        Assert.NotNull(Find("MainMenu"));
        Assert.Null(Find("DifficultyMenu"));

        Run("click Play", "wait 1", "click DifficultyBack", "wait 1");
        Assert.NotNull(Find("MainMenu"));

        Run("key Escape");
        Assert.True(Application.isQuitting);
    }

    [Theory]
    [InlineData("Easy", 0)]
    [InlineData("Hard", 1)]
    public void TheDifficultyIsStoredAndTheLevelSelectionLoads(string button, int hard)
    {
        ToMainMenu();
        Run("click Play", "wait 1", "click " + button, "wait 3");

        // Easy is stored as 0 and Hard as 1, both in the profile and in PlayerPrefs.
        Assert.Equal(hard, ProfileManager.Instance.GetData(ProfileData.DifficultySelectedHard));
        Assert.Equal(hard, PlayerPrefs.GetInt("DifficultySelectedHard"));
        Assert.Equal("LevelSelection", Application.loadedLevelName);
    }

    [Fact]
    public void MoreGamesDeleteProfileAndDebugInfo()
    {
        ToMainMenu();
        // The debug GUITexts show the scene name and a version line.
        Assert.Equal("MainMenu", Find("LevelName").GetComponent<GUIText>().text);
        Assert.StartsWith("Progression V.", Find("Version").GetComponent<GUIText>().text);

        Run("click MoreGames");
        Assert.Contains("Chartboost.showMoreApps: MainMenu", Log);

        // Sets and saves a completed level first, so that the delete can be seen to reset both
        // PlayerPrefs and the profile in memory to 0.
        ProfileManager.Instance.SetData(ProfileData.LastCompletedLevel, 3);
        ProfileManager.Instance.SaveData();
        Run("click DeleteProfile");
        Assert.Contains("profile deleted", Log);
        Assert.Equal(0, PlayerPrefs.GetInt("LastCompletedLevel"));
        Assert.Equal(0, ProfileManager.Instance.GetData(ProfileData.LastCompletedLevel));
    }
}
