// Stand-in for the engine's video ads (UnityEngine.Advertisements): an ad is always ready and a
// shown video finishes, unless a test sets another result.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        /// <summary>What the next shown video ends with; a test may set it.</summary>
        public static ShowResult NextResult = ShowResult.Finished;

        public static bool IsReady() { return true; }

        public static void Show(string placementId, ShowOptions options)
        {
            if (options != null && options.resultCallback != null) options.resultCallback(NextResult);
        }
    }
}
