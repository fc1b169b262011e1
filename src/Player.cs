/*
 * Runs one level for the player: it tracks the HRM value and a countdown timer, fails the level
 * when either runs out, and scores and records the result when the level is completed. Awake sets
 * the timer from the level config, fills HRM to InitialHRMValue and schedules the first automatic
 * drain. OnUpdate, subscribed to GameLogic.onGameUpdate in Start, applies those drains and counts
 * the timer down. Tools report to this class through OnDamageInflicted and OnWoundHealed. After a
 * fail, OnLevelContinue spends the adrenaline chance and restarts. OnLevelCompleted awards stars,
 * keeps the best values in the profile and advances achievements.
 */
using UnityEngine;

public class Player : MonoBehaviour
{
    /// <summary>
    /// GetCurrentScore compares the remaining chances with this count to tell whether a continue
    /// has already been spent.
    /// </summary>
    const int                   MAX_ADRENALINE_CHANCES = 1;
    /// <summary>
    /// The check is &lt;=, so a level with three errors still earns the no-errors star and a fourth
    /// error loses it.
    /// </summary>
    const int                   MAX_ERRORS_TO_GET_STAR = 3;
    public const int            STAR_OBTAINED_VALUE = 2;


    public PauseManager         pauseManager;

    public int                  InitialHRMValue = 180;
    public int                  HRMRestoredByHealedWound = 5;
    

    /// <summary>
    /// Starts at MaxMinutesToFinishLevel * 60, so 5 minutes gives 300 seconds.
    /// </summary>
    float                       _timeRemainingToFinishLevel;
    int                         _currentHRMValue;
    /// <summary>
    /// GetCurrentScore multiplies by this, and nothing here changes it from 1.
    /// </summary>
    int                         _scoreMultiplier = 1;
    /// <summary>
    /// Countdown to the next automatic HRM drain. ResetAutoHRMDecrease fills it and the amount
    /// below from the level config after each drain.
    /// </summary>
    float                       _HRMAutoDecreaseTimer;
    int                         _HRMAutoDecreaseAmount;
    int                         _adrenalineChancesRemaining = MAX_ADRENALINE_CHANCES;
    int                         _errorsCounter;
    int                         _finalLevelScore;
    bool                        _achievedNewRecordScore;
    int                         _levelStars;
    /// <summary>
    /// Score frozen by FailLevel. Once a continue is spent, GetCurrentScore returns this instead of
    /// the live formula.
    /// </summary>
    int                         _finalScoreBeforeAdrenaline;

    public bool AchievedNewRecordScore { get { return _achievedNewRecordScore; } }
    public int  LevelStars { get { return _levelStars; } }


    void Awake()
    {
        InitializeTime();
        InitializeHRM();
        // Arms the first automatic drain so OnUpdate has a timer and amount to work with.
        ResetAutoHRMDecrease();
    }

    void InitializeTime()
    {
        _timeRemainingToFinishLevel = Singleton<LevelConfigManager>.Instance.MaxMinutesToFinishLevel * 60f;
    }

    void InitializeHRM()
    {       
        _currentHRMValue = InitialHRMValue;       
        Singleton<HUDManager>.Instance.InitializeHRMValue(_currentHRMValue);
    }


    void Start()
    {
        // The handler is removed again in OnDisable, FailLevel and OnLevelCompleted, and
        // OnLevelContinue adds it back.
        GameLogic.onGameUpdate += OnUpdate;
    }

    void OnDisable()
    {
        GameLogic.onGameUpdate -= OnUpdate;
    }

    void OnUpdate()
    {
        float deltaTime = Time.deltaTime;

        // Example: with a timer of 2 s and an amount of 3, at 60 fps about 120 frames pass before
        // HRM drops by 3 and the next pair is read.
        _HRMAutoDecreaseTimer -= deltaTime;

        if (_HRMAutoDecreaseTimer <= 0)
        {
            // The amount is negated, so UpdateHRM treats it as a bad change.
            UpdateHRM(-_HRMAutoDecreaseAmount);
            ResetAutoHRMDecrease();
        }

        _timeRemainingToFinishLevel -= Time.deltaTime;
        Singleton<HUDManager>.Instance.UpdateHRMTime(_timeRemainingToFinishLevel);

        if (_timeRemainingToFinishLevel <= 0)
            FailLevel();
    }

    void ResetAutoHRMDecrease()
    {
        _HRMAutoDecreaseTimer = Singleton<LevelConfigManager>.Instance.GetNextTimeToDecreaseHRM();        
        _HRMAutoDecreaseAmount = Singleton<LevelConfigManager>.Instance.GetNextAmountToDecreaseHRM();
    }

    /// <summary>
    /// Every hit counts as an error, which lowers the live score by 100 and counts against the
    /// no-errors star.
    /// </summary>
    public void OnDamageInflicted(int HRMLost)
    {
        Singleton<HUDManager>.Instance.ToggleFeedback(true);
        
        ++_errorsCounter;        
        UpdateHRM(-HRMLost);
    }

    public void OnWoundHealed()
    {
        UpdateHRM(HRMRestoredByHealedWound);
    }

    private void UpdateHRM(int amountToUpdate)
    {
        _currentHRMValue += amountToUpdate;
        // Keeps HRM within 0 to InitialHRMValue. With 180 as the cap, 178 + 5 gives 180. A zero
        // amount counts as not good.
        _currentHRMValue = Mathf.Clamp(_currentHRMValue, 0, InitialHRMValue);
        bool isGood = amountToUpdate > 0;
        Singleton<HUDManager>.Instance.UpdateHRMValue(_currentHRMValue, isGood);

        if (_currentHRMValue == 0)
            FailLevel();
    }

    public bool CanUseAdrenaline()
    {
        return _adrenalineChancesRemaining > 0;
    }

    /// <summary>
    /// Decrementing the chances switches GetCurrentScore to the frozen score. Time and HRM are
    /// refilled, but the errors counter and the drain schedule carry over.
    /// </summary>
    public void OnLevelContinue()
    {
        --_adrenalineChancesRemaining;

        InitializeTime();
        InitializeHRM();

        GameLogic.onGameUpdate += OnUpdate;
    }

    void FailLevel()
    {
        // This is captured before unsubscribing. On a first fail the live formula applies. On a
        // fail after a continue, the chances are already below the maximum, so the earlier frozen
        // score is kept.
        _finalScoreBeforeAdrenaline = GetCurrentScore();

        GameLogic.onGameUpdate -= OnUpdate;       
        Singleton<GameLogic>.Instance.OnLevelFailed();
        Singleton<ToolManager>.Instance.ForceInputReleaseCurrentTool();
    }

    public float GetLevelTimeElapsedInSeconds()
    {
        // After a continue the timer is refilled, so this only counts time since the continue.
        return Singleton<LevelConfigManager>.Instance.MaxMinutesToFinishLevel * 60f - _timeRemainingToFinishLevel;
    }

    bool CanReceiveStarLevelFinished()
    {
        return true;
    }

    bool CanReceiveStarNoErrors()
    {
        return _errorsCounter <= MAX_ERRORS_TO_GET_STAR;
    }

    bool CanReceiveStarTime()
    {
        float timeElapsed = GetLevelTimeElapsedInSeconds();

        // With MaxMinutesToGetThirdStar at 2, up to 120 s elapsed earns the star.
        return timeElapsed <= Singleton<LevelConfigManager>.Instance.MaxMinutesToGetThirdStar * 60;
    }


    public void OnLevelCompleted()
    {
        // Unsubscribing first freezes the timer, so the score and time star use the moment of
        // completion.
        GameLogic.onGameUpdate -= OnUpdate;
        
        CalculateScore();

        Singleton<ProfileManager>.Instance.SaveData();
    }


    void CalculateScore()
    {
        _finalLevelScore = GetCurrentScore();

        GameplaySceneIDs    currentLevelID = Singleton<LevelConfigManager>.Instance.GetCurrentLevelID();

        // This check always passes, so every completed level earns at least one star. Each other
        // star also writes its own profile flag with STAR_OBTAINED_VALUE.
        if (CanReceiveStarLevelFinished())
            _levelStars++;

        if (CanReceiveStarNoErrors())
        {
            _levelStars++;

            ProfileData dataTypeNoErrors = Singleton<ProfileManager>.Instance.GetDataTypeOfLevelStarNoErrors(currentLevelID);
            Singleton<ProfileManager>.Instance.SetData(dataTypeNoErrors, STAR_OBTAINED_VALUE);
        }
            

        if (CanReceiveStarTime())
        {
            _levelStars++;

            ProfileData dataTypeTime = Singleton<ProfileManager>.Instance.GetDataTypeOfLevelStarTime(currentLevelID);
            Singleton<ProfileManager>.Instance.SetData(dataTypeTime, STAR_OBTAINED_VALUE);
        }


        ProfileData dataTypeScore = Singleton<ProfileManager>.Instance.GetDataTypeOfLevelScore(currentLevelID);

        ProfileData dataTypeStars = Singleton<ProfileManager>.Instance.GetDataTypeOfLevelStars(currentLevelID);        


        // Both the score and the star count are stored only if they beat the saved value. The
        // record flag is true only on a strict increase.
        _achievedNewRecordScore = UpdateStatsInProfile(dataTypeScore, _finalLevelScore);

        UpdateStatsInProfile(dataTypeStars, _levelStars);


        // Advances progress only for the next level in sequence. For example, with 3 stored,
        // finishing level 4 gives 1 and stores 4, while replaying level 2 gives -1 and changes
        // nothing.
        int nextLevelToReach = (int)currentLevelID - Singleton<ProfileManager>.Instance.GetData(ProfileData.LastCompletedLevel);

        if (nextLevelToReach == 1)
            UpdateStatsInProfile(ProfileData.LastCompletedLevel, (int)currentLevelID);

        CheckEndOfLevelAchievements();
    }

    void CheckEndOfLevelAchievements()
    {
        // Only one star achievement is advanced per completion, and GetStars2 starts only after
        // GetStars1 is completed.
        if (!Singleton<AchievementManager>.Instance.IsAchievementCompleted(Achievements.CompleteLevels))
            Singleton<AchievementManager>.Instance.UpdateAchievement(Achievements.CompleteLevels);

        if (!Singleton<AchievementManager>.Instance.IsAchievementCompleted(Achievements.GetStars1))
            Singleton<AchievementManager>.Instance.UpdateAchievement(Achievements.GetStars1);
        else if (!Singleton<AchievementManager>.Instance.IsAchievementCompleted(Achievements.GetStars2))
            Singleton<AchievementManager>.Instance.UpdateAchievement(Achievements.GetStars2);
    }


    public int GetCurrentScore()
    {
        int score = 0;

        if(_adrenalineChancesRemaining < MAX_ADRENALINE_CHANCES)
        {
            score = _finalScoreBeforeAdrenaline;
        }
        else 
        {
            // Example: 118.5 s left with 2 errors gives 11850 − 200 = 11650.
            score = (int)(_timeRemainingToFinishLevel * 100 - _errorsCounter * 100);
        }

        score = score * _scoreMultiplier;
        // A negative score becomes 0. The upper bound is the score itself, so positive values pass
        // through unchanged.
        score = Mathf.Clamp(score, 0, score);

        return score; 
    }

    bool UpdateStatsInProfile(ProfileData dataType, int value)
    {
        // The saved value is treated as a best, and the stored value only ever rises.
        int previousHighScore = Singleton<ProfileManager>.Instance.GetData(dataType);

        int newValue = System.Math.Max(value, previousHighScore);

        Singleton<ProfileManager>.Instance.SetData(dataType, newValue);

        if (newValue > previousHighScore)
            return true;

        return false;
    }


    void OnApplicationPause(bool pauseStatus)
    {
        // Only a pause while the game is not already paused is forwarded. A resume is ignored
        // here.
        if (pauseStatus && !Singleton<GameLogic>.Instance.IsPaused)
            pauseManager.onDevicePause(pauseStatus);
    }
}
