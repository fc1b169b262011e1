/*
 * After the base healing feedback, fades the sprites out before going to the healed state, or
 * heals at once when the wound has no sprites.
 */
using UnityEngine;

public class WoundCottonBall : Wound
{
    public override void OnCurrentStateHealed(Tool toolHealedBy)
    {
        base.OnCurrentStateHealed(toolHealedBy);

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
