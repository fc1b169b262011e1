using UnityEngine;

/// <summary>
/// Ice heals bruises and burns completely, and turns a swollen small open wound into a plain small
/// open one.
/// </summary>
public class WoundIce : Wound
{
    public override void OnCurrentStateHealed(Tool toolHealedBy)
    {
        base.OnCurrentStateHealed(toolHealedBy);

        /*Bruise now can have no sprite of its own, and will just instatly go heal*/
        if (woundType == WoundTypeId.Bruise || woundType == WoundTypeId.Burn)
        {
            if (_spriteRenderers.Length > 0)
            {        
                GameLogic.onGameUpdate += FadeOutAndHeal;
            }
            else
            {
                GoToNextState(WoundTypeId.WoundHealed);
            }

			// Counts bruises only, not burns. The counter stops once the achievement is complete.
			if(woundType == WoundTypeId.Bruise && !Singleton<AchievementManager>.Instance.IsAchievementCompleted(Achievements.HealBruises)){
				/* Compute the progress and set the achievement healbruises*/
				int totalHealedBruises = Singleton<ProfileManager>.Instance.GetData(ProfileData.TotalHealedBruises);
				totalHealedBruises ++;
				Singleton<ProfileManager>.Instance.SetData(ProfileData.TotalHealedBruises, totalHealedBruises);
				Singleton<AchievementManager>.Instance.UpdateAchievement(Achievements.HealBruises);
			}
        }
        else if (woundType == WoundTypeId.WoundSmallOpenSwollen)
        {
            GoToNextState(WoundTypeId.WoundSmallOpen);
        }
    }
}
