// Stand-in for the Adjust analytics plug-in (com.adjust.sdk): tracking an event logs its token.
using UnityEngine;

namespace com.adjust.sdk
{
    public class AdjustEvent
    {
        public AdjustEvent(string eventToken) { this.eventToken = eventToken; }
        public string eventToken { get; private set; }
    }

    public class Adjust
    {
        public static void trackEvent(AdjustEvent adjustEvent) { Debug.Log("Adjust.trackEvent: " + adjustEvent.eventToken); }
    }
}
