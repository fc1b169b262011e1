using System.Collections.Generic;
using UnityEngine;
using I2.Loc;
using UnityEngine.UI;

public class LevelSelectionManager : UIScreen
{

    #region Public attributes
    /// <summary>
    /// Just room's background.
    /// </summary>
    public GameObject background;

    /// <summary>
    /// Stores all patients.
    /// </summary>
    public LevelData[] Patients;

    /// <summary>
    /// Panel with all patients.
    /// </summary>
    public GameObject PatientsPanel;

    /// <summary>
    /// Reference to star sprite if the level have no error.
    /// </summary>
    public Sprite PatientsStarNoError;

    /// <summary>
    /// Reference to star sprite if the level have no error but had time bonus for short time.
    /// </summary>
    public Sprite PatientsStarTime;

    /// <summary>
    /// The panel with all stories.
    /// </summary>
    public StoryPanelData StoryPanel;

    /// <summary>
    /// The animator of the doors.
    /// </summary>
    public Animator DoorsAnimator;
    #endregion

    #region Private attributes
    /// <summary>
    /// The current level selected.
    /// </summary>
    private int _levelSelected;

    /// <summary>
    /// The current story to be showned.
    /// </summary>
    private PatientStoryData _storyToShow;

    /// <summary>
    /// The queue of parts of current story.
    /// </summary>
    private Queue<string> _storyParts;
    #endregion

    #region Nested class
    /// <summary>
    /// Stores all data of patients.
    /// </summary>
    [System.Serializable]
    public class LevelData
    {
        /// <summary>
        /// The level selection button.
        /// </summary>
        public Button PatientSelectionBtn;

        /// <summary>
        /// The boy sprite.
        /// </summary>
        public Image PatientFace;

        /// <summary>
        /// The stars panel associated with each level.
        /// </summary>
        public GameObject[] PatientStars;

        /// <summary>
        /// The star sprites.
        /// </summary>
        public Image[] PatientStarsSprite;

        /// <summary>
        /// The patient level.
        /// </summary>
        public GameplaySceneIDs PatientLevel;

        /// <summary>
        /// The story elements
        /// </summary>
        public PatientStoryData PatientStory;
    }

    /// <summary>
    /// Panel which shows all stories.
    /// </summary>
    [System.Serializable]
    public class StoryPanelData
    {
        /// <summary>
        /// The container with the story.
        /// </summary>
        public GameObject StoryContainer;

        /// <summary>
        /// The animator which will animate the story
        /// </summary>
        public Animator StoryAnimator;

        /// <summary>
        /// The image.
        /// </summary>
        public Image StoryImage;

        /// <summary>
        /// The story itself
        /// </summary>
        public Localize StoryText;


    }
    #endregion

    void Awake()
    {
        // Resets the time scale, because the level may have been left while paused.
        Time.timeScale = 1;
        Singleton<GoogleAnalyticsManager>.Instance.ReportEnterScreenEvent("game_LevelSelection");

        ToggleMusicButtons(Singleton<MusicManager>.Instance.IsMuted);
        ToggleSoundButtons(Singleton<SfxManager>.Instance.IsMuted);

        GameObject backgroundMusic = GameObject.FindGameObjectWithTag(GlobalConstants.MENU_MUSIC_TAG);
        if( backgroundMusic != null)
        {
            AudioSource source = backgroundMusic.GetComponent<AudioSource>();
            if( source != null)
            {
                Singleton<MusicManager>.Instance.Play(source);
            }
        }

        ConfigurePatientsData();


        // MainMenu writes TURNED_OFF and LevelCompleteManager TURNED_OFF or TURNED_ON, which is
        // the "go straight to the next patient" state.
        ProfileManager.Configuration comingFromLevel = (ProfileManager.Configuration)Singleton<ProfileManager>.Instance.GetData(ProfileData.ComingFromNextLevel);

        if (comingFromLevel == ProfileManager.Configuration.TURNED_ON)
        {
            PatientsPanel.SetActive(false);
            // Level scene IDs are treated as sequential, e.g. LastLevelPlayed 2 opens level 3. The
            // Patients index is the scene ID minus 1.
            int nextLevel = Singleton<ProfileManager>.Instance.GetData(ProfileData.LastLevelPlayed) + 1;
            OnPressedPatient(nextLevel);

            // Acted on once: later visits open on the patient list.
            Singleton<ProfileManager>.Instance.SetData(ProfileData.ComingFromNextLevel, (int)ProfileManager.Configuration.TURNED_OFF);
        }
    }

    protected override void HandleOnDisable()
    {
        base.HandleOnDisable();
        OnSparkleEffectFinishedEvent -= OnDoPressedPatient;
        OnSparkleEffectFinishedEvent -= OnDoPressedBack;
    }

    /// <summary>
    /// Based on the levels completed by the user, configure the UI.
    /// </summary>
    private void ConfigurePatientsData(bool forceUnlockAll = false)
    {
        // A patient at index i is unlocked while i <= this value, e.g. a value of 2 enables
        // indices 0 to 2.
        int unlockedPatients = Singleton<ProfileManager>.Instance.GetData(ProfileData.LastCompletedLevel);

        if (forceUnlockAll)
            unlockedPatients = (int)GameplaySceneIDs.Level05;

        int starCount = 0;
        for (int i = 0, patientsCount = Patients.Length; i < patientsCount; i++)
        {
            int starsSize = Patients[i].PatientStars.Length;

            // Stored stars for this patient. Star holders whose index is below this count are
            // shown, the rest hidden.
            starCount = Singleton<ProfileManager>.Instance.GetData(Singleton<ProfileManager>.Instance.GetDataTypeOfLevelStars(Patients[i].PatientLevel));

            for (int j = 0; j < starsSize; j++)
            {
                if (j < starCount)
                {
                    // The second star shows as no-error only when its flag is STAR_OBTAINED_VALUE,
                    // and as time bonus otherwise. The third is always the time star.
                    if (j == 1)
                    {
                        ProfileData levelStar = Singleton<ProfileManager>.Instance.GetDataTypeOfLevelStarNoErrors(Patients[i].PatientLevel);

                        if (Singleton<ProfileManager>.Instance.GetData(levelStar) == Player.STAR_OBTAINED_VALUE)
                        {
                            Patients[i].PatientStarsSprite[j].sprite = PatientsStarNoError;
                        }
                        else
                        {
                            Patients[i].PatientStarsSprite[j].sprite = PatientsStarTime;
                        }
                    }
                    else if (j == 2)
                    {
                        Patients[i].PatientStarsSprite[j].sprite = PatientsStarTime;
                    }

                    Patients[i].PatientStars[j].SetActive(true);
                }
                else
                {
                    Patients[i].PatientStars[j].SetActive(false);
                }
            }

            //Unlock patients
            if (i > unlockedPatients)
            {
                Patients[i].PatientSelectionBtn.interactable = false;
            }
            else
            {
                Patients[i].PatientSelectionBtn.interactable = true;
            }
        }
    }

    public void OnPressedUnlockAll()
    {
        // Ignored while a story is open, so the hidden patient panel is not reconfigured under it.
        if (!StoryPanel.StoryContainer.activeSelf)
        {
            Debug.Log("Cheat used: Show all levels!");
            ConfigurePatientsData(true);
        }
    }

    public void OnPressedPatient(int levelSceneId)
    {
        _levelSelected = levelSceneId;

        ProfileManager.Configuration comingFromLevel = (ProfileManager.Configuration)Singleton<ProfileManager>.Instance.GetData(ProfileData.ComingFromNextLevel);

        // When arriving from a level, the sparkle is skipped, because the patient button may be
        // hidden.
        if (comingFromLevel == ProfileManager.Configuration.TURNED_OFF)
        {
            // levelSceneId is 1-based here, so level 1 maps to Patients[0].
            ToggleEffect(SparklesEffect, Patients[levelSceneId - 1].PatientSelectionBtn, true);
            OnSparkleEffectFinishedEvent += OnDoPressedPatient;
        }
        else
        {
            OnDoPressedPatient();
        }

    }

    private void OnDoPressedPatient()
    {
        OnSparkleEffectFinishedEvent -= OnDoPressedPatient;
        // Activating the doors starts their animation, which calls OnDoorInAnimationDone once they
        // have closed.
        DoorsAnimator.gameObject.SetActive(true);
    }

    public void OnPressedBack(Button button)
    {
        ToggleEffect(SparklesEffect, button, true);
        OnSparkleEffectFinishedEvent += OnDoPressedBack;

    }

    private void OnDoPressedBack()
    {
        OnSparkleEffectFinishedEvent -= OnDoPressedBack;

        // With a story open, Back closes it behind the doors instead of leaving the screen.
        if (StoryPanel.StoryContainer.activeSelf)
        {
            DoorsAnimator.gameObject.SetActive(true);
        }
        else
        {
            LoadScene((int)GameplaySceneIDs.MainMenu);
        }
    }

    public void OnDoorInAnimationDone()
    {
        // The same door callback serves both directions: an open story is closed, otherwise the
        // selected story is opened.
        if (StoryPanel.StoryContainer.activeSelf)
        {
            StoryPanel.StoryContainer.SetActive(false);
            PatientsPanel.SetActive(true);
            background.SetActive(true);
        }
        else
        {
            InitializeStory();
            PatientsPanel.SetActive(false);
            background.SetActive(false);
        }

        DoorsAnimator.SetTrigger(GlobalConstants.DOORS_ANIMATION_EXIT_STATE);
    }

    public void OnDoorOutAnimationDone()
    {
        DoorsAnimator.gameObject.SetActive(false);
    }

    private void InitializeStory()
    {
        int patientIndex = _levelSelected - 1;

        _storyToShow = Patients[patientIndex].PatientStory;
        // Copies the term list into a queue. ShowNextStory dequeues at once, so the list must have
        // at least one entry or it throws.
        _storyParts = new Queue<string>(_storyToShow.StoryLocTerm);

        StoryPanel.StoryAnimator.transform.parent.gameObject.SetActive(true);
        ShowNextStory();
    }

    private void ShowNextStory()
    {
        StoryPanel.StoryImage.sprite = _storyToShow.PatientSprite;
        string story = _storyParts.Dequeue();

        StoryPanel.StoryText.SetTerm(story);
        StoryPanel.StoryAnimator.gameObject.SetActive(true);
    }

    /// <summary>
    /// Animation event at the end of "TutorialOut", which brings in the next queued part.
    /// </summary>
    public void OnTutorialOutDone()
    {
        StoryPanel.StoryAnimator.gameObject.SetActive(false);
        ShowNextStory();
    }

    public void OnPressedContinueStory(Button button)
    {
        ToggleEffect(SparklesEffect, button, true);

        // After the last part is dequeued, the next press loads the level. Other presses animate
        // out first.
        if (_storyParts.Count == 0)
        {
            OnStoryFinished();
        }
        else
        {
            StoryPanel.StoryAnimator.SetTrigger(GlobalConstants.TUTORIAL_ANIMATION_OUT_STATE);
        }

    }

    public void OnPressedRateUs()
    {
        Application.OpenURL("market://details?id=com.example.OperateNowHospitalSurgeon");
        trackEvent("ksew1i");
    }

    private void trackEvent(string token)
    {
        if (PlayerPrefs.GetInt(token) == 0)
        {
            com.adjust.sdk.AdjustEvent adjustEvent = new com.adjust.sdk.AdjustEvent(token);
            com.adjust.sdk.Adjust.trackEvent(adjustEvent);
            PlayerPrefs.SetInt(token, 1);
            PlayerPrefs.Save();
        }
    }

    /// <summary>
    /// Called when the last part of a story gets finished;
    /// </summary>
    private void OnStoryFinished()
    {
        // The selected value doubles as the build index of the scene to load.
        LoadScene(_levelSelected);
    }

    protected override void OnBackButtonPressed()
    {
        OnPressedBack(BackButton);
    }

}
