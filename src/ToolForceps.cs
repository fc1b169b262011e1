using UnityEngine;

/// <summary>
/// Forceps tool: grabs an object from a wound, then the player drags it onto the tray (extraction)
/// or, for some wounds, drags a new object from the tray back to the body (placement).
/// </summary>
public class ToolForceps : Tool
{

#region members
	// Object grabbed
	[HideInInspector]
	public float MaxSpeedToRemoveObject = 15;
	[HideInInspector]
	public float MaxSpeedToRemoveOrgan = 30;
	[HideInInspector]
	public float MaxDistanceToCheckDirection = 0.4f;
	public string ObjectGrabbedSfxName = null;

	// Object over tray
	[HideInInspector]
	public float ShakeEffectSpeed = 0.2f;
	[HideInInspector]
	public float OnMovementShakeSpeedIncrement = 0.25f;
	[HideInInspector]
	public float ShakeEffectDistance = 0.02f;
	[HideInInspector]
	public float OnMovementShakeDistanceIncrement = 0.02f;
	public GameObject TrayObject;
	public Animator TrayAnimator;
	public SpriteRenderer TraySprite;
	/// <summary>
	/// Position the grabbed object is returned to when the drag fails.
	/// </summary>
	private Vector3 _objectToTreatOriginalPos = Vector3.zero;
	private GameObject _objectToTreat;
	private SpriteRenderer _objectToTreatSprite;
	private int _objectToTreatSortOrderOriginal = 0;
	// Animator states
	private const string _trayOutState = "BandejaOut";
	private const string _trayOutStateAbove = "BandejaOutB";
	private const string _trayInBottomState = "BandejaInFromBottom";
	private const string _trayInAboveState = "BandejaInFromAbove";

	// Treatment stop
	private int _trayLayerMask = -1;
	private int _bodyTrayLayerMask = -1;
	private bool _waitingForTrayEnd = false;
	/// <summary>
	/// Set when OnPartHealed returns false after an extraction, meaning the wound still needs an
	/// object placed back.
	/// </summary>
	private bool _mustPlaceHealedObject = false;
	/// <summary>
	/// While true, neither IsDoingExtraction nor IsDoingPlacement holds, so ResetObjectSelection
	/// leaves the placed object where it is, then clears it for the next extraction.
	/// </summary>
	private bool _placedHealedObject = false;
	private float _shakeTimeElapsed = 0;
	private bool _unequipAfterTreatmentFinished = false;
	public bool UnequipAfterTreatmentFinished
	{
		get{
			return _unequipAfterTreatmentFinished;
		}
		set{
			_unequipAfterTreatmentFinished = value;
		}
	}
	private Vector3 _treatmentInitialPos = Vector3.zero;
	private Vector3 _treatmentLastPos = Vector3.zero;
	private Transform _managerCachedTransform;
#endregion

#region public methods
	protected override void OnAwake()
	{
		// Getting layer masks
		int trayLayer = LayerMask.NameToLayer("ForcepsTray");
		// One bit per layer, e.g. layer 9 gives mask 512.
		_trayLayerMask = 1 << trayLayer;	
		trayLayer = LayerMask.NameToLayer("ForcepsBodyArea");
		_bodyTrayLayerMask = 1 << trayLayer;	

		_managerCachedTransform = Singleton<ToolManager>.Instance.CachedTransform;
	}

	void OnDisable()
	{
		GameLogic.onGameUpdate -= CheckForTapGestureUpdate;
		GameLogic.onGameUpdate -= CheckForSlideGestureUpdate;
	}

	public override void OnEquipped()
	{
		base.OnEquipped();
		// Start checking for input
		GameLogic.onGameUpdate += CheckForTapGestureUpdate;
	}

	public override void OnUnequipped()
	{
		base.OnUnequipped();
		GameLogic.onGameUpdate -= CheckForTapGestureUpdate;
		GameLogic.onGameUpdate -= CheckForSlideGestureUpdate;
		// Unsubscribe every handler this tool may have added, since unequip can come mid-drag or
		// mid-animation.
		GameLogic.onGameUpdate -= WaitForTrayOutEnd;
		// An object already out is let go as at the tray-out's end; an organ to place stays held.
		if(_waitingForTrayEnd && !_mustPlaceHealedObject)
		{
			ResetObjectSelection();
		}
		_waitingForTrayEnd = false;

		UpdateTray(false);
	}

	protected override bool CanHealWound(Wound woundToHeal)
	{
		// Check which wounds it can heal case by case (layer, bodypart and tool type all must match)
		if (woundToHeal.woundType == WoundTypeId.WoundMedOpenObject
			|| woundToHeal.woundType == WoundTypeId.WoundMedOpenInfectedObject
			|| woundToHeal.woundType == WoundTypeId.WoundOrgan)
		{
			return true;
		}

		return false;
	}

	protected bool CheckOverTray()
	{
		// Raycasting (only the forceps tray or body area layer)
		int layerMask = _mustPlaceHealedObject ? _bodyTrayLayerMask : _trayLayerMask;
		_lastHit = Physics2D.Raycast(_cachedCamera.ScreenToWorldPoint(Input.mousePosition), Vector2.zero, 1f, layerMask);

		if (_lastHit)
		{
			return true;
		}

		return false;
	}

	protected override void CheckForGestureSuccess()
	{
		// Ignore input while the tray-out animation plays, so no second object is grabbed.
		if (_waitingForTrayEnd)
		{
			return;
		}

		// check for a object
		if (_objectToTreat == null)
		{
			ToggleToolActiveEffect(true);

			Wound woundToTreat = CheckOverWound();

			if(woundToTreat != null && CanHealWound(woundToTreat))
			{
				// Passing null reaches the base progress update; the grab itself heals nothing
				// until release.
				UpdateHealWoundProgress(null);
				OnWoundObjectSuccessfullyGrabbed(woundToTreat);
			}
		}
		else
		{
			Vector3 currentPos = _cachedCamera.ScreenToWorldPoint(Input.mousePosition);
			Vector3 treatmentDirection = currentPos - _treatmentLastPos;

			// Speed calculation (based on time)
			float speed = 0;

			// Speed counts as zero when there is no horizontal movement, even if the finger moved
			// vertically.
			if(Mathf.Abs(treatmentDirection.x) > 0)
			{
				float magnitude = treatmentDirection.magnitude;
				speed = magnitude / Time.deltaTime;
			}

			// Shake effect on wound object
			_shakeTimeElapsed += Time.deltaTime;
			// Taking the mobile device point of view, the shake has to be vertically and for the camera horizontal
			float originY = _managerCachedTransform.position.y;

			float shakeSpeed = ShakeEffectSpeed;
			float shakeDistance = ShakeEffectDistance;

			if(speed > 0)
			{
				shakeSpeed += OnMovementShakeSpeedIncrement;
				shakeDistance += OnMovementShakeDistanceIncrement;
			}

			float shakeY = PingPongShake(_shakeTimeElapsed * shakeSpeed, originY, originY + shakeDistance);
			_managerCachedTransform.position = new Vector3(_managerCachedTransform.position.x, shakeY, _managerCachedTransform.position.z);

			// Update info
			_treatmentLastPos = currentPos;
		}
	}

	void OnWoundObjectSuccessfullyGrabbed(Wound wound)
	{
		_woundBeingHealed = wound;

		_objectToTreat = wound.GetPartToHeal();
		_objectToTreatOriginalPos = _objectToTreat.transform.position;
		_objectToTreat.transform.parent = Singleton<ToolManager>.Instance.CachedTransform;
		_objectToTreatSprite = wound.GetPartToHealSprite();
		_objectToTreatSortOrderOriginal = _objectToTreatSprite.sortingOrder;
		_objectToTreatSprite.sortingOrder = TraySprite.sortingOrder + 1;

		UpdateTray(true);

		_treatmentInitialPos = _cachedCamera.ScreenToWorldPoint(Input.mousePosition);
		_treatmentLastPos = _treatmentInitialPos;

		Singleton<SfxManager>.Instance.Play(ObjectGrabbedSfxName, false);

		// Swap from tap to slide input for the drag; StopTreatmentAction swaps back.
		GameLogic.onGameUpdate -= CheckForTapGestureUpdate;
		GameLogic.onGameUpdate += CheckForSlideGestureUpdate;
	}

	public override void OnInputReleased()
	{
		base.OnInputReleased();

		if(Singleton<GameLogic>.Instance.HasLevelEnded)
		{
			return;
		}

		if(_objectToTreat == null)
		{
			return;
		}

		bool treatmentFinished = false;

		// Must run before StopTreatmentAction, which reads the flags OnTreatmentSuccess updates.
		if(CheckOverTray())
		{
			// End the treatment (success)
			OnTreatmentSuccess();
			treatmentFinished = true;
		}
		else
		{
			// Fail
			OnTreatmentFail();
		}

		StopTreatmentAction(treatmentFinished);
	}

	private void StopTreatmentAction(bool removalSuccessful)
	{
		// Play an ending end before stoping the checking
		// Extration: the object has been removed
		// Placement: only for a visual effect (to not remove the object straight)
		if(removalSuccessful || IsDoingExtraction())
		{
			TrayAnimator.SetTrigger(_trayOutState);
			GameLogic.onGameUpdate += WaitForTrayOutEnd;
			_waitingForTrayEnd = true;
		}

		// Make tool available for another treatment
		if(!removalSuccessful)
		{
			ResetObjectSelection();
		}

		GameLogic.onGameUpdate += CheckForTapGestureUpdate;
		GameLogic.onGameUpdate -= CheckForSlideGestureUpdate;

		// Unequip the tool when the treatment finishes (update all manager dependencies); with the
		// tray-out playing, WaitForTrayOutEnd does it once the object is reset.
		if(_unequipAfterTreatmentFinished && !_waitingForTrayEnd)
		{
			// Unequip is deferred to here so it does not cut a drag short.
			Singleton<ToolManager>.Instance.ForceUnequipCurrentTool();
			_unequipAfterTreatmentFinished = false;
		}
	}

	void WaitForTrayOutEnd()
	{
		AnimatorStateInfo animState = TrayAnimator.GetCurrentAnimatorStateInfo(0);

		if(animState.IsName(_trayOutState) || animState.IsName(_trayOutStateAbove))
		{
			// Wait until the out animation has fully played (normalized time 1 is one loop).
			if(animState.normalizedTime >= 1.0)
			{
				_waitingForTrayEnd = false;
				UpdateTray(false);

				// Free the tool for another treatment if it isnt inserting a new object
				if(!_mustPlaceHealedObject)
				{
					ResetObjectSelection();

					if(_unequipAfterTreatmentFinished)
					{
						Singleton<ToolManager>.Instance.ForceUnequipCurrentTool();
						_unequipAfterTreatmentFinished = false;
					}
				}

				GameLogic.onGameUpdate -= WaitForTrayOutEnd;

				// Doing the Placement action
				if(_mustPlaceHealedObject && _woundBeingHealed)
				{
					// Prepare object
					Transform treatedObjectTransform = _woundBeingHealed.GetPartToHeal().transform;
					treatedObjectTransform.parent = TraySprite.transform;
					treatedObjectTransform.localPosition = Vector3.zero;
					_woundBeingHealed.GetPartToHealSprite().sortingOrder = TraySprite.sortingOrder + 1;

					UpdateTray(true);
				}
			}
		}
	}

	/// <summary>
	/// Animation event from the tray-in clip.
	/// </summary>
	public void OnAnimationTrayInDone()
	{
		// Only player when inserting an object
		if(!_mustPlaceHealedObject)
		{
			return;
		}

		// Get the new object in the forceps tray ready for usage
		_woundBeingHealed.ShowPartToHeal();
		ResetObjectSelection();
	}
#endregion

#region private methods
	void OnTreatmentFail()
	{
		// It will affect like any other damage inflicted, with a corrrect HRM decrease per tool
		Singleton<GameLogic>.Instance.Player.OnDamageInflicted(HRMToDecreaseOnDamage);
	}

	void OnTreatmentSuccess()
	{
		// Placement of the object on the tray
		if(!_mustPlaceHealedObject)
		{
			// On extraction the removed object is left on the tray.
			_objectToTreat.transform.parent = TraySprite.gameObject.transform;
			_objectToTreat.transform.localPosition = Vector3.zero;
		}

		bool healed = _woundBeingHealed.OnPartHealed(this);

		if(_mustPlaceHealedObject && healed)
		{
			// Done with the current object placement, after the animation below
			_placedHealedObject = true;
		}

		// A false return means the wound needs a placement next.
		_mustPlaceHealedObject = !healed;
	}

	void ResetObjectSelection()
	{
		if (_objectToTreat == null)
		{
			return;
		}

        if (IsDoingExtraction())
        {
			// Get back the object to the wound object manager
			_objectToTreat.transform.parent = _woundBeingHealed.transform;
			_objectToTreat.transform.position = _objectToTreatOriginalPos;
        }
        else if (IsDoingPlacement())
        {
			// Get back the object to the forceps object manager
			_objectToTreat.transform.parent = TrayAnimator.transform;
			_objectToTreat.transform.position = _objectToTreatOriginalPos;
        }

		// Reset the sprite sorting of the wound object (it got another object on top)
		_objectToTreatSprite.sortingOrder = _objectToTreatSortOrderOriginal;
		_woundBeingHealed = null;
		_objectToTreat = null;
		_placedHealedObject = false;
	}

	bool IsDoingExtraction()
	{
		return !_mustPlaceHealedObject && !_placedHealedObject;
	}

	bool IsDoingPlacement()
	{
		return _mustPlaceHealedObject && !_placedHealedObject;
	}

	void UpdateTray(bool enable)
	{
		// Only act on a change, so the in-animation trigger is not fired twice.
		if(enable == TrayObject.activeSelf)
		{
			return;
		}

		TrayObject.SetActive(enable);

		if(enable)
		{
			TrayAnimator.SetTrigger(_trayInAboveState);
		}
	}
#endregion

}
