/*
 * Runs the level-complete screen that appears when a level is finished. OnEnable reports the
 * screen, gathers the particle systems, starts the music, fills the level data, calls SwitchPause,
 * activates the doors and caches a Chartboost interstitial. When the doors close the result panel
 * is shown. When they open, Update steps the particles by real time and the stars animate from the
 * player's star count, followed by the best-score badge on a new record. Replay and Next wait for
 * HUDManager's sparkle-finished event before reloading the level or going to level selection, and
 * the static handlers forward Chartboost interstitial events to SpilEvent.
 */
using ChartboostSDK;
using I2.Loc;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LevelCompleteManager : InGameUIScreen
{
    #region Event
    private const string _screenPresentAnimationState = "PauseActive";

    /// <summary>
    /// The star count is appended to this prefix to form the animator trigger, so 2 stars fires
    /// "Star2".
    /// </summary>
    private const string _starAnimationPrefix = "Star";

    /// <summary>
    /// Localization term put on the Next button on Level05, where Next leads to level selection
    /// instead of another level.
    /// </summary>
    private const string _BtnNextTitleOnLastLevel = "Gameplay/Btn_LevelSelectionTitle";
    #endregion

    #region Public attributes
    public GameObject LevelCompletePanel;

    public Animator StarsAnimator;

    public GameObject BestScore;

    public Localize BtnNextTitleLoc;

    public Image ImgPatient;
    public Image[] StarsImage;
    public Sprite StarNoError;
    public Sprite StarTime;
    #endregion

    #region Private attributes
    /// <summary>
    /// Every ParticleSystem under this screen, inactive ones included, collected in OnEnable and
    /// advanced by hand in Update.
    /// </summary>
    private List<ParticleSystem> _particles;

    /// <summary>
    /// Real-time stamp of the last manual particle step; Update subtracts it from the current time
    /// to get the next step length.
    /// </summary>
    private float _lastParticleTime;

    /// <summary>
    /// Stays false until the doors finish opening, and gates the manual particle stepping in
    /// Update.
    /// </summary>
    private bool _isLevelCompletePanelOn;
    #endregion

    private void Awake()
    {
        // Chartboost's events are static and outlive this screen, whose handlers are static too:
        // each level's screen removes them before adding them, so each event is reported once.
        Chartboost.didDisplayInterstitial -= didDisplayInterstitial;
        Chartboost.didDismissInterstitial -= didDismissInterstitial;
        Chartboost.didCloseInterstitial -= didCloseInterstitial;
        Chartboost.didClickInterstitial -= didClickInterstitial;
        Chartboost.didDisplayInterstitial += didDisplayInterstitial;
        Chartboost.didDismissInterstitial += didDismissInterstitial;
        Chartboost.didCloseInterstitial += didCloseInterstitial;
        Chartboost.didClickInterstitial += didClickInterstitial;
    }

    /// <summary>
    /// Both sparkle handlers are removed, so a Replay or Next press still waiting for its effect
    /// does not act after this screen is disabled.
    /// </summary>
    protected override void HandleOnDisable()
    {
        base.HandleOnDisable();
        Singleton<HUDManager>.Instance.OnSparkleEffectFinishedEvent -= OnDoPressedReplayLevel;
        Singleton<HUDManager>.Instance.OnSparkleEffectFinishedEvent -= OnDoPressedNextLevel;
    }

    void OnEnable()
    {
        Singleton<GoogleAnalyticsManager>.Instance.ReportEnterScreenEvent("game_LevelComplete");

        // The true argument includes inactive children, so particles under the panel switched on
        // later are stepped too.
        _particles = new List<ParticleSystem>(GetComponentsInChildren<ParticleSystem>(true));
        // Real time is used because the game is paused just below; the baseline is taken again
        // once the doors open.
        _lastParticleTime = Time.realtimeSinceStartup;

        Singleton<MusicManager>.Instance.Play(ScreenMusic);

        // On the last level the Next button leads to level selection, so its label is changed to
        // match.
        if(Singleton<LevelConfigManager>.Instance.GetCurrentLevelID() == GameplaySceneIDs.Level05)
        {
            BtnNextTitleLoc.SetTerm(_BtnNextTitleOnLastLevel);
        }

        UpdateLevelData();
        Singleton<GameLogic>.Instance.SwitchPause();
        DoorsAnimator.gameObject.SetActive(true);

        // Caches an interstitial ahead of time so OnDoPressedNextLevel can show it without waiting
        // to load.
        Chartboost.cacheInterstitial(CBLocation.Default);
    }

    void Update()
    {
        if (_isLevelCompletePanelOn)
        {
            // Each frame the particles advance by the real seconds since the last step, so they
            // keep moving while the game is paused; frames 0.02 s apart advance them 0.02 s each.
            float deltaParticleTime = Time.realtimeSinceStartup - _lastParticleTime;

            for (int i = 0; i < _particles.Count; i++)
            {
                // withChildren true and restart false continue each system from its current state
                // instead of starting it over.
                _particles[i].Simulate(deltaParticleTime, true, false);
            }

            _lastParticleTime = Time.realtimeSinceStartup;
        }
    }

    public override void OnDoorInAnimationDone()
    {
        // The panel is switched on while the doors are closed, before the base handler runs.
        LevelCompletePanel.SetActive(true);
        base.OnDoorInAnimationDone();
    }

    public override void OnDoorOutAnimationDone()
    {
        base.OnDoorOutAnimationDone();
        // Set after the doors open, so particle simulation and star animations start together; the
        // first step counts from here.
        _isLevelCompletePanelOn = true;
        _lastParticleTime = Time.realtimeSinceStartup;
        ShowPlayerDataAnimations();
    }

    public void OnPressedReplayLevel(Button buttonPressed)
    {
        // Only one press at a time: later presses are ignored until the sparkle ends and
        // OnDoPressedReplayLevel clears the flag.
        if (_waitingForEffectEnd)
            return;

        _waitingForEffectEnd = true;
        OnButtonPressed(true);

        Singleton<HUDManager>.Instance.ToggleSparkleEffect(buttonPressed, true);
        // The reload waits for the sparkle to finish; the handler removes itself when it runs.
        Singleton<HUDManager>.Instance.OnSparkleEffectFinishedEvent += OnDoPressedReplayLevel;
    }

    /// <summary>
    /// Unsubscribes itself first so it runs once per press, then reloads the scene that is
    /// currently loaded.
    /// </summary>
    private void OnDoPressedReplayLevel()
    {
        _waitingForEffectEnd = false;
        Singleton<HUDManager>.Instance.OnSparkleEffectFinishedEvent -= OnDoPressedReplayLevel;

        Application.LoadLevel(Application.loadedLevel);
    }

    /// <summary>
    /// Same guard and wait as OnPressedReplayLevel, ending in OnDoPressedNextLevel.
    /// </summary>
    public void OnPressedNextLevel(Button buttonPressed)
    {
        if (_waitingForEffectEnd)
            return;

        _waitingForEffectEnd = true;
        OnButtonPressed(true);

        Singleton<HUDManager>.Instance.ToggleSparkleEffect(buttonPressed, true);
        Singleton<HUDManager>.Instance.OnSparkleEffectFinishedEvent += OnDoPressedNextLevel;
    }

    private void OnDoPressedNextLevel()
    {
        _waitingForEffectEnd = false;
        Singleton<HUDManager>.Instance.OnSparkleEffectFinishedEvent -= OnDoPressedNextLevel;

        GameplaySceneIDs currentLevel = Singleton<LevelConfigManager>.Instance.GetCurrentLevelID();

        // Every level reports its milestone; levels 01, 03 and 05 also send an Adjust event
        // through trackEvent, once per install.
        switch (currentLevel)
        {
            case GameplaySceneIDs.Level01:
                trackEvent("svx4r8");
                SpilEvent.callEvent("milestoneAchieved", "name", "level01");
                break;

            case GameplaySceneIDs.Level02:
                SpilEvent.callEvent("milestoneAchieved", "name", "level02");
                break;

            case GameplaySceneIDs.Level03:
                trackEvent("pphmcf");
                SpilEvent.callEvent("milestoneAchieved", "name", "level03");
                break;

            case GameplaySceneIDs.Level04:
                SpilEvent.callEvent("milestoneAchieved", "name", "level04");
                break;

            case GameplaySceneIDs.Level05:
                trackEvent("g10wvu");
                SpilEvent.callEvent("milestoneAchieved", "name", "level05");
                break;
        }

        //The user pressed next level on the last level.
        //He will be redirected to the Level selection menu.
        if (currentLevel == GameplaySceneIDs.Level05)
        {
            // TURNED_OFF makes the selection screen open normally on the patient list.
            Singleton<ProfileManager>.Instance.SetData(ProfileData.ComingFromNextLevel, (int)ProfileManager.Configuration.TURNED_OFF);
            Application.LoadLevel((int)GameplaySceneIDs.LevelSelection);
        }
        else
        {
            // TURNED_ON makes LevelSelectionManager open the story of LastLevelPlayed + 1
            // directly, without the patient list.
            Singleton<ProfileManager>.Instance.SetData(ProfileData.ComingFromNextLevel, (int)ProfileManager.Configuration.TURNED_ON);
            Singleton<ProfileManager>.Instance.SetData(ProfileData.LastLevelPlayed, (int)currentLevel);

            Application.LoadLevel((int)GameplaySceneIDs.LevelSelection);
        }

        // Shows the interstitial cached in OnEnable.
        Chartboost.showInterstitial(CBLocation.Default);
    }

    public void OnPressedMoreGames(Button buttonPressed)
    {
        // Unlike Replay and Next, this does not wait for the sparkle and is not blocked by
        // _waitingForEffectEnd.
        Singleton<HUDManager>.Instance.ToggleSparkleEffect(buttonPressed, true);

        Chartboost.showMoreApps(ChartboostSDK.CBLocation.Default);
    }

    private void trackEvent(string token)
    {
        // Each token is sent once: a missing PlayerPrefs key reads as 0, and after sending, 1 is
        // stored under the token and saved, so later calls do nothing.
        if (PlayerPrefs.GetInt(token) == 0)
        {
            com.adjust.sdk.AdjustEvent adjustEvent = new com.adjust.sdk.AdjustEvent(token);
            com.adjust.sdk.Adjust.trackEvent(adjustEvent);
            PlayerPrefs.SetInt(token, 1);
            PlayerPrefs.Save();
        }
    }

    protected override void UpdateLevelData()
    {
        base.UpdateLevelData();
        // Adds the level's completed-patient sprite to what the base class updates.
        ImgPatient.sprite = Singleton<LevelConfigManager>.Instance.LevelCompletedSprite;
    }

    private void ShowPlayerDataAnimations()
    {
        // Star 1 keeps its sprite, and only stars 2 and 3 get one chosen here. With 3 stars, i=2
        // sets StarsImage[1] from the no-error flag, i=3 sets StarsImage[2] to StarTime, and the
        // trigger is "Star3"; with 0 or 1 star no sprite changes.
        int starsQtd = Singleton<GameLogic>.Instance.Player.LevelStars;



        for (int i = 1; i <= starsQtd; i++)
        {
            if (i > 1)
            {
                // The level is looked up only when a second or third star needs its sprite.
                GameplaySceneIDs level = Singleton<LevelConfigManager>.Instance.GetCurrentLevelID();

                if (i == 2)
                {
                    ProfileData levelStar = Singleton<ProfileManager>.Instance.GetDataTypeOfLevelStarNoErrors(level);
                    // A stored STAR_OBTAINED_VALUE marks a no-error run. Any other value gives the
                    // time-bonus sprite.
                    if (Singleton<ProfileManager>.Instance.GetData(levelStar) == Player.STAR_OBTAINED_VALUE)
                    {
                        StarsImage[1].sprite = StarNoError;
                    }
                    else
                    {
                        StarsImage[1].sprite = StarTime;
                    }
                }
                else
                {
                    StarsImage[2].sprite = StarTime;
                }
            }
        }
        string trigger = _starAnimationPrefix + starsQtd;
        // Enabled right before the trigger, so the star animation starts only once the doors are
        // open.
        StarsAnimator.enabled = true;
        StarsAnimator.SetTrigger(trigger);
    }

    public void OnStarAnimationDone()
    {
        // The best-score object is shown only on a new record; otherwise the screen ends at the
        // stars.
        if (Singleton<GameLogic>.Instance.Player.AchievedNewRecordScore)
        {
            BestScore.SetActive(true);
        }
    }

    /// <summary>
    /// Each of the four static handlers forwards one Chartboost interstitial event to SpilEvent,
    /// tagged with screenType levelComplete; the location argument is not used.
    /// </summary>
    static void didDisplayInterstitial(CBLocation location)
    {
        SpilEvent.callEvent("didDisplayInterstitial", "screenType", "levelComplete");
    }

    static void didDismissInterstitial(CBLocation location)
    {
        SpilEvent.callEvent("didDismissInterstitial", "screenType", "levelComplete");
    }

    static void didCloseInterstitial(CBLocation location)
    {
        SpilEvent.callEvent("didCloseInterstitial", "screenType", "levelComplete");
    }

    static void didClickInterstitial(CBLocation location)
    {
        SpilEvent.callEvent("didClickInterstitial", "screenType", "levelComplete");

    }
}
