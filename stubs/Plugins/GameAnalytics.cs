// Stand-in for the GameAnalytics analytics plug-in: a service that can't be reached here. Each call is
// recorded in Events and printed; nothing is sent.
using System;
using System.Collections.Generic;

namespace GameAnalyticsSDK
{
    public enum GAProgressionStatus { Start, Complete, Fail }

    public static class GameAnalytics
    {
        public static List<string> Events = new List<string>();

        static void Record(string call)
        {
            Events.Add(call);
            Console.WriteLine("[analytics] " + call);
        }

        public static void Initialize() { Record("Initialize"); }

        public static void NewProgressionEvent(GAProgressionStatus progressionStatus, string progression01, int score)
        {
            Record(progressionStatus + " " + progression01 + " " + score);
        }
    }
}
