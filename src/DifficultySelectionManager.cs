using UnityEngine;


public class DifficultySelectionManager : UIScreen
{
    /// <summary>
    /// Does nothing yet when a difficulty is chosen.
    /// </summary>
    public void OnSelectedDifficulty(bool selectedHard)
    {
    }
}
