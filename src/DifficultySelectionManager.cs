using UnityEngine;


public class DifficultySelectionManager : UIScreen
{
    /// <summary>
    /// Stores the chosen difficulty in the profile (1 hard, 0 not) and saves it.
    /// </summary>
    public void OnSelectedDifficulty(bool selectedHard)
    {
        Singleton<ProfileManager>.Instance.SetData(ProfileData.DifficultySelectedHard, selectedHard ? 1 : 0);
        Singleton<ProfileManager>.Instance.SaveData();
    }
}
