using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A basic in-game UI screen
/// </summary>
public class InGameUIScreen : MonoBehaviour 
{
    /// <summary>
    /// music source while screen is shown
    /// </summary>
    public AudioSource ScreenMusic;

    //labels in this UI screen
    public Text PlayerScoreText;
    public Text LevelTimeText;

    public Animator ScreenAnimator;
    public Animator DoorsAnimator;

    protected bool _waitingForEffectEnd;

	/// <summary>
	/// inherited by child class
	/// </summary>
    protected virtual void HandleOnDisable()
    {

    }

    private void OnDisable()
    {
        Singleton<HUDManager>.Instance.OnSparkleEffectFinishedEvent -= OnDoPressedGoToMainMenu;
        Singleton<HUDManager>.Instance.OnSparkleEffectFinishedEvent -= OnDoPressedGoToLevelSelection;

        HandleOnDisable();
    }

    protected void OnButtonPressed(bool switchPause)
    {
        if (switchPause)
        {
            Singleton<GameLogic>.Instance.SwitchPause();
        }
    }

    public void OnPressedGoToLevelSelection(Button buttonPressed)
    {
        if (_waitingForEffectEnd)
        {
            return;
        }

        _waitingForEffectEnd = true;

        //for next screen to not look paused
        OnButtonPressed(true);

        //wait till user has seen complete effect
        Singleton<HUDManager>.Instance.ToggleSparkleEffect(buttonPressed);
        Singleton<HUDManager>.Instance.OnSparkleEffectFinishedEvent += OnDoPressedGoToLevelSelection;

    }

    /// <summary>
    /// Go back to level selection screen
    /// </summary>
    public void OnDoPressedGoToLevelSelection()
    {
        _waitingForEffectEnd = false;
        Singleton<HUDManager>.Instance.OnSparkleEffectFinishedEvent -= OnDoPressedGoToLevelSelection;

        Application.LoadLevel((int)UISceneIDs.LevelSelection);
    }

    public void OnPressedGoToMainMenu(Button buttonPressed)
    {
        if (_waitingForEffectEnd)
        {
            return;
        }

        _waitingForEffectEnd = true;

        //for next screen to not look paused
        OnButtonPressed(true);

        //wait till user has seen complete effect
        Singleton<HUDManager>.Instance.ToggleSparkleEffect(buttonPressed);
        Singleton<HUDManager>.Instance.OnSparkleEffectFinishedEvent += OnDoPressedGoToMainMenu;

    }

    /// <summary>
    /// Go back to main menu screen, with the audio enabled
    /// </summary>
    public void OnDoPressedGoToMainMenu()
    {
        _waitingForEffectEnd = false;
        Singleton<HUDManager>.Instance.OnSparkleEffectFinishedEvent -= OnDoPressedGoToMainMenu;

        Application.LoadLevel((int)UISceneIDs.MainMenu);
    }

    /// <summary>
    /// Initalize elapsed time and score labels
    /// </summary>
    protected virtual void UpdateLevelData()
    {
        Player player = Singleton<GameLogic>.Instance.Player;

        if (LevelTimeText != null)
        {
            float levelTimeElapsed = player.GetLevelTimeElapsedInSeconds();
            System.TimeSpan ts = System.TimeSpan.FromSeconds(levelTimeElapsed);
            LevelTimeText.text = string.Format(GlobalConstants.LEVEL_TIME_FORMAT, ts.Minutes, ts.Seconds);
        }
		
		if (PlayerScoreText != null)
		{
			PlayerScoreText.text = player.GetCurrentScore().ToString();
		}

    }

	/// <summary>
	/// Door closed done
	/// </summary>
	public virtual void OnDoorInAnimationDone()
	{
		DoorsAnimator.SetTrigger(GlobalConstants.DOORS_ANIMATION_EXIT_STATE);
	}

	/// <summary>
	/// Door opened done
	/// </summary>
	public virtual void OnDoorOutAnimationDone()
	{
		DoorsAnimator.gameObject.SetActive(false);
	}
}
