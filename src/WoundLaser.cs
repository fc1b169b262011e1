/*
 * Laser healing seals small, medium and large wounds by spawning their sealed states, and fades
 * blood vessel wounds straight to healed. When a medium or large closed wound moves on, its
 * Stitch-tagged children are collected and returned to the stitch pool before the wound itself is
 * stored.
 */
using System.Collections.Generic;
using UnityEngine;

public class WoundLaser : Wound
{
    public override void OnCurrentStateHealed(Tool toolHealedBy)
    {
        base.OnCurrentStateHealed(toolHealedBy);

        if (woundType == WoundTypeId.WoundSmallOpen || woundType == WoundTypeId.WoundSmallClosed)
        {
            GoToNextState(WoundTypeId.WoundSmallSealed);
        }
        else if (woundType == WoundTypeId.WoundMedClosed)
        {
            GoToNextState(WoundTypeId.WoundMedSealed);
        }
        else if (woundType == WoundTypeId.WoundLargeClosed)
        {
            GoToNextState(WoundTypeId.WoundLargeSealed);
        }
        else if (woundType == WoundTypeId.WoundBloodVessel)
        {
            /*Next state for this wound type is just WoundHealed/Animation*/
            if (_spriteRenderers.Length > 0)
            {        
                GameLogic.onGameUpdate += FadeOutAndHeal;
            }
            else
            {
                GoToNextState(WoundTypeId.WoundHealed);
            }
        }
    }

    /*Wound Medium and Large have stitches as children, that have to be stored into pool*/
    protected override void UpdateStitchesState(GameObject newWound)
    {
        // Only the closed medium and large states carry stitches; other types leave their children
        // alone.
        if (woundType == WoundTypeId.WoundMedClosed || woundType == WoundTypeId.WoundLargeClosed)
        {
            StoreStitchesIntoPool();
        }
    }

    private void StoreStitchesIntoPool()
    {
        List<GameObject> stitchesToStore = new List<GameObject>();

        // Stitches are collected first and stored afterwards, so the pool is not called while the
        // transform's children are being enumerated.
        foreach (Transform child in _cachedTransform)
        {
            if (child.CompareTag(Stitch.STITCH_TAG))
            {
                stitchesToStore.Add(child.gameObject);
            }
        }
        for (int i = 0; i < stitchesToStore.Count; i++)
        {
            stitchesToStore[i].transform.position = Vector3.zero;
            stitchesToStore[i].transform.rotation = Quaternion.identity;
            WoundStitchPoolManager.Instance.store(stitchesToStore[i]);
        }
    }
}
