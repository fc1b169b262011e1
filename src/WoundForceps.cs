/*
 * Removing the embedded object moves an infected wound to the infected open state and a plain one
 * to the open state, while other types stay put; objectToBeRemoved is the part returned for
 * healing.
 */
using UnityEngine;

public class WoundForceps : Wound
{
    public GameObject objectToBeRemoved;

    public override void OnCurrentStateHealed(Tool toolHealedBy)
    {
        base.OnCurrentStateHealed(toolHealedBy);

        if (woundType == WoundTypeId.WoundMedOpenInfectedObject)
        {
            GoToNextState(WoundTypeId.WoundMedOpenInfected);
        }
        else if (woundType == WoundTypeId.WoundMedOpenObject)
        {
            GoToNextState(WoundTypeId.WoundMedOpen);
        }
    }

    public override GameObject GetPartToHeal()
    {
        return objectToBeRemoved;
    }
    public override SpriteRenderer GetPartToHealSprite()
    {
        return objectToBeRemoved.GetComponent<SpriteRenderer>();
    }
}
