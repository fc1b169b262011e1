/*
 * Drives a menu screen's transitions. A button press moves a sparkle effect onto the button; when
 * the effect reports it has finished, a queued handler fires the Exit trigger, and after that
 * animation this screen hides and the chosen screen shows. Scene loads go through a loading bar
 * whose animation callbacks start an async load with activation held back, track its progress,
 * then release activation. It also toggles persisted music and sound mute settings and routes
 * Escape to going back.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIScreen : MonoBehaviour {
    private const string _exitAnimationTrigger = "Exit";

    protected virtual void HandleOnDisable() {
    }

    /// <summary>
    /// Raised by OnSparkleEffectFinished; the handlers queued by ShowPreviousScreen and
    /// ShowNextScreen unsubscribe themselves once they run.
    /// </summary>
    public event GenericDelegates.SimpleDelegate OnSparkleEffectFinishedEvent;

    private void OnDisable() {
        // Drops pending transitions so they do not fire after the screen is re-enabled; removing a
        // handler that is not subscribed does nothing.
        OnSparkleEffectFinishedEvent -= OnDoShowPreviousScreen;
        OnSparkleEffectFinishedEvent -= OnDoShowNextScreen;

        HandleOnDisable();
    }

    /// <summary>
    /// Synchronous load, unlike the loading-bar path below.
    /// </summary>
    protected void LoadLevel(int sceneID) {
        Application.LoadLevel(sceneID);
    }

    public void ShowPreviousScreen(Button button) {
        ToggleEffect(SparklesEffect, button, true);

        // The target is stored now and only used by OnScreenExitAnimationDone.
        _screenToShowAfterExit = PreviousScreen;
        OnSparkleEffectFinishedEvent += OnDoShowPreviousScreen;
    }

    void OnDoShowPreviousScreen() {
        Animator.SetTrigger(_exitAnimationTrigger);
        OnSparkleEffectFinishedEvent -= OnDoShowPreviousScreen;
    }

    public void ShowNextScreen(Button button) {
        ToggleEffect(SparklesEffect, button, true);

        _screenToShowAfterExit = NextScreen;
        OnSparkleEffectFinishedEvent += OnDoShowNextScreen;
    }

    void OnDoShowNextScreen() {
        Animator.SetTrigger(_exitAnimationTrigger);
        OnSparkleEffectFinishedEvent -= OnDoShowNextScreen;
    }

    /// <summary>
    /// Hides this screen before showing the target; with no target set, the screen only hides.
    /// </summary>
    public void OnScreenExitAnimationDone() {
        gameObject.SetActive(false);

        if (_screenToShowAfterExit != null) {
            _screenToShowAfterExit.SetActive(true);
        }
    }

    public void LoadNextScene(Button button = null) {
        if (button != null)
            ToggleEffect(SparklesEffect, button, true);

        // The UI scene enum's value is used directly as the build index.
        _sceneToLoad = (int)NextSceneID;
        StartLoadingBarAnimation();
    }

    public void LoadScene(int sceneID) {
        _sceneToLoad = sceneID;
        StartLoadingBarAnimation();
    }

    public void StartLoadingBarAnimation() {
        if (LoadingBarAnimator != null)
            LoadingBarAnimator.gameObject.SetActive(true);
    }

    /// <summary>
    /// Called twice per load: the first call, with no operation yet, starts loading with activation
    /// held; the second lets the scene activate and clears the operation.
    /// </summary>
    public void OnLoadingBarAnimationDone() {
        if (_async == null) {
            _async = Application.LoadLevelAsync(_sceneToLoad);
            _async.allowSceneActivation = false;

            StartCoroutine(LoadLevel());
        }
        else {
            _async.allowSceneActivation = true;
            _async = null;
        }
    }

    System.Collections.IEnumerator LoadLevel() {
        while (!_async.isDone) {
            // Set loading fill bar.
            if (LoadingBar != null)
                LoadingBar.fillAmount = _async.progress;

            // With activation held, Unity's progress stops at 0.9, so that value marks the load as
            // ready; the bar is filled, its Exit trigger is set and the coroutine ends, leaving
            // activation to the next OnLoadingBarAnimationDone call.
            if (_async.progress >= 0.9f) {
                if (LoadingBar != null)
                    LoadingBar.fillAmount = 1f;

                if (LoadingBarAnimator != null)
                    LoadingBarAnimator.SetTrigger(_exitAnimationTrigger);

                break;
            }

            yield return null;
        }
    }

    public void OnPressedMusic(Button button) {
        ToggleEffect(SparklesEffect, button, true);

        // Mute state is read again after toggling, so the buttons and the saved flag follow the
        // manager's actual state.
        Singleton<MusicManager>.Instance.ToggleMute(false);
        ToggleMusicButtons(Singleton<MusicManager>.Instance.IsMuted);

        Singleton<ProfileManager>.Instance.SetData(ProfileData.MutedMusic, Singleton<MusicManager>.Instance.IsMuted ? 1 : 0);
        Singleton<ProfileManager>.Instance.SaveData();

        // On unmute, restarts the menu music found by tag if both the object and its AudioSource
        // exist.
        if (!Singleton<MusicManager>.Instance.IsMuted) {
            GameObject menuMusicObject = GameObject.FindGameObjectWithTag(GlobalConstants.MENU_MUSIC_TAG);

            if (menuMusicObject != null) {
                AudioSource audioSource = menuMusicObject.GetComponent<AudioSource>();

                if (audioSource != null)
                    Singleton<MusicManager>.Instance.Play(audioSource);
            }
        }
    }

    /// <summary>
    /// Shows exactly one of the on/off pair.
    /// </summary>
    protected void ToggleMusicButtons(bool musicMuted) {
        MusicOnButton.SetActive(!musicMuted);
        MusicOffButton.SetActive(musicMuted);
    }

    public void OnPressedSound(Button button) {
        ToggleEffect(SparklesEffect, button, true);

        Singleton<SfxManager>.Instance.ToggleMute();
        ToggleSoundButtons(Singleton<SfxManager>.Instance.IsMuted);

        Singleton<ProfileManager>.Instance.SetData(ProfileData.MutedSound, Singleton<SfxManager>.Instance.IsMuted ? 1 : 0);
        Singleton<ProfileManager>.Instance.SaveData();
    }

    protected void ToggleSoundButtons(bool soundMuted) {
        SoundOnButton.SetActive(!soundMuted);
        SoundOffButton.SetActive(soundMuted);
    }

    /// <summary>
    /// The button is only read when enabling, so a call that disables may pass null.
    /// </summary>
    public static void ToggleEffect(Transform effect, Button button, bool enable) {
        if (enable)
            effect.position = button.transform.position;

        effect.gameObject.SetActive(enable);
    }

    public void OnSparkleEffectFinished() {
        if (OnSparkleEffectFinishedEvent != null)
            OnSparkleEffectFinishedEvent();

        // Handlers run before the effect is hidden.
        ToggleEffect(SparklesEffect, null, false);
    }

    void Update() {
        // Escape is also the Android back key in Unity.
        if (Input.GetKeyDown(KeyCode.Escape))
            OnBackButtonPressed();
    }

    /// <summary>
    /// Overridable; by default goes back, with the sparkle placed on BackButton.
    /// </summary>
    protected virtual void OnBackButtonPressed() {
        ShowPreviousScreen(BackButton);
    }


    public Animator Animator;
    public GameObject PreviousScreen;
    public GameObject NextScreen;
    public UISceneIDs NextSceneID;
    public Image LoadingBar;
    public Animator LoadingBarAnimator;
    public AudioSource SceneMusic;
    public GameObject MusicOnButton;
    public GameObject MusicOffButton;
    public GameObject SoundOnButton;
    public GameObject SoundOffButton;
    public Transform SparklesEffect;
    public Button BackButton;

    GameObject _screenToShowAfterExit;
    /// <summary>
    /// Non-null only between the two OnLoadingBarAnimationDone calls of a load.
    /// </summary>
    AsyncOperation _async;
    int _sceneToLoad;
}
