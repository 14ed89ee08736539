// Stand-in for Unity Ads (UnityEngine.Advertisements, rewarded video): always ready; showing an ad prints one line and reports it finished at once.
namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public System.Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        public static bool IsReady(string placementId = null) { return true; }

        public static void Show(string placementId, ShowOptions options)
        {
            Debug.Log("Ad: video shown (" + (placementId ?? "default") + ")");
            if (options != null && options.resultCallback != null) options.resultCallback(ShowResult.Finished);
        }
    }
}
