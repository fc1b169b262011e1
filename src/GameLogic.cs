/*
 * Runs the level loop: each unpaused frame it raises the static onGameUpdate event and maps Escape
 * to the HUD's back action. It also offers pause, reset and end-of-level entry points that fan out
 * to the player, HUD, sound and effect managers.
 */
using UnityEngine;

public class GameLogic : Singleton<GameLogic>
{
    const float TIME_TO_EXIT_LEVEL = 0.5f;

    /// <summary>
    /// Raised from Update on every unpaused frame; objects attach per-frame work here, such as
    /// BodyPartManager's layer fade.
    /// </summary>
    public static event GenericDelegates.SimpleDelegate onGameUpdate;
    public static event GenericDelegates.SimpleDelegate onGameReset;

    public bool HasLevelEnded { get; set; }

    Player _player;

    public Player Player
    {
        get
        {
            return _player;
        }
    }

    bool _isPaused;

    public bool IsPaused
    {
        get
        {
            return _isPaused;
        }
    }

    void Awake()
    {
        // Requires an object tagged "Player" with a Player component when Awake runs.
        _player = GameObject.FindGameObjectWithTag("Player").GetComponent<Player>();
    }

    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        // The pause check comes first, so while paused neither onGameUpdate nor the Escape key is
        // handled.
        if (_isPaused)
        {
            return;
        }

        if (onGameUpdate != null)
        {
            onGameUpdate();
        }

        if (Input.GetKeyDown(KeyCode.Escape))
        {
            HUDManager.Instance.OnPressedBackButton();
        }
    }

    public void SwitchPause()
    {
        _isPaused = !_isPaused;
        Time.timeScale = (_isPaused) ? 0 : 1;
    }

    public void OnReset()
    {
        if (onGameReset != null)
        {
            onGameReset();
        }
    }

    public void OnLevelCompleted()
    {
        HasLevelEnded = true;
        SfxManager.Instance.StopAllSounds();
        this.Player.OnLevelCompleted();
        HUDManager.Instance.ToggleLevelCompleteScreen(true);
    }

    public void OnLevelFailed()
    {
        HasLevelEnded = true;
        EffectManager.Instance.StopAllEffects();
        HUDManager.Instance.ToggleFeedback(false);
        SfxManager.Instance.StopAllSounds();
        HUDManager.Instance.ToggleGameOverScreen(true);
    }
		
	public void OnLevelContinue()
	{
		HasLevelEnded = false;
		LevelConfigManager.Instance.OnLevelContinue();
		_player.OnLevelContinue();
	}
}
