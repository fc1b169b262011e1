/*
 * Controls one selectable body part made of an outer layer and arrays of inner body and organ
 * layers, tracking which layer is active and whether all of them are healed. Wound and scalpel
 * registrations go to the active layer. When a layer reports healed, the part is either marked
 * healed and reported to BodyMapManager, or a layer is popped from the stack and faded back in.
 * Layer changes cross-fade sprites through a callback hooked onto GameLogic.onGameUpdate, which
 * unhooks itself once the new layer is nearly opaque.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BodyPartManager : MonoBehaviour
{
    /// <summary>
    /// Seconds FadeBetweenLayersUpdate waits, counted with Time.deltaTime, before any alpha moves;
    /// the countdown is set back to this after each fade.
    /// </summary>
    private const float FADE_LAYERS_DELAY = 0.7f;

    public event GenericDelegates.SimpleDelegate OnBodyLayerHealed;

    public BodyLayer OutBodyLayer;
    public BodyLayer[] InsideBodyLayer;
    public BodyLayer[] InsideOrganLayer;

    /// <summary>
    /// Layers to return to. After SwitchBodyPart(true) it holds [outer]; moving from outer to an
    /// inner layer pushes outer again, and healing that inner layer pops outer and fades back to
    /// it.
    /// </summary>
    Stack<BodyLayer> _layerHierarchyStack = new Stack<BodyLayer>();

    BodyLayer _currentActiveLayer;
    BodyLayer _previousActiveLayer;

    bool _isHealed;
    bool _isFadingBetweenLayers;
    public bool IsFadingBetweenLayers { get { return _isFadingBetweenLayers; } }

    List<SpriteRenderer> _currentActiveLayerSprites = new List<SpriteRenderer>();
    List<SpriteRenderer> _previousActiveLayerSprites = new List<SpriteRenderer>();

    float _timeRemainingToFade = FADE_LAYERS_DELAY;

    public BodyLayer CurrentActiveLayer
    {
        get
        {
            return _currentActiveLayer;
        }
    }

    public bool IsHealed
    {
        get
        {
            return _isHealed;
        }
    }

    void Awake()
    {
        _currentActiveLayer = OutBodyLayer;
    }

    public void SelectBodyPart()
    {
        BodyMapManager.Instance.OnBodyPartSelection(this);
        SwitchBodyPart(true);
    }

    /// <summary>
    /// Showing resets to the outer layer with a stack holding only it; hiding leaves layer state
    /// unchanged.
    /// </summary>
    public void SwitchBodyPart(bool show)
    {
        gameObject.SetActive(show);
        OutBodyLayer.gameObject.SetActive(show);

        if (show)
        {
            _currentActiveLayer = OutBodyLayer;
            _previousActiveLayer = null;

            _layerHierarchyStack.Clear();
            _layerHierarchyStack.Push(_currentActiveLayer);
        }
    }

    public int GetTotalStatesToHeal()
    {
        int totalStates = 0;
        if (OutBodyLayer != null)
        {
            totalStates += OutBodyLayer.GetTotalStatesToHeal();
        }

        // Both arrays must be assigned; only OutBodyLayer is allowed to be null here.
        for (int i = 0, length = InsideBodyLayer.Length; i < length; i++)
        {
            totalStates += InsideBodyLayer[i].GetTotalStatesToHeal();
        }

        for (int i = 0, length = InsideOrganLayer.Length; i < length; i++)
        {
            totalStates += InsideOrganLayer[i].GetTotalStatesToHeal();
        }

        return totalStates;
    }

    public void UpdateWoundRegistration(Wound woundToRegister, bool bRegister)
    {
        if (_currentActiveLayer != null)
        {
            _currentActiveLayer.UpdateWoundRegistration(woundToRegister, bRegister);
        }
    }

    public void UpdateScalpelPathRegistration(WoundScalpel pathToRegister, bool bRegister)
    {
        if (_currentActiveLayer != null)
        {
            _currentActiveLayer.UpdateScalpelPathRegistration(pathToRegister, bRegister);
        }
    }

    public void OnLayerHealed()
    {
        // OnBodyLayerHealed fires only for layers healed while others remain; the last one goes
        // straight to BodyMapManager.
        if (AreAllLayersHealed())
        {
            _isHealed = true;
            BodyMapManager.Instance.OnBodyPartHealed();
        }
        else
        {
            if (OnBodyLayerHealed != null)
                OnBodyLayerHealed();

            BodyLayer layer = _layerHierarchyStack.Pop();
            OnChangeLayer(layer);
        }
    }

    public bool AreAllLayersHealed()
    {
        if ((OutBodyLayer != null && !OutBodyLayer.IsHealed) || !AreAllInnerLayersHealed(InsideBodyLayer) || !AreAllInnerLayersHealed(InsideOrganLayer))
        {
            return false;
        }

        return true;
    }

    public bool AreAllInnerLayersHealed(BodyLayer[] bodyLayerToCheck)
    {
        for (int i = 0; i < bodyLayerToCheck.Length; i++)
        {
            if (!bodyLayerToCheck[i].IsHealed)
            {
                return false;
            }
        }

        return true;
    }

    public void OnChangeLayer(BodyLayer newLayer)
    {
        if (newLayer == null)
        {
            Debug.LogWarning("Tried to change to a layer with value Null");
            return;
        }

        // Moving to a higher BodyLayerType saves the current layer for OnLayerHealed to pop;
        // moving to an equal or lower type pushes nothing.
        if (newLayer.BodyLayerType > _currentActiveLayer.BodyLayerType)
        {
            _layerHierarchyStack.Push(_currentActiveLayer);
        }

        _currentActiveLayerSprites.Clear();
        _previousActiveLayerSprites.Clear();

        _previousActiveLayer = _currentActiveLayer;
        _previousActiveLayerSprites = new List<SpriteRenderer>(_previousActiveLayer.GetComponentsInChildren<SpriteRenderer>(true));

        _currentActiveLayer = newLayer;
        // Passing true includes inactive children, so the new layer's sprites are found before its
        // GameObject is activated below.
        _currentActiveLayerSprites = new List<SpriteRenderer>(_currentActiveLayer.GetComponentsInChildren<SpriteRenderer>(true));

        // The new layer starts fully transparent before it is activated, so it fades in rather
        // than appearing at full alpha.
        SpritesUtil.SetAlphaForSpritesInLayer(_currentActiveLayerSprites, 0);

        _currentActiveLayer.gameObject.SetActive(true);

        // Driven from GameLogic's Update, so the fade does not advance while the game is paused.
        GameLogic.onGameUpdate += FadeBetweenLayersUpdate;
        _isFadingBetweenLayers = true;
    }

    void FadeBetweenLayersUpdate()
    {
        // If either layer has no SpriteRenderer, this returns every frame without finishing, and
        // _isFadingBetweenLayers stays true.
        if (_currentActiveLayerSprites.Count == 0 || _previousActiveLayerSprites.Count == 0)
        {
            return;
        }

        if (_timeRemainingToFade > 0)
        {
            _timeRemainingToFade -= Time.deltaTime;
            return;
        }

        // Each frame closes a fraction speed of the remaining gap, using the first sprite's alpha
        // for the whole layer; with speed 0.1 the new layer goes 0, 0.1, 0.19, 0.271 and passes
        // 0.95 after 29 frames.
        float speed = BodyMapManager.Instance.FadeSpeedBetweenLayers * Time.deltaTime;

        float newAlpha = Mathf.Lerp(_currentActiveLayerSprites[0].color.a, 1, speed);
        SpritesUtil.SetAlphaForSpritesInLayer(_currentActiveLayerSprites, newAlpha);

        newAlpha = Mathf.Lerp(_previousActiveLayerSprites[0].color.a, 0, speed);
        SpritesUtil.SetAlphaForSpritesInLayer(_previousActiveLayerSprites, newAlpha);

        // Only the new layer's alpha ends the fade; the old layer is deactivated rather than set
        // to 0.
        if (_currentActiveLayerSprites[0].color.a >= 0.95f)
        {
            GameLogic.onGameUpdate -= FadeBetweenLayersUpdate;

            SpritesUtil.SetAlphaForSpritesInLayer(_currentActiveLayerSprites, 1);

            _previousActiveLayer.gameObject.SetActive(false);

            _timeRemainingToFade = FADE_LAYERS_DELAY;

            // Runs only once the new layer is opaque and the old one hidden.
            _currentActiveLayer.OnLayerEnabled();
            _isFadingBetweenLayers = false;
        }
    }
}
