// Stand-in for the Unity Ads package (UnityEngine.Advertisements): an ad is ready and ends Finished unless a test sets otherwise.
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

        /// <summary>Whether an ad is ready; only a test sets it.</summary>
        public static bool TestReady = true;

        public static bool IsReady(string placementId) { return TestReady; }

        public static void Show(string placementId, ShowOptions options)
        {
            Debug.Log("Advertisement.Show: " + placementId + " " + TestResult);
            if (options != null && options.resultCallback != null) options.resultCallback(TestResult);
        }
    }
}
