using UnityEngine;

/// <summary>
/// Tracks one goal against a threshold. Once completed it never reverts, even if later progress is
/// lower.
/// </summary>
public class Achievement
{
    private string _serviceID;
    private int _currentProgressValue;
    private int _valueToComplete = 1;
    private AchievementStatus _status;

    /// <summary>
    /// The status starts as AS_OnGoing, the enum default. An achievement can already be complete at
    /// creation when saved progress meets the target.
    /// </summary>
    public Achievement(string outerID, int currentProgressValue, int valueToComplete)
    {
        _serviceID = outerID;
        _currentProgressValue = currentProgressValue;
        _valueToComplete = valueToComplete;

        if (_currentProgressValue >= _valueToComplete)
        {
            _status = AchievementStatus.AS_Completed;
        }
    }

    /// <summary>
    /// When called, will refresh the local current progress value. Check if the progress can complete the achievement.
    /// </summary>
    /// <param name="currentProgress"></param>
    public void updateAchievement(int currentProgress)
    {
        // if local complete, do nothing
        if (_status == AchievementStatus.AS_Completed)
        {
            // Completion is sticky; later values are not even stored.
            return;
        }

        _currentProgressValue = currentProgress;

        if (_currentProgressValue >= _valueToComplete)
        {
            CompleteAchievement();
        }
    }

    /// <summary>
    /// Set the achievement as completed
    /// </summary>
    private void CompleteAchievement()
    {
        _status = AchievementStatus.AS_Completed;
    }

    /// <summary>
    /// Check if the current achievement is completed
    /// </summary>
    /// <returns></returns>
    public bool IsAchievementCompleted()
    {
        return _status == AchievementStatus.AS_Completed;
    }

    private enum AchievementStatus
    {
        AS_OnGoing,     // in progress
        AS_Completed    // set as completed
    }
}
