/*
 * Listens for slide gestures while equipped and heals any of the listed wound types on the first
 * progress update, with no timer, unlike ToolIce.
 */
using UnityEngine;

public class ToolLaser : Tool
{
	
#region members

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
		if (woundToHeal.woundType == WoundTypeId.WoundBloodVessel
			|| woundToHeal.woundType == WoundTypeId.WoundMedClosed
			|| woundToHeal.woundType == WoundTypeId.WoundLargeClosed
			|| woundToHeal.woundType == WoundTypeId.WoundSmallClosed
			|| woundToHeal.woundType == WoundTypeId.WoundSmallOpen)
		{
			return true;
		}
		
		return false;
	}
	
	protected override void UpdateHealWoundProgress(Wound woundToHeal)
	{
		base.UpdateHealWoundProgress();
	
		// The hit collider is switched off before healing so later frames do not hit the same
		// wound again.
		_lastHit.collider.enabled = false;
		woundToHeal.OnPartHealed(this);
	}	
#endregion
	
	
#region private methods
	
#endregion
	
	
}
