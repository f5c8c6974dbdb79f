// Stand-in for the Unity engine's ad service: no ad service is here, so an ad is never ready and Show does nothing.
namespace UnityEngine.Advertisements {
    public static class Advertisement {
        public static void Initialize(string gameId, bool testMode) { }
        public static bool IsReady(string placementId) => false;
        public static void Show(string placementId) { }
    }
}
