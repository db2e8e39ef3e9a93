// Stand-in for Unity Ads (UnityEngine.Advertisements): an ad shown through a short-lived object
// that gives its result on its next Update, as the ad's result arrives after it is shown.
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
        public static bool ready = true; // host only: whether an ad is ready
        public static ShowResult nextResult = ShowResult.Finished; // host only: the result of the ads shown

        public static bool IsReady() { return ready; }

        // An ad that is not ready fails.
        public static void Show(ShowOptions options)
        {
            AdShowing ad = new GameObject("Advertisement").AddComponent<AdShowing>();
            ad.options = options;
            ad.result = ready ? nextResult : ShowResult.Failed;
        }
    }

    internal class AdShowing : MonoBehaviour
    {
        internal ShowOptions options;
        internal ShowResult result;

        private void Update()
        {
            Destroy(gameObject);
            options?.resultCallback?.Invoke(result);
        }
    }
}
