/*
 * Closes open medium or large wounds with stitches. Each TryToHealPart spawns a pooled stitch at
 * the hit point, aligned to the wound's local vertical axis, and counts it. A collider not yet
 * stitched is remembered and reported once through OnPartHealed. The tenth stitch heals the state,
 * moving from open to closed. Stitch children are reparented to the next-state wound.
 */
using UnityEngine;
using System.Collections.Generic;

public class WoundNeedle : Wound
{
    /// <summary>
    /// This is compared by equality, and the count only grows when the pool returns a stitch.
    /// </summary>
    const int                   MAX_STITCHES_UNTIL_HEALED = 10;

    private int                 _totalStitches;
    private List<Collider2D>    _stitchedAreasColliders = new List<Collider2D>();

    public override void OnCurrentStateHealed(Tool toolHealedBy)
    {
        base.OnCurrentStateHealed(toolHealedBy);

        if (woundType == WoundTypeId.WoundLargeOpen)
            GoToNextState(WoundTypeId.WoundLargeClosed);
        else if (woundType == WoundTypeId.WoundMedOpen)
            GoToNextState(WoundTypeId.WoundMedClosed);
    }

    protected override void RestoreHealedParts()
    {
        // Only the bookkeeping is reset. Spawned stitch objects stay parented to the wound.
        _stitchedAreasColliders.Clear();
        _totalStitches = 0;
    }


    public override void TryToHealPart(RaycastHit2D partToHeal, Tool toolHealedBy)
    {
        // Any type other than WoundLargeOpen gets the medium stitch.
        StitchTypeId    idStitch = woundType == WoundTypeId.WoundLargeOpen ? StitchTypeId.StitchLarge : StitchTypeId.StitchMed;
        GameObject      stitchObj = WoundStitchPoolManager.Instance.spawn(idStitch);

        if (stitchObj != null)
        {
            stitchObj.transform.parent = _cachedTransform;

            Vector3 localPosition = _cachedTransform.InverseTransformPoint(partToHeal.point);
            // Zeroing x and z keeps only the local y of the hit, so stitches line up along the
            // wound's centre axis.
            localPosition.x = 0;
            localPosition.z = 0;
            stitchObj.transform.localPosition = localPosition;
            stitchObj.transform.rotation = _cachedTransform.rotation;

            ++_totalStitches;
        }

        // On the tenth stitch the state heals and that area is not recorded. A collider already
        // stitched gets a stitch but reports no progress.
        if (_totalStitches == MAX_STITCHES_UNTIL_HEALED)
            OnCurrentStateHealed(toolHealedBy);
        else if (!IsAreaStitched(partToHeal.collider))
        {
            _stitchedAreasColliders.Add(partToHeal.collider);
            OnPartHealed(toolHealedBy);
        }
    }

    private bool IsAreaStitched(Collider2D areaToCheck)
    {
        for (int i = 0; i < _stitchedAreasColliders.Count; ++i)
        {
            if (areaToCheck == _stitchedAreasColliders[i])
                return true;
        }

        return false;
    }
    

    protected override void UpdateStitchesState(GameObject newWound)
    {
        // Only open states pass their stitches on to the next state.
        if (woundType == WoundTypeId.WoundMedOpen || woundType == WoundTypeId.WoundLargeOpen)
            TransferStitches(newWound);
    }

    void TransferStitches(GameObject nextStateWound)
    {
        // Stitches are collected first and reparented afterwards, because changing parents while
        // enumerating _cachedTransform alters the child list being walked.
        List<Transform> stitches = new List<Transform>();

        foreach (Transform trans in _cachedTransform)
        {
            if (trans.tag == Stitch.STITCH_TAG)
                stitches.Add(trans);
        }

        int stitchesCount = stitches.Count;

        for (int i = 0; i < stitchesCount; ++i)
        {
            stitches[i].parent = nextStateWound.transform;
        }       
    }
}
