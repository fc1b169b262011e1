// Stand-in for the Unity Ads package (UnityEngine.Advertisements): an ad is always ready and ends Finished unless a test sets another result.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        /// <summary>What the next ad reports; only a test sets it.</summary>
        public static ShowResult TestResult = ShowResult.Finished;

        public static bool IsReady(string placementId) { return true; }

        public static void Show(string placementId, ShowOptions options)
        {
            Debug.Log("Advertisement.Show: " + placementId + " " + TestResult);
            if (options != null && options.resultCallback != null) options.resultCallback(TestResult);
        }
    }
}
