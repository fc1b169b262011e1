/*
 * Reports screen views through an assigned GoogleAnalyticsV4 component and sends "game_started" on
 * Start; with no component assigned, every report is skipped.
 */
using UnityEngine;

public class GoogleAnalyticsManager : Singleton<GoogleAnalyticsManager> {
    public GoogleAnalyticsV4 googleAnalytics;

    void Start() {
        ReportEnterScreenEvent("game_started");
    }

    public void ReportEnterScreenEvent(string screenName) {
        if (googleAnalytics == null)
            return;
        googleAnalytics.LogScreen(new AppViewHitBuilder().SetScreenName(screenName));
    }
}
