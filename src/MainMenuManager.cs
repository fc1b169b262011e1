/*
 * Sets up the main menu: reports the screen, restores normal time speed, chooses the localization
 * language, starts the menu music and clears the ComingFromNextLevel flag, so level selection
 * opens on the patient list. The language is the device language mapped to LanguageIDs, English
 * when it is not listed, unless a choice stored in the profile replaces it. UpdateLanguageInfo
 * then shows the icon and name of the matching LanguagesMenu entry. Menu music is a single
 * AudioSource kept under MusicManager: if a child with the menu tag already exists it is reused,
 * otherwise this scene's music is moved there. A language picked in the menu is applied at once
 * and saved to the profile.
 */
using UnityEngine;
using UnityEngine.UI;
using ChartboostSDK;

public class MainMenuManager : UIScreen {


    /// <summary>
    /// Shown and hidden by OnPressedLanguageMenu, and hidden again after a language is picked.
    /// </summary>
    public GameObject LanguageSelectionMenu;

    /// <summary>
    /// Entries searched by their Language value in UpdateLanguageInfo.
    /// </summary>
    public LanguageMenuConfig[] LanguagesMenu;


    public Image LanguageIcon;
    public Text LanguageName;


    void Start()
    {
        Singleton<GoogleAnalyticsManager>.Instance.ReportEnterScreenEvent("game_MainMenu");
        
        Time.timeScale = 1;

        #region Language Selection
        // Each listed SystemLanguage maps to the LanguageIDs member of the same name;
        // SystemLanguage.French gives the string "French" and (int)LanguageIDs.French.
        SystemLanguage deviceLanguage = Application.systemLanguage;

        string deviceLanguageToString = string.Empty;

        int defaultLanguageID = 0;

        switch (deviceLanguage)
        {
            case SystemLanguage.English:
                deviceLanguageToString = LanguageIDs.English.ToString();
                defaultLanguageID = (int)LanguageIDs.English;
                break;

            case SystemLanguage.Spanish:
                deviceLanguageToString = LanguageIDs.Spanish.ToString();
                defaultLanguageID = (int)LanguageIDs.Spanish;
                break;

            case SystemLanguage.French:
                deviceLanguageToString = LanguageIDs.French.ToString();
                defaultLanguageID = (int)LanguageIDs.French;
                break;

            case SystemLanguage.Italian:
                deviceLanguageToString = LanguageIDs.Italian.ToString();
                defaultLanguageID = (int)LanguageIDs.Italian;
                break;

            case SystemLanguage.Portuguese:
                deviceLanguageToString = LanguageIDs.Portuguese.ToString();
                defaultLanguageID = (int)LanguageIDs.Portuguese;
                break;

            case SystemLanguage.Chinese:
                deviceLanguageToString = LanguageIDs.Chinese.ToString();
                defaultLanguageID = (int)LanguageIDs.Chinese;
                break;

            case SystemLanguage.German:
                deviceLanguageToString = LanguageIDs.German.ToString();
                defaultLanguageID = (int)LanguageIDs.German;
                break;

            case SystemLanguage.Swedish:
                deviceLanguageToString = LanguageIDs.Swedish.ToString();
                defaultLanguageID = (int)LanguageIDs.Swedish;
                break;
            case SystemLanguage.Polish:
                deviceLanguageToString = LanguageIDs.Polish.ToString();
                defaultLanguageID = (int)LanguageIDs.Polish;
                break;

            case SystemLanguage.Turkish:
                deviceLanguageToString = LanguageIDs.Turkish.ToString();
                defaultLanguageID = (int)LanguageIDs.Turkish;
                break;

            case SystemLanguage.Russian:
                deviceLanguageToString = LanguageIDs.Russian.ToString();
                defaultLanguageID = (int)LanguageIDs.Russian;
                break;

            case SystemLanguage.Indonesian:
                deviceLanguageToString = LanguageIDs.Indonesian.ToString();
                defaultLanguageID = (int)LanguageIDs.Indonesian;
                break;

            case SystemLanguage.Dutch:
                deviceLanguageToString = LanguageIDs.Dutch.ToString();
                defaultLanguageID = (int)LanguageIDs.Dutch;
                break;

            //English as Default
            default:
                deviceLanguageToString = LanguageIDs.English.ToString();
                defaultLanguageID = (int)LanguageIDs.English;
                break;
        }


        // A language chosen in the language menu (stored as its LanguageIDs value, -1 when never
        // chosen) takes the device's place.
        int storedLanguage = Singleton<ProfileManager>.Instance.GetData(ProfileData.Language);
        if (storedLanguage != -1)
        {
            deviceLanguageToString = ((LanguageIDs)storedLanguage).ToString();
            defaultLanguageID = storedLanguage;
        }

        // The LanguageIDs member name is used as the I2 language name.
        I2.Loc.LocalizationManager.CurrentLanguage = deviceLanguageToString;

        UpdateLanguageInfo(defaultLanguageID);
        #endregion

        #region Audio/Sound
        ToggleMusicButtons(Singleton<MusicManager>.Instance.IsMuted);
        ToggleSoundButtons(Singleton<SfxManager>.Instance.IsMuted);

        // Stays true until a tagged child is found under MusicManager, meaning no menu music
        // exists yet.
        bool menuMusicActive = true;
        AudioSource backgroundMusic = null;
        // The first child of MusicManager with the menu music tag is taken as the existing menu
        // music.
        foreach (Transform child in Singleton<MusicManager>.Instance.transform)
        {
            if(child.tag == GlobalConstants.MENU_MUSIC_TAG)
            {
                menuMusicActive = false;
                backgroundMusic = child.GetComponent<AudioSource>();
                break;
            } 
        }
        if (menuMusicActive)
        {
            // When none is found, this scene's music is moved under MusicManager, activated and
            // played instead.
            SceneMusic.transform.parent = Singleton<MusicManager>.Instance.transform;
            SceneMusic.gameObject.SetActive(true);
            backgroundMusic = SceneMusic;
        }
        
        Singleton<MusicManager>.Instance.Play(backgroundMusic);
        #endregion

        // Entering the main menu clears the flag, so the next level selection opens on the patient
        // list rather than on a story.
        Singleton<ProfileManager>.Instance.SetData(ProfileData.ComingFromNextLevel, (int)ProfileManager.Configuration.TURNED_OFF);

    }

    public void OnPressedMoreGames(Button button)
    {
        // The more-apps page opens at once, without waiting for the sparkle to finish.
        ToggleEffect(SparklesEffect, button, true);

        Chartboost.showMoreApps(ChartboostSDK.CBLocation.MainMenu);
    }

    public void OnPressedLanguageMenu()
    {
        LanguageSelectionMenu.SetActive(!LanguageSelectionMenu.activeSelf);
    }

    public void OnSelectLanguage(int languageID)
    {
        UpdateLanguageInfo(languageID);
        // Start reads the stored choice back on the next visit.
        I2.Loc.LocalizationManager.CurrentLanguage = ((LanguageIDs)languageID).ToString();
        Singleton<ProfileManager>.Instance.SetData(ProfileData.Language, languageID);
        Singleton<ProfileManager>.Instance.SaveData();

        LanguageSelectionMenu.SetActive(false);
    }


    /// <summary>
    /// Scans every LanguagesMenu entry; each match overwrites the icon and name, so the last match
    /// wins, and with no match the previous icon and name stay shown.
    /// </summary>
    private void UpdateLanguageInfo(int languageID)
    {
        int languagesAmount = LanguagesMenu.Length;

        LanguageIDs languageIDValue = (LanguageIDs)languageID;

        for (int i = 0; i < languagesAmount; i++)
        {
            if(LanguagesMenu[i].Language == languageIDValue)
            {
                LanguageIcon.sprite = LanguagesMenu[i].LanguageIcon;
                LanguageName.text = LanguagesMenu[i].LanguageName;
            }
        }
    }



    public void OnPressedDeleteProfile()
    {
            Singleton<ProfileManager>.Instance.ResetData();
    }

    /// <summary>
    /// Back on the main menu quits the application.
    /// </summary>
    protected override void OnBackButtonPressed()
    {
        Application.Quit();
    }
}



/// <summary>
/// One language-menu entry: the LanguageIDs value it stands for, and the icon and name shown while
/// it is the current language.
/// </summary>
[System.Serializable]
public class LanguageMenuConfig
{
    
    public LanguageIDs Language;
    public Sprite LanguageIcon;
    public string LanguageName;
}
