using UnityEngine;

/// <summary>
/// Scalpel tool: slides along scalpel path segments and over matching wounds.
/// </summary>
public class ToolScalpel : Tool
{
#region members
	private int _scalpelPathLayerMask;

#endregion


#region public methods
	protected override void OnAwake()
	{
		// Getting layer masks
		int scalpelPathLayer = LayerMask.NameToLayer("ScalpelPath");
		_scalpelPathLayerMask = 1 << scalpelPathLayer;
	}

	void OnDisable()
	{
		GameLogic.onGameUpdate -= CheckForSlideGestureUpdate;
	}

	public override void OnEquipped()
	{
		base.OnEquipped();
		// Start checking for input
		GameLogic.onGameUpdate += CheckForSlideGestureUpdate;
	}

	public override void OnUnequipped()
	{
		base.OnUnequipped();
		GameLogic.onGameUpdate -= CheckForSlideGestureUpdate;
	}

	protected RaycastHit2D CheckOverScalpelPath()
	{
		// Raycasting (only the scalpel path layer)
		return Physics2D.Raycast(_cachedCamera.ScreenToWorldPoint(Input.mousePosition), Vector2.zero, 0.0f, _scalpelPathLayerMask);
	}

	protected override bool CanHealWound(Wound woundToHeal)
	{
		// Check which wounds it can heal case by case (layer, bodypart and tool type all must match)
		if (woundToHeal.woundType == WoundTypeId.WoundSmallClosedSwollenInfected
			|| woundToHeal.woundType == WoundTypeId.WoundScalpelPath)
		{
			return true;
		}

		return false;
	}

	protected override void CheckForGestureSuccess()
	{
		ToggleToolActiveEffect(true);

		Wound wound = CheckOverWound();

		// Track the wound currently under the tool
		if(_woundBeingHealed != wound)
		{
			_woundBeingHealed = wound;
		}

		// Check if it hits anything layer specific (scalpel path or wound)
		if(_woundBeingHealed != null)
		{
			// Any valid contact resets the damage timer, so only time spent off target hurts.
			_timeUntilDamage = secondsToInflictDamage;
			UpdateHealWoundProgress(_woundBeingHealed);
		}
		else
		{
			RaycastHit2D hit = CheckOverScalpelPath();

			// Checking for fading to prevent hits when moving the currrent body part
			if(hit && !BodyMapManager.Instance.CurrentBodyPart.IsFadingBetweenLayers)
			{
				_timeUntilDamage = secondsToInflictDamage;

				// The part has ben accepted for the current body layer
				base.UpdateHealWoundProgress(null);

				// Hiding the segment ensures each path piece counts once.
				hit.transform.gameObject.SetActive(false);
			}
			else
			{
				CheckForDamage();
			}
		}
	}

	protected override void UpdateHealWoundProgress(Wound woundToHeal)
	{
		base.UpdateHealWoundProgress();

		_lastHit.collider.enabled = false;

		bool healed = woundToHeal.OnPartHealed(this);

		// Open Scalpel path - Change body layer immediately
		if(healed && woundToHeal.woundType == WoundTypeId.WoundScalpelPath)
		{
			BodyMapManager.Instance.CurrentBodyPart.OnChangeLayer(woundToHeal.GetLayerToAffect());
		}
	}

#endregion

}
