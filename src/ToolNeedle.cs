using UnityEngine;

/// <summary>
/// Needle tool: each tap over a matching wound tries to heal the part under the hit.
/// </summary>
public class ToolNeedle : Tool
{

#region members

#endregion


#region public methods

	void OnDisable()
	{
		GameLogic.onGameUpdate -= CheckForTapGestureUpdate;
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
	}

	protected override bool CanHealWound(Wound woundToHeal)
	{
		// Check which wounds it can heal case by case (layer, bodypart and tool type all must match)
		if (woundToHeal.woundType == WoundTypeId.WoundLargeOpen
			|| woundToHeal.woundType == WoundTypeId.WoundMedOpen)
		{
			return true;
		}

		return false;
	}
	protected override void UpdateHealWoundProgress(Wound wound)
	{
		base.UpdateHealWoundProgress(null);

		// The wound checks the hit itself, so a tap may heal nothing.
		wound.TryToHealPart(_lastHit, this);

		// Sound plays on every tap, whether or not a part was healed.
		Singleton<SfxManager>.Instance.Play(OnUseSuccessSfxName, true);
	}

#endregion


#region private methods

#endregion

}
