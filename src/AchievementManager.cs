using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds one Achievement per type, built once in Start from the profile's saved progress, so
/// completion survives restarts without storing a status.
/// </summary>
public class AchievementManager : Singleton<AchievementManager>
{
    private Dictionary<Achievements, Achievement> _achievementList = new Dictionary<Achievements, Achievement>();

    private void Start()
    {
        InitializeAchievements();
    }

    /// <summary>
    /// Create all the initial achievements.
    /// </summary>
    private void InitializeAchievements()
    {
        // Targets: 5 completed levels, 10 and 15 stars, 30 bruises, 10 organs. Registering a type
        // twice throws, since Add rejects duplicate keys.
        registerAchievement(Achievements.CompleteLevels, new Achievement("award1", GetAchievementProgress(Achievements.CompleteLevels), 5));
        registerAchievement(Achievements.GetStars1, new Achievement("award2", GetAchievementProgress(Achievements.GetStars1), 10));
        registerAchievement(Achievements.GetStars2, new Achievement("award5", GetAchievementProgress(Achievements.GetStars2), 15));
        registerAchievement(Achievements.HealBruises, new Achievement("award3", GetAchievementProgress(Achievements.HealBruises), 30));
        registerAchievement(Achievements.HealOrgans, new Achievement("award4", GetAchievementProgress(Achievements.HealOrgans), 10));
    }

    /// <summary>
    /// Associate the achievement type and the resource id in the dictionary
    /// </summary>
    /// <param name="achievementType"></param>
    /// <param name="achievement"></param>
    private void registerAchievement(Achievements achievementType, Achievement achievement)
    {
        _achievementList.Add(achievementType, achievement);
    }

    /// <summary>
    /// Get the good value to compare depending on the achievement we check
    /// </summary>
    /// <param name="achievementToCheck"></param>
    /// <returns></returns>
    private int GetAchievementProgress(Achievements achievementToCheck)
    {
        switch (achievementToCheck)
        {
            case Achievements.CompleteLevels:
                // The last completed level number doubles as the count of completed levels.
                return Singleton<ProfileManager>.Instance.GetData(ProfileData.LastCompletedLevel);

            case Achievements.GetStars1:
            // Both star achievements read the same total and differ only in their targets.
            case Achievements.GetStars2:
                return GetTotalCollectedStars();

            case Achievements.HealBruises:
                return Singleton<ProfileManager>.Instance.GetData(ProfileData.TotalHealedBruises);

            case Achievements.HealOrgans:
                return Singleton<ProfileManager>.Instance.GetData(ProfileData.TotalHealedOrgans);
        }

        // A type without a case counts as zero progress, so it never completes.
        Debug.LogWarning("GetAchievementProgress() not implemented for type " + achievementToCheck);
        return 0;
    }

    /// <summary>
    /// Total numbers of stars collected by the player
    /// </summary>
    /// <returns></returns>
    private int GetTotalCollectedStars()
    {
        // Sums the best star score of the five levels; a level added later is not counted until
        // its key is added here.
        return Singleton<ProfileManager>.Instance.GetData(ProfileData.BestStarsLevel01) + Singleton<ProfileManager>.Instance.GetData(ProfileData.BestStarsLevel02) + Singleton<ProfileManager>.Instance.GetData(ProfileData.BestStarsLevel03) + Singleton<ProfileManager>.Instance.GetData(ProfileData.BestStarsLevel04) + Singleton<ProfileManager>.Instance.GetData(ProfileData.BestStarsLevel05);
    }

    /// <summary>
    /// Will check the progress and update the achievement
    /// </summary>
    public void UpdateAchievement(Achievements achievementToCheck)
    {
        Achievement achievement = null;
        // Types that were never registered are ignored silently.
        if (_achievementList.TryGetValue(achievementToCheck, out achievement))
        {
            achievement.updateAchievement(GetAchievementProgress(achievementToCheck));
        }
    }

    /// <summary>
    /// Check if the achievement is completed, only if it exists
    /// </summary>
    /// <param name="achievementToCheck"></param>
    /// <returns></returns>
    public bool IsAchievementCompleted(Achievements achievementToCheck)
    {
        Achievement achievement = null;
        if (_achievementList.TryGetValue(achievementToCheck, out achievement))
        {
            return achievement.IsAchievementCompleted();
        }

        // An unregistered type always reports not completed, so callers keep counting its
        // progress.
        return false;
    }
}
