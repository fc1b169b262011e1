/*
 * Runs the in-game pause screen. OnPressedPause shows it, refreshes level data and the mute
 * buttons, and makes ToolManager release the current tool. Resuming takes two steps:
 * OnPressedResume starts the sparkle, and OnDoPressedResume, run when HUDManager reports the
 * effect finished, fires the exit animation. _waitingForEffectEnd blocks repeated resume presses
 * and the Escape key in between. Music and sound toggles flip the mute state, refresh their on/off
 * buttons and save the new state to the profile.
 */
using UnityEngine;
using UnityEngine.UI;

public class PauseManager : InGameUIScreen
{
    #region events
    /// <summary>
    /// Animator trigger set by OnDoPressedResume to play the exit animation.
    /// </summary>
    private const string _exitPauseCondition = "Out";
    private const string _exitPauseStateName = "PauseOut";
    #endregion

    #region Public attributes
    public GameObject MusicOnButton;
    public GameObject MusicOffButton;
    public GameObject SoundOnButton;
    public GameObject SoundOffButton;

    public Button ContinueButton;
    #endregion

    protected override void HandleOnDisable()
    {
        base.HandleOnDisable();
        Singleton<HUDManager>.Instance.OnSparkleEffectFinishedEvent -= OnDoPressedResume;
    }

    void Update()
    {
        // While a resume is waiting for its effect, Escape is ignored.
        if (_waitingForEffectEnd)
            return;

        if (Input.GetKeyDown(KeyCode.Escape))
        {
            OnPressedResume(ContinueButton);
        }
    }

    private void ToggleMusicButtons(bool musicMuted)
    {
        // Exactly one button of the on/off pair is active, matching the mute flag.
        MusicOnButton.SetActive(!musicMuted);
        MusicOffButton.SetActive(musicMuted);
    }

    private void ToggleSoundButtons(bool soundMuted)
    {
        SoundOnButton.SetActive(!soundMuted);
        SoundOffButton.SetActive(soundMuted);
    }

    public void OnPressedPause(Button buttonPressed)
    {
        if( buttonPressed != null)
            Singleton<HUDManager>.Instance.ToggleSparkleEffect(buttonPressed, true);

        UpdateLevelData();
        ToggleMusicButtons(Singleton<MusicManager>.Instance.IsMuted);
        ToggleSoundButtons(Singleton<SfxManager>.Instance.IsMuted);

        gameObject.SetActive(true);

        OnButtonPressed(true);

        //This method is used to release the current active object
        Singleton<ToolManager>.Instance.ForceInputReleaseCurrentTool();
        
        // Cleared on each pause, so the next resume press is accepted.
        _waitingForEffectEnd = false;

    }

    public void OnPressedResume(Button buttonPressed)
    {
        if (_waitingForEffectEnd)
            return;

        _waitingForEffectEnd = true;
        OnButtonPressed(false);
        if (buttonPressed != null)
            Singleton<HUDManager>.Instance.ToggleSparkleEffect(buttonPressed, true);

        Singleton<HUDManager>.Instance.OnSparkleEffectFinishedEvent += OnDoPressedResume;
    }

    public void OnDoPressedResume()
    {
        // Unsubscribes itself, so each resume press fires the exit trigger once.
        _waitingForEffectEnd = false;
        ScreenAnimator.SetTrigger(_exitPauseCondition);
        
        Singleton<HUDManager>.Instance.OnSparkleEffectFinishedEvent -= OnDoPressedResume;
    }

    public void OnPressedMusic(Button buttonPressed)
    {
        Singleton<HUDManager>.Instance.ToggleSparkleEffect(buttonPressed, true);

        Singleton<MusicManager>.Instance.ToggleMute();
        ToggleMusicButtons(Singleton<MusicManager>.Instance.IsMuted);

        Singleton<LevelConfigManager>.Instance.ResumeLevelMusic();

        // Stores the manager's state, so the flag follows it even after the profile is reset.
        Singleton<ProfileManager>.Instance.SetData(ProfileData.MutedMusic, Singleton<MusicManager>.Instance.IsMuted ? 1 : 0);
        Singleton<ProfileManager>.Instance.SaveData();
    }

    public void OnPressedSound(Button buttonPressed)
    {
        Singleton<HUDManager>.Instance.ToggleSparkleEffect(buttonPressed, true);

        Singleton<SfxManager>.Instance.ToggleMute();
        ToggleSoundButtons(Singleton<SfxManager>.Instance.IsMuted);

        // ResumeHRMSFX is only called when sound has just been unmuted.
        if( !Singleton<SfxManager>.Instance.IsMuted)
            Singleton<HUDManager>.Instance.ResumeHRMSFX();

        Singleton<ProfileManager>.Instance.SetData(ProfileData.MutedSound, Singleton<SfxManager>.Instance.IsMuted ? 1 : 0);
        Singleton<ProfileManager>.Instance.SaveData();
    }

    public void onDevicePause(bool pauseStatus)
    {
        ToggleMusicButtons(Singleton<MusicManager>.Instance.IsMuted);
        ToggleSoundButtons(Singleton<SfxManager>.Instance.IsMuted);

        gameObject.SetActive(true);

        // pauseStatus is passed on to OnButtonPressed, just as OnPressedPause passes true and
        // OnPressedResume passes false.
        OnButtonPressed(pauseStatus);
    }

}
