/*
 * Stand-in for Unity Ads, which can't be had here: only the members that TimeDeltaTime calls.
 * Ready once initialized; Show plays the video ad, counted in played for the start's screen.
 */
namespace UnityEngine.Advertisements
{
    public static class Advertisement
    {
        static string gameId;
        public static int played;

        public static void Initialize(string gameId, bool testMode) => Advertisement.gameId = gameId;
        public static bool IsReady() => gameId != null;

        public static void Show()
        {
            if (IsReady()) played++;
        }
    }
}
