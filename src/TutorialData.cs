using UnityEngine;

[System.Serializable]
public class TutorialData
{
	/// <summary>
	/// Used when tutorial is for bodypart selection
	/// </summary>
	public BodyPartManager BodyPartForTutorial;

	/// <summary>
	/// A non-empty array makes this a body layer tutorial; any layer being enabled starts it.
	/// </summary>
	public BodyLayer[] BodyLayerForTutorial;

	/// <summary>
	/// Used when the tutorial is related to player using a tool on a wound
	/// </summary>
	public ToolType ToolForTutorial = ToolType.ToolMAX;

	/// <summary>
	/// To solve apparent UI bugs, this will re-enable the special wound so user can know where to direct his actions
	/// </summary>
	public Wound[] WoundsInTutorial;

	//used mostly for the offset of the effect from the center of the wound target
	public Vector3 WoundIndicatorPosOffset = Vector3.zero;
	public Vector3 WoundIndicatorScale = Vector3.one;

	/// <summary>
	/// Loc term associated with this tutorial. 
	/// </summary>
	public string TutorialLocTerm;

	/// <summary>
	/// Conditions that trigger showing the tutorial
	/// </summary>
	public Wound ShowWhenThisWoundIsEnabled;	//suscribe to wound enabled
	public WoundOrganTransplant ShowWhenOrganCanBeRemoved;

	//-------------USED OPTIONS--------------//
	public Wound FinishWhenThisWoundIsEnabled;		//suscribe to wound enabled
	/// <summary>
	/// ToolMAX here and below means the condition is unused.
	/// </summary>
	public ToolType FinishWhenThisToolIsUsed = ToolType.ToolMAX;

    public ToolType FinishWhenThisToolHeals = ToolType.ToolMAX;

    public bool FinishAfterToolChange;				//suscribe to tool change event so we know user finished inspecting this
	public bool FinishOnTrayShown;					
	public bool FinishOnLayerHealed;
	/// <summary>
	/// Checked after the tray flag, so it is ignored when FinishOnTrayShown is true.
	/// </summary>
	public WoundOrganTransplant FinishWhenOrganCanBePlaced;	//only when we want to unify both the ShowWhenOrganCanBeRemoved conditions

	//when true, this tutorial will unequip the current tool before it is shown
	public bool RemoveEquippedToolBeforeTutorial;
	/// <summary>
	/// Defaults to true, so a step unequips the tool on finish unless cleared in the inspector.
	/// </summary>
	public bool RemoveEquippedToolAfterTutorial = true; //must be checked every time, is useful for preventing user from selectiong another tool
}
