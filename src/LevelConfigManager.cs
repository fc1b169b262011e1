/*
 * Holds per-level settings and answers queries about them: allowed tools, the random timing and
 * amount of HRM decay, and which music track plays. On Start it reports the scene to analytics and
 * starts the normal track. It remembers the last track so that ResumeLevelMusic can replay it.
 * OnHRMStateChange, called by HUDManager, picks between the normal and low-HRM tracks.
 */
using UnityEngine;
using System.Collections.Generic;

public class LevelConfigManager : Singleton<LevelConfigManager>
{
    public float MaxMinutesToFinishLevel = 5;
    public float MaxMinutesToGetThirdStar = 2;

    // Hrm and progression bar speed
    [SerializeField]
    public int[] TimeToDecreaseHRMRange;
    [SerializeField]
    public int[] AmountToDecreaseHRMRange;

    // Tools available in this level
    [SerializeField]
    public List<ToolType> AvailableTools = new List<ToolType>();

    // Sfx and Music
    public AudioSource LevelMusicNormal;
    public AudioSource LevelMusicLowHRM;

    // Level complete star
    public Sprite LevelCompletedSprite;

    // Tutorial manager
    public TutorialManager TutorialManager;


    private AudioSource _currentLevelMusic;


    // Unity methods ==============================================================
    void Start()
    {
        Singleton<GoogleAnalyticsManager>.Instance.ReportEnterScreenEvent("game_" + Application.loadedLevelName);

        PlayLevelMusic(LevelMusicNormal);
    }


    // Public Level Config methods  ===============================================
    public void OnLevelContinue()
    {
        PlayLevelMusic(LevelMusicNormal);
    }

    public int GetNextTimeToDecreaseHRM()
    {
        // Each range array holds an inclusive minimum and maximum at indices 0 and 1. The +1 is
        // needed because the int overload of Random.Range excludes its upper bound, so [3, 5]
        // yields 3, 4 or 5.
        return Random.Range(TimeToDecreaseHRMRange[0], TimeToDecreaseHRMRange[1] + 1);
    }

    public int GetNextAmountToDecreaseHRM()
    {
        return Random.Range(AmountToDecreaseHRMRange[0], AmountToDecreaseHRMRange[1] + 1);
    }

    public void OnHRMStateChange(bool isHRMLow)
    {
        AudioSource musicToPlay = isHRMLow ? LevelMusicLowHRM : LevelMusicNormal;
        PlayLevelMusic(musicToPlay);
    }

    public void PlayLevelMusic(AudioSource musicToPlay)
    {
        _currentLevelMusic = musicToPlay;
        Singleton<MusicManager>.Instance.Play(_currentLevelMusic);
    }

    public void ResumeLevelMusic()
    {
        Singleton<MusicManager>.Instance.Play(_currentLevelMusic);
    }

    public GameplaySceneIDs GetCurrentLevelID()
    {
        // Casts the scene build index directly, so the enum values must follow the build order of
        // the scenes.
        return (GameplaySceneIDs)Application.loadedLevel;
    }

    public bool IsToolAvailableInLevel(ToolType tool)
    {
        for (int currTool = 0; currTool < AvailableTools.Count; currTool++)
        {
            if (tool == AvailableTools[currTool])
            {
                return true;
            }
        }

        return false;
    }

    public bool IsShowingTutorial()
    {
        // A level with no TutorialManager assigned reports that no tutorial is showing.
        if (TutorialManager != null)
        {
            return TutorialManager.IsShowingTutorial();
        }

        return false;
    }
}
