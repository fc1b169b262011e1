/*
 * Base behaviour for pointer-driven tools. A subclass runs the slide or tap check each update.
 * That check looks for a wound under the pointer that the subclass's CanHealWound accepts and
 * advances its healing. If there is none, a countdown runs down. When it expires, the player loses
 * HRMToDecreaseOnDamage and, over a damageable area, a wound may be spawned. Awake builds layer
 * masks so raycasts only see the "Wounds" and "DamageableArea" layers. Releasing input, or working
 * on a healable wound, resets the countdown.
 */
using UnityEngine;

public class Tool : MonoBehaviour
{
    public ToolType     ToolType;
    public float        secondsToInflictDamage = 3;
    public int          HRMToDecreaseOnDamage = 10;
    /// <summary>
    /// WoundTypeMAX means no wound is spawned on damage, because CheckForDamage skips spawning for
    /// that value.
    /// </summary>
    public WoundTypeId  WoundCreatedOnDamage = WoundTypeId.WoundTypeMAX;

    public string       OnActiveSfxName;
    public string       OnUseSuccessSfxName;

    public event        GenericDelegates.SimpleDelegate OnToolUsedOverWoundEvent;
    public event        GenericDelegates.SimpleDelegate OnTreatmentFinishedEvent;

    /// <summary>
    /// Seconds of continued use away from a healable wound before damage is dealt.
    /// </summary>
    protected float     _timeUntilDamage;
    protected Wound     _woundBeingHealed;
    /// <summary>
    /// Set by CheckOverWound and CheckOverBody. Subclasses read its collider after a successful
    /// wound check.
    /// </summary>
    protected RaycastHit2D _lastHit;


    protected ParticleSystem    _toolActiveEffect;
    protected Transform         _cachedTransform;
    protected Camera            _cachedCamera;


    protected int   _woundsLayerMask = -1;
    protected int   _damageableAreaLayerMask = -1;
    protected int   _damageableAreaLayerIdx = -1;
    protected int   _checkForDamageLayerMask = -1;


    /// <summary>
    /// Subclass hook called at the end of Awake, once the caches and masks are ready.
    /// </summary>
    protected virtual void OnAwake() { }

    /// <summary>
    /// The base accepts no wound, so a plain Tool only ever takes the damage path.
    /// </summary>
    protected virtual bool CanHealWound(Wound woundToHeal)
    {
        return false;
    }

    void Awake()
    {
        _cachedTransform = transform;
        _cachedCamera = Camera.main;

        int allWoundsLayerIdx = LayerMask.NameToLayer("Wounds");
        // Turns a layer index into a bit, so layer 9 gives 1 << 9 = 512.
        _woundsLayerMask = 1 << allWoundsLayerIdx;

        _damageableAreaLayerIdx = LayerMask.NameToLayer("DamageableArea");
        _damageableAreaLayerMask = 1 << _damageableAreaLayerIdx;

        // Combined so CheckOverBody's single raycast can hit either layer. Only a hit on the
        // damageable layer counts as body, so a wound on top blocks damage there.
        _checkForDamageLayerMask = _damageableAreaLayerMask | _woundsLayerMask;

        _toolActiveEffect = GetComponentInChildren<ParticleSystem>();

        OnAwake();
    }

    public virtual void OnEquipped()
    {
        gameObject.SetActive(true);
        _timeUntilDamage = secondsToInflictDamage;
    }

    public virtual void OnUnequipped()
    {
        gameObject.SetActive(false);
        Singleton<SfxManager>.Instance.Stop(OnActiveSfxName);
    }

    protected Wound CheckOverWound()
    {
        // A ray with zero direction acts as a point test at the pointer's world position.
        Vector2 rayToMouse = _cachedCamera.ScreenToWorldPoint(Input.mousePosition);

        RaycastHit2D[] hits = Physics2D.RaycastAll(rayToMouse, Vector2.zero, 1, _woundsLayerMask);
        Wound foundWound = null;

        for (int i = 0; i < hits.Length; ++i)
        {
            foundWound = hits[i].transform.GetComponent<Wound>();

            // Returns the first hit this tool accepts and skips wounds meant for other tools.
            if (CanHealWound(foundWound))
            {
                _lastHit = hits[i];
                return foundWound;
            }
        }

        return null;      
    }

    protected bool CheckOverBody()
    {
        Vector2 rayToMouse = _cachedCamera.ScreenToWorldPoint(Input.mousePosition);
         _lastHit = Physics2D.Raycast(rayToMouse, Vector2.zero, 1, _checkForDamageLayerMask);
        
        if (_lastHit && _lastHit.transform.gameObject.layer == _damageableAreaLayerIdx)
            return true;

        return false;
    }


    protected void CheckForSlideGestureUpdate()
    {
        // Slide tools act on every frame the button is held, but not while the pointer is over UI.
        // Release is handled even over UI.
        if (!(UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject()) && (Input.GetMouseButton(0) || Input.GetMouseButtonDown(0)))
        {
            CheckForGestureSuccess();
        }
        else if (Input.GetMouseButtonUp(0))
        {
            OnInputReleased();
        }
    }

    protected void CheckForTapGestureUpdate()
    {
        // Tap tools act only on the frame of the press.
        if (!(UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject()) && Input.GetMouseButtonDown(0))
        {
            CheckForGestureSuccess();
        }
        else if (Input.GetMouseButtonUp(0))
        {
            OnInputReleased();
        }
    }


    public virtual void OnInputReleased()
    {
        ToggleToolActiveEffect(false);
        _timeUntilDamage = secondsToInflictDamage;
    }

    protected virtual void CheckForGestureSuccess()
    {
        ToggleToolActiveEffect(true);

        Wound woundOver = CheckOverWound();

        if (_woundBeingHealed != woundOver)
            _woundBeingHealed = woundOver;

        if (_woundBeingHealed != null)
        {
            // Working on an accepted wound refills the countdown, so damage time only builds up
            // away from healable wounds.
            _timeUntilDamage = secondsToInflictDamage;
            UpdateHealWoundProgress(_woundBeingHealed);
        } 
        else
            CheckForDamage();
    }

    protected virtual void UpdateHealWoundProgress(Wound woundToHeal = null)
    {
        if (OnToolUsedOverWoundEvent != null)
            OnToolUsedOverWoundEvent();
    }

    protected virtual void CheckForDamage()
    {
        // Time only drains on frames that reach here. With tap gestures that is one frame per
        // press.
        _timeUntilDamage -= Time.deltaTime;

        if (_timeUntilDamage <= 0)
        {
            // A wound is spawned only when a type is configured, the pointer is over a damageable
            // area and no tutorial is showing. The HRM loss below happens regardless.
            if (WoundCreatedOnDamage != WoundTypeId.WoundTypeMAX && CheckOverBody() && !Singleton<LevelConfigManager>.Instance.IsShowingTutorial())
            {
                GameObject newWound = WoundPoolManager.Instance.spawn(WoundCreatedOnDamage);
             
                if(newWound != null)
                {
                    BodyLayer layerRevealedOnDamage = Singleton<BodyMapManager>.Instance.CurrentBodyPart.CurrentActiveLayer;
                        
                    newWound.transform.parent = layerRevealedOnDamage.transform;
                    newWound.transform.position = _cachedTransform.position;

                    layerRevealedOnDamage.ToggleScalpelPaths(false);
                    // Shows the progression bar sized by the new wound's number of states until
                    // healed.
                    Singleton<HUDManager>.Instance.UpdateProgressionBar(true, newWound.GetComponent<Wound>().AmountOfStatesUntilHealed);
                }
            }

            Vector3 effectPosition = _cachedTransform.position;
            // The fail effect appears half a unit up and to the right of the tool.
            effectPosition.x += 0.5f;
            effectPosition.y += 0.5f;

            Singleton<EffectManager>.Instance.PlayEffect(EffectId.WoundHealFail, effectPosition, Vector3.one);
            Singleton<GameLogic>.Instance.Player.OnDamageInflicted(HRMToDecreaseOnDamage);
            _timeUntilDamage = secondsToInflictDamage;
        }
    }


    public void OnTreatmentFinished()
    {
        if (OnTreatmentFinishedEvent != null)
            OnTreatmentFinishedEvent();
    }

    protected virtual void ToggleToolActiveEffect(bool bEnable)
    {
        if (_toolActiveEffect != null && _toolActiveEffect.isPlaying != bEnable)
        {
            if (bEnable)
            {
                _toolActiveEffect.Play();
                Singleton<SfxManager>.Instance.Play(OnActiveSfxName, false);
            }
            else
            {
                _toolActiveEffect.Stop();
                _toolActiveEffect.Clear();
                Singleton<SfxManager>.Instance.Stop(OnActiveSfxName);
            }
        }
    }


    protected float PingPongShake(float t, float minLength, float maxLength)
    {
        // Oscillates between minLength and maxLength. For example, t = 1.3 with min 0.2 and max
        // 1.2 gives PingPong(1.3, 1) = 0.7, plus 0.2 = 0.9.
        return Mathf.PingPong(t, maxLength - minLength) + minLength;
    }
}
