/*
 * Wounds cleared by suction. Awake records each direct child tagged "SuctionPoint" with its local
 * position, and RestoreHealedParts reactivates those points and moves them back. Healing moves Fat
 * to healed, small open swollen infected to small open swollen, and medium open infected to medium
 * open.
 */
using UnityEngine;
using System.Collections.Generic;

public class WoundSuction : Wound
{
    const string                    SUCTION_POINT_TAG = "SuctionPoint";


    List<SuctionPoint>              _suctionPoints = new List<SuctionPoint>();

    /// <summary>
    /// Pairs a suction point object with the local position it started from, so it can be put back.
    /// </summary>
    class SuctionPoint
    {
        public GameObject   suctionPointObj;
        public Vector3      originalPos = Vector3.zero;
    }


    protected override void OnAwake()
    {
        // Enumerating a Transform visits direct children only, so points nested deeper are not
        // collected.
        foreach (Transform trans in _cachedTransform)
        {
            if (trans.tag == SUCTION_POINT_TAG)
            {
                SuctionPoint    suction = new SuctionPoint();
                suction.suctionPointObj = trans.gameObject;
                suction.originalPos = trans.localPosition;
                _suctionPoints.Add(suction);
            }
        }
    }

    public override void OnCurrentStateHealed(Tool toolHealedBy)
    {
        base.OnCurrentStateHealed(toolHealedBy);

        if (woundType == WoundTypeId.Fat)
            GoToNextState(WoundTypeId.WoundHealed);
        else if (woundType == WoundTypeId.WoundSmallOpenSwollenInfected)
            GoToNextState(WoundTypeId.WoundSmallOpenSwollen);
        else if (woundType == WoundTypeId.WoundMedOpenInfected)
            GoToNextState(WoundTypeId.WoundMedOpen);
    }

    protected override void RestoreHealedParts()
    {
        int count = _suctionPoints.Count;

        // Undoes any deactivation or movement of every recorded point, restoring the wound's
        // starting layout.
        for (int i = 0; i < count; ++i)
        {
            _suctionPoints[i].suctionPointObj.SetActive(true);
            _suctionPoints[i].suctionPointObj.transform.localPosition = _suctionPoints[i].originalPos;           
        }
    }
}
