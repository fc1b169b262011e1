/*
 * Switches the view between the body map and one selected body part. Selecting a part switches off
 * the other parts and the map sprites, resets the HUD progress bar and raises OnBodyPartSelected.
 * Healing a part either completes the level or calls ReturnToBodyMap, which shows the map at alpha
 * 0 and hooks FadeToBodyMapUpdate into GameLogic.onGameUpdate. After a delay, that update
 * crossfades the map in and the part's layer out, then unhooks itself. OnReturnToBodyMapDone then
 * unequips the tool and re-shows unhealed parts. ReturnToBodyMap relies on a part having been
 * selected first.
 */
using UnityEngine;
using System.Collections.Generic;

public class BodyMapManager : Singleton<BodyMapManager>
{
    public BodyPartManager[] BodyParts;
    public List<SpriteRenderer> BodyMapSprites = new List<SpriteRenderer>();

    public float FadeSpeedBetweenLayers = 10;
	private const float FADE_TO_BODY_MAP_DELAY = 0.7f;

    public event GenericDelegates.SimpleDelegate OnBodyPartSelected;
    public event GenericDelegates.SimpleDelegate OnReturnToBodyMap;

    private List<SpriteRenderer> _spritesToFadeOut = new List<SpriteRenderer>();
    private BodyPartManager _currentBodyPart;

    /// <summary>
    /// Counts down from FADE_TO_BODY_MAP_DELAY during a return, and is reset to it when the fade
    /// ends so the next return waits again.
    /// </summary>
    private float _timeRemainingToFade = FADE_TO_BODY_MAP_DELAY;
    /// <summary>
    /// Makes the HUD update at the start of the fade run once, and is reset along with the delay.
    /// </summary>
    private bool _readyToStartFade = false;

    public BodyPartManager CurrentBodyPart
    {
        get { return _currentBodyPart; }
    }

    /*
     * PUBLIC METHODS
     */
    public void OnBodyPartSelection(BodyPartManager selectedBodyPart)
    {
        // Turning off the others
        for (int i = 0; i < BodyParts.Length; i++)
        {
            if (BodyParts[i] == selectedBodyPart)
            {
                continue;
            }
            BodyParts[i].SwitchBodyPart(false);
        }

        ToggleBodyMapSprites(false);

        // Tools when on body map are not accessible
        HUDManager.Instance.ToggleToolsButtons(true);

        _currentBodyPart = selectedBodyPart;

        // Bar progression has to be restarted
        HUDManager.Instance.ResetProgressionBar();

        if (OnBodyPartSelected != null)
        {
            OnBodyPartSelected();
        }
    }

    public void OnBodyPartHealed()
    {
        if (AreAllBodyPartsHealed())
        {
            GameLogic.Instance.OnLevelCompleted();
        }
        else
        {
            ReturnToBodyMap();
        }
    }

    public void ReturnToBodyMap()
    {
        ToggleBodyMapSprites(true);

        // Fade between layers: body part --> body map
        _spritesToFadeOut.Clear();
        // Captures the sprites of the part's active layer. FadeToBodyMapUpdate reads the first
        // one's alpha, so that layer needs at least one SpriteRenderer.
        _spritesToFadeOut.AddRange(_currentBodyPart.CurrentActiveLayer.GetComponentsInChildren<SpriteRenderer>());

        SpritesUtil.SetAlphaForSpritesInLayer(BodyMapSprites, 0);

        GameLogic.onGameUpdate += FadeToBodyMapUpdate;
    }

    public void FadeToBodyMapUpdate()
    {
        // check for delay before start
		if (_timeRemainingToFade > 0)
		{
			_timeRemainingToFade -= Time.deltaTime;
			return;
		}

        // Show the bodymap part after the delay
        if(_readyToStartFade == false)
        {
            _readyToStartFade = true;
            HUDManager.Instance.ToggleToolsButtons(false, 0.3f);
            HUDManager.Instance.ShowRemainingBodyParts();
        }

        // Check for fading end
        float step = FadeSpeedBetweenLayers * Time.deltaTime;
        // Lerping from the current alpha eases the fade in. With speed 10 at 60 fps the step is
        // about 0.167, so alpha goes 0, 0.167, 0.31 and so on, passing 0.95 after about 17 frames.
        // Only the first sprite's alpha is sampled, and the result is written to all of them.
        float newAlpha = Mathf.Lerp(BodyMapSprites[0].color.a, 1f, step);
        SpritesUtil.SetAlphaForSpritesInLayer(BodyMapSprites, newAlpha);

        // Fade out
        newAlpha = Mathf.Lerp(_spritesToFadeOut[0].color.a, 0f, step);
        SpritesUtil.SetAlphaForSpritesInLayer(_spritesToFadeOut, newAlpha);

        // The lerp never reaches 1 on its own, so the fade ends at 0.95 and snaps to full alpha.
        if (BodyMapSprites[0].color.a >= 0.95f)
        {
            GameLogic.onGameUpdate -= FadeToBodyMapUpdate;
            SpritesUtil.SetAlphaForSpritesInLayer(BodyMapSprites, 1f);
		    _timeRemainingToFade = FADE_TO_BODY_MAP_DELAY;
            _readyToStartFade = false;
            OnReturnToBodyMapDone();
        }
    }

    private void OnReturnToBodyMapDone()
    {
        Singleton<ToolManager>.Instance.ForceUnequipCurrentTool();

        _currentBodyPart.SwitchBodyPart(false);

        ShowRemainingBodyParts();
        // Cleared only after the part is switched off, so CurrentBodyPart is null by the time
        // OnReturnToBodyMap fires.
        _currentBodyPart = null;

        if (OnReturnToBodyMap != null)
        {
            OnReturnToBodyMap();
        }
    }

    private bool AreAllBodyPartsHealed()
    {
        for (int i = 0; i < BodyParts.Length; i++)
        {
            if (BodyParts[i].IsHealed == false)
            {
                return false;
            }
        }

        return true;
    }

    private void ShowRemainingBodyParts()
    {
        // Show only the non healed ones
        for (int i = 0; i < BodyParts.Length; i++)
        {
            if (BodyParts[i].IsHealed == false)
            {               
               BodyParts[i].gameObject.SetActive(true);
            }
        }
    }

    private void ToggleBodyMapSprites(bool show)
    {
        for (int i = 0; i < BodyMapSprites.Count; i++)
        {
            BodyMapSprites[i].enabled = show;
        }
    }
}
