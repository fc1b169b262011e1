/*
 * Handles two wound states. A scalpel path registers itself with its body part on its first enable
 * and deactivates at once. When healed it turns into a large open wound and unregisters. A small
 * closed swollen infected wound heals into its open form. GetLayerToAffect returns the configured
 * layerToEnable.
 */
using UnityEngine;

public class WoundScalpel : Wound
{
    public BodyLayer    layerToEnable;
    public bool         EnabledAfterAllPathsHealed;

    bool                _firstTimeActivation = true;


    protected override void DoOnEnable()
    {
        // Later enables of a scalpel path, and every other wound type, skip both branches and the
        // base DoOnEnable.
        if (woundType == WoundTypeId.WoundScalpelPath && _firstTimeActivation)
        {
            _bodyPart.UpdateScalpelPathRegistration(this, true);
            gameObject.SetActive(false);
            _firstTimeActivation = false;
        }
        else if (woundType == WoundTypeId.WoundSmallClosedSwollenInfected)
        {
            base.DoOnEnable();
        }
    }

    public override void OnCurrentStateHealed(Tool toolHealedBy)
    {
        base.OnCurrentStateHealed(toolHealedBy);

        if (woundType == WoundTypeId.WoundSmallClosedSwollenInfected)
            GoToNextState(WoundTypeId.WoundSmallOpenSwollenInfected);
        else if (woundType == WoundTypeId.WoundScalpelPath)
        {
            GoToNextState(WoundTypeId.WoundLargeOpen);
            _bodyPart.UpdateScalpelPathRegistration(this, false);
        }
            
    }

    public override BodyLayer GetLayerToAffect()
    {
        return layerToEnable;
    }
}
