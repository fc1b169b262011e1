// Stand-in for the Google Analytics plug-in (GoogleAnalyticsV4): logging a screen prints its name.
using UnityEngine;

public class GoogleAnalyticsV4 : MonoBehaviour
{
    public void LogScreen(AppViewHitBuilder builder) { Debug.Log("GoogleAnalytics.LogScreen: " + builder.GetScreenName()); }
}

public class AppViewHitBuilder
{
    string _screenName;

    public AppViewHitBuilder SetScreenName(string screenName) { _screenName = screenName; return this; }
    public string GetScreenName() { return _screenName; }
}
