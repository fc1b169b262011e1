/// <summary>
/// Shared string constants: a time format that zero-pads two integers (3 and 7 give 03:07), plus
/// tag and animator state names used for lookups.
/// </summary>
public class GlobalConstants {
    // Strings.
    public const string LEVEL_TIME_FORMAT = "{0:D2}:{1:D2}";
    public const string SPILGAMES_API_TAG = "SpilGamesAPI";
    public const string LEVELSELECTION_TAG = "LevelSelectionManager";
    public const string MENU_MUSIC_TAG = "MenuMusic";
    public const string TUTORIAL_ANIMATION_OUT_STATE = "TutorialOut";
    public const string DOORS_ANIMATION_EXIT_STATE = "ScreenDoorExit";
}
