/*
 * Fills two on-screen text labels at Awake with the loaded scene's name and a fixed version label.
 */
using UnityEngine;

public class DebugInfo : MonoBehaviour {
    public GUIText LevelNameTxt;
    public GUIText VersionTxt;

    void Awake() {
        LevelNameTxt.text = Application.loadedLevelName;
        VersionTxt.text = "Progression V. July 27 2015";
    }
}
