/*
 * Listens for slide gestures while equipped and heals burns, bruises and the other listed wound
 * types. A wound heals only after progress updates have hit that same wound for
 * TimeUntilWoundHeals seconds in a row.
 */
using UnityEngine;

public class ToolIce : Tool
{

#region members
	[HideInInspector]
	public float TimeUntilWoundHeals = 1.5f;
	private float _timeToHealRemaining = 0;
	private Wound _lastWoundHealed = null;
#endregion


#region public methods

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

	protected override bool CanHealWound(Wound woundToHeal)
	{
		// Check which wounds it can heal case by case (layer, bodypart and tool type all must match)
		if (woundToHeal.woundType == WoundTypeId.Burn
			|| woundToHeal.woundType == WoundTypeId.Bruise
			|| woundToHeal.woundType == WoundTypeId.BandageHIVHands
			|| woundToHeal.woundType == WoundTypeId.WoundSmallOpenSwollen)
		{
			return true;
		}

		return false;
	}
	protected override void UpdateHealWoundProgress(Wound woundToHeal)
	{
		base.UpdateHealWoundProgress();
	
		// A different wound, or the first call, restarts the countdown. At 60 fps, for example,
		// 1.5 seconds takes 90 calls on one wound.
		if(woundToHeal != _lastWoundHealed)
		{
			_timeToHealRemaining = TimeUntilWoundHeals;
			_lastWoundHealed = woundToHeal;
		}
	
		_timeToHealRemaining -= Time.deltaTime;
		if(_timeToHealRemaining <= 0)
		{
			// Disabling the hit collider keeps later raycasts off this wound, and clearing
			// _lastWoundHealed makes the next call restart the timer.
			_lastHit.collider.enabled = false;
			woundToHeal.OnPartHealed(this);
			_lastWoundHealed = null;
		}
	}

#endregion


#region private methods

#endregion


}
