/*
 * A slide-gesture tool that heals only sealed wounds of small, medium or large size, by staying
 * over the same wound for TimeUntilWoundHeals seconds. Its update handler is added on equip and
 * removed on unequip or disable.
 */
using UnityEngine;

public class ToolCottonBall : Tool 
{
    public float   TimeUntilWoundHeals = 1.5f;
    float   _timeToHealRemaining;
    Wound   _lastWoundHealed;


    void OnDisable()
    {        
        GameLogic.onGameUpdate -= CheckForSlideGestureUpdate;
    }

    public override void OnEquipped()
    {
        base.OnEquipped();
        GameLogic.onGameUpdate += CheckForSlideGestureUpdate;
    }

    public override void OnUnequipped()
    {
        base.OnUnequipped();
        GameLogic.onGameUpdate -= CheckForSlideGestureUpdate;
    }


    protected override bool CanHealWound(Wound woundToHeal) 
    {
        if (woundToHeal.woundType == WoundTypeId.WoundSmallSealed || woundToHeal.woundType == WoundTypeId.WoundMedSealed || woundToHeal.woundType == WoundTypeId.WoundLargeSealed)
            return true;

        return false; 
    }

    protected override void UpdateHealWoundProgress(Wound woundToHeal)
    {
        base.UpdateHealWoundProgress();

        // Moving to a different wound restarts the full timer. At 60 fps, 1.5 s is about 90
        // frames.
        if (woundToHeal != _lastWoundHealed)
        {
            _timeToHealRemaining = TimeUntilWoundHeals;
            _lastWoundHealed = woundToHeal;
        }

        _timeToHealRemaining -= Time.deltaTime;

        if (_timeToHealRemaining <= 0)
        {
            // The touched collider is disabled so raycasts stop finding that part. Clearing the
            // last wound makes the next contact start a fresh timer.
            _lastHit.collider.enabled = false;
            woundToHeal.OnPartHealed(this);
            _lastWoundHealed = null;
        }
    }
}
