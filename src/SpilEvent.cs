using System.Collections.Generic;

public class SpilEvent {
    /// <summary>
    /// Static, so its contents are shared by all callers and outlive scene loads.
    /// </summary>
    public static Dictionary<string, string> eventDict = new Dictionary<string, string>();

    /// <summary>
    /// Keeps the event's parameter and logs the event; no Spil service is here.
    /// </summary>
    public static void callEvent(string name, string key, string value) {
        eventDict[key] = value;
        UnityEngine.Debug.Log("SpilEvent: " + name + " " + key + "=" + value);
    }
}
