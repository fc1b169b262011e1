using System.Collections.Generic;

public class SpilEvent {
    /// <summary>
    /// Static, so its contents are shared by all callers and outlive scene loads.
    /// </summary>
    public static Dictionary<string, string> eventDict = new Dictionary<string, string>();

    public static void callEvent(string name, string key, string value) {
    }
}
