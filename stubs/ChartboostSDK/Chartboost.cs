// Stand-in for the Chartboost ad plug-in (ChartboostSDK): logs each call and its location.
using System;
using UnityEngine;

namespace ChartboostSDK
{
    public class CBLocation
    {
        readonly string _name;
        CBLocation(string name) { _name = name; }

        public static readonly CBLocation Default = new CBLocation("Default");
        public static readonly CBLocation GameOver = new CBLocation("GameOver");
        public static readonly CBLocation MainMenu = new CBLocation("MainMenu");

        public override string ToString() { return _name; }
    }

    public static class Chartboost
    {
        public static event Action<CBLocation> didDisplayInterstitial;
        public static event Action<CBLocation> didDismissInterstitial;
        public static event Action<CBLocation> didCloseInterstitial;
        public static event Action<CBLocation> didClickInterstitial;

        public static void showMoreApps(CBLocation location) { Debug.Log("Chartboost.showMoreApps: " + location); }
        public static void cacheInterstitial(CBLocation location) { Debug.Log("Chartboost.cacheInterstitial: " + location); }

        /// <summary>Shows the interstitial at once: it is displayed, then closed.</summary>
        public static void showInterstitial(CBLocation location)
        {
            Debug.Log("Chartboost.showInterstitial: " + location);
            // Display and close fire at once here, and dismiss never fires. The real SDK fires
            // them as the ad is shown and closed.
            if (didDisplayInterstitial != null) didDisplayInterstitial(location);
            if (didCloseInterstitial != null) didCloseInterstitial(location);
        }
    }
}
