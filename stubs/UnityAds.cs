// Stand-in for Unity Ads (UnityEngine.Advertisements): a placement is ready at once and a shown ad plays to its end.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult
    {
        Failed,
        Finished
    }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        // Set only by tests: while true, no placement is ready.
        public static bool NoFill;

        public static bool IsReady(string placementId)
        {
            return !NoFill;
        }

        public static void Show(string placementId, ShowOptions showOptions)
        {
            bool tReady = IsReady(placementId);
            if (tReady)
            {
                Console.WriteLine("[unityads] shown " + placementId);
            }
            showOptions.resultCallback?.Invoke(tReady ? ShowResult.Finished : ShowResult.Failed);
        }
    }
}
