/*
 * Base behaviour for a wound state object that is healed portion by portion and then swapped for
 * its next state. On Awake it caches its colliders, one per portion, and its sprites; on each
 * enable it reads the current body part and registers with it. Subclasses override
 * OnCurrentStateHealed to choose the next state, which GoToNextState spawns from the wound pool in
 * the same place before this object is pooled or disabled. A fading subclass first subscribes
 * FadeOutAndHeal to the game update until the sprites are nearly transparent.
 */
using System.Collections.Generic;
using UnityEngine;

public class Wound : MonoBehaviour
{
    protected const string OnHealedSfxName = "FeedbackWoundHealed";

    public WoundTypeId woundType;
    /// <summary>
    /// Summed over a layer's child wounds by BodyLayer.GetTotalStatesToHeal.
    /// </summary>
    public int AmountOfStatesUntilHealed = 1;
    public int instances = 3;

    public event GenericDelegates.SimpleDelegate OnWoundEnabled;

    protected Transform _cachedTransform;

    protected List<Collider2D> _colliders = new List<Collider2D>();
    /// <summary>
    /// Counts down as portions are healed; set to the collider count on Awake and again when
    /// pooled.
    /// </summary>
    protected int portionToHealRemaining;

    protected BodyPartManager _bodyPart;

    protected SpriteRenderer[] _spriteRenderers;

	protected virtual void OnAwake(){

	}

	protected virtual void UpdateStitchesState(GameObject nextStateWound){

	}

    protected virtual void RestoreHealedParts()
    {

    }

	public virtual BodyLayer GetLayerToAffect(){
		return null;
	}
	public virtual GameObject GetPartToHeal(){
		return null;
	}
    public virtual void ShowPartToHeal()
    {

    }
    public virtual SpriteRenderer GetPartToHealSprite()
    {
        return null;
    }

    public virtual void TryToHealPart(RaycastHit2D partToHeal, Tool toolHealedBy)
    {

    }

    private void Awake()
    {
        _cachedTransform = transform;
        /*Cache the items to interact with. Colliders.*/
        _colliders = new List<Collider2D>(GetComponentsInChildren<Collider2D>());
        portionToHealRemaining = _colliders.Count;
        _spriteRenderers = GetComponentsInChildren<SpriteRenderer>(true);

        OnAwake();
    }

    private void OnEnable()
    {
        // Read on every enable, so a reused wound registers with whichever body part is current at
        // that moment.
        _bodyPart = Singleton<BodyMapManager>.Instance.CurrentBodyPart;
        if (OnWoundEnabled != null)
        {
            OnWoundEnabled();
        }
        DoOnEnable();
       
    }

	protected virtual void DoOnEnable(){
        // A subclass overriding DoOnEnable skips this registration unless it calls the base.
        _bodyPart.UpdateWoundRegistration(this, true);
	}

    private void OnDisable()
    {
        /*remove event for our animation (in case of object being disabled)*/
        GameLogic.onGameUpdate -= FadeOutAndHeal;
    }
    public void UpdateInteractionState(bool enableInteraction)
    {
        foreach (Collider2D collider in _colliders)
        {
            collider.enabled = enableInteraction;
        }
    }

    public virtual bool IsHealed()
    {
        return woundType == WoundTypeId.WoundHealed;
    }

    /*Animation that will make the sprites fade, and then go into the next state (WoundHealed)*/
    protected void FadeOutAndHeal()
    {
        Color spriteColor;
        bool animationFinished = false;

        for (int i = 0; i < _spriteRenderers.Length; i++)
        {
            spriteColor = _spriteRenderers[i].color;
            // Each frame alpha moves 3*deltaTime of the way to zero, e.g. at 60 fps from 1.0 to
            // 0.95, so it decays gradually and needs the 0.1 threshold to finish.
            spriteColor.a = Mathf.Lerp(spriteColor.a, 0, 3 * Time.deltaTime);
            _spriteRenderers[i].color = spriteColor;
            // The fade ends as soon as any one sprite drops to 0.1 or lower.
            if (!animationFinished && spriteColor.a <= 0.1f)
            {
                animationFinished = true;
            }
        }

        if (animationFinished)
        {
            // Unsubscribing before the state change keeps the handler from running again on this
            // object.
            GameLogic.onGameUpdate -= FadeOutAndHeal;
            GoToNextState(WoundTypeId.WoundHealed);
        }
    }

    /// <summary>
    /// Called when one of the items of the wound has been healed
    /// </summary>
    /// <returns>False if wound is a big one and it is still needs items to be healed</returns>
    public virtual bool OnPartHealed(Tool toolHealedBy, GameObject partHealed = null)
    {
        if (partHealed != null)
        {
            partHealed.SetActive(false);
        }
        // A wound with three colliders reports healed on the third call; later calls push the
        // count below zero, so the state-healed step fires once until the wound is pooled.
        portionToHealRemaining--;
        if (portionToHealRemaining == 0)
        {
            OnCurrentStateHealed(toolHealedBy);
            return true;
        }

        return false;
    }

    public virtual void OnCurrentStateHealed(Tool toolHealedBy)
    {
        Vector3 effectPosOffset = _cachedTransform.position;
        // The effect appears half a unit right of and above the wound's position.
        effectPosOffset.x += 0.5f;
        effectPosOffset.y += 0.5f;
        Singleton<EffectManager>.Instance.PlayEffect(EffectId.WoundHealed, effectPosOffset, Vector3.one);
        Singleton<SfxManager>.Instance.Play(OnHealedSfxName);
        Singleton<GameLogic>.Instance.Player.OnWoundHealed();
        Singleton<HUDManager>.Instance.UpdateProgressionBar(false, 0);
    
        toolHealedBy.OnTreatmentFinished();
    }

    /*------------ENTER NEW STATE---------------*/
    protected void GoToNextState(WoundTypeId nextState)
    {
        // Unregistering before the new state spawns keeps the layer's healed check, which runs
        // when the new wound registers, from seeing this old state as unhealed.
        _bodyPart.UpdateWoundRegistration(this, false);
        GameObject newWound = WoundPoolManager.Instance.spawn(nextState);
        if (newWound != null)
        {
            newWound.transform.parent = _cachedTransform.parent;
            newWound.transform.position = _cachedTransform.position;
            newWound.transform.rotation = _cachedTransform.rotation;

            newWound.GetComponent<Wound>().RestoreSpritesAlpha();

            // Runs while this wound's children are still attached, letting subclasses pool them
            // before this object is stored.
            UpdateStitchesState(newWound);
        }

        // A wound not taken from the active pool is just deactivated instead.
        bool isFromPool = StoreIntoPool();
        if (!isFromPool)
        {
            gameObject.SetActive(false);
        }
    }

    /*------------STORE INTO POOL  ---------------*/
    public virtual bool StoreIntoPool()
    {
        // Only pooled wounds are reset and returned; others report false so the caller can
        // deactivate them.
        if (!WoundPoolManager.Instance.IsFromActivePool(this.gameObject)) { return false; }

        //interaction back
        for (int i = 0; i < _colliders.Count; i++)
        {
            _colliders[i].enabled = true;
        }
        //restore portions to be healed
        portionToHealRemaining = _colliders.Count;

        // The wound is fully reset, with colliders on, portion count refilled, subclass parts
        // restored and alpha back to 1, before it is handed to the pool.
        RestoreHealedParts();

        RestoreSpritesAlpha();

        WoundPoolManager.Instance.store(this.gameObject);

        return true;
    }

    public void RestoreSpritesAlpha()
    {
        if (_spriteRenderers.Length > 0)
        {
            Color spriteColor;
            for (int i = 0; i < _spriteRenderers.Length; i++)
            {
                spriteColor = _spriteRenderers[i].color;
                spriteColor.a = 1;
                _spriteRenderers[i].color = spriteColor;
            }
        }
    }
}
