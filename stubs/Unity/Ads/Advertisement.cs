// Stand-in for the ad network's SDK (not available here): an ad is ready unless a test says otherwise;
// showing one reports through the callback that it was watched.
using System;

namespace UnityEngine.Advertisements {
    public enum ShowResult {
        Failed,
        Finished
    }

    public static class Advertisement {
        // A test sets it to false when the network has no ad to show.
        public static bool ready = true;

        public static bool IsReady() {
            return ready;
        }

        public static void Show(Action<ShowResult> resultCallback) {
            resultCallback(ready ? ShowResult.Finished : ShowResult.Failed);
        }
    }
}
