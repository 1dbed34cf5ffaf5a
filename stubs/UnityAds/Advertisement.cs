// Stand-in for Unity Ads: no ad is ever ready, so nothing is shown.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult
    {
        Finished
    }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        public static bool IsReady() => false;

        public static bool IsReady(string placementId) => false;

        public static void Show() { }

        public static void Show(string placementId, ShowOptions options) { }
    }
}
