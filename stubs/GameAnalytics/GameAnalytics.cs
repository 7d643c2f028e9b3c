// Stand-in for the GameAnalytics SDK. There is no analytics server here: each event is printed.
using System;

namespace GameAnalyticsSDK
{
    public enum GAProgressionStatus { Undefined, Start, Complete, Fail }

    public static class GameAnalytics
    {
        public static void NewDesignEvent(string eventName)
        {
            Console.WriteLine("[GameAnalytics] design " + eventName);
        }

        public static void NewProgressionEvent(GAProgressionStatus status, string progression01, string progression02, string progression03, int score)
        {
            Console.WriteLine("[GameAnalytics] progression " + status + " " + progression01 + ":" + progression02 + ":" + progression03 + " score " + score);
        }
    }
}
