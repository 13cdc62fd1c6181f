// Stand-in for the GameAnalytics Unity SDK (GameAnalyticsSDK): design, resource and error events are recorded in Events, nothing is sent.
using System.Collections.Generic;

namespace GameAnalyticsSDK
{
    public enum GAResourceFlowType
    {
        Source = 1,
        Sink = 2
    }

    public enum GAErrorSeverity
    {
        Warning = 3,
        Error = 4
    }

    public static class GameAnalytics
    {
        public static readonly List<string> Events = new List<string>();

        public static void NewDesignEvent(string eventName)
        {
            Events.Add("Design " + eventName);
        }

        public static void NewDesignEvent(string eventName, float eventValue)
        {
            Events.Add("Design " + eventName + " " + eventValue);
        }

        public static void NewResourceEvent(GAResourceFlowType flowType, string currency, float amount, string itemType, string itemId)
        {
            Events.Add("Resource " + flowType + " " + currency + " " + amount + " " + itemType + " " + itemId);
        }

        public static void NewErrorEvent(GAErrorSeverity severity, string message)
        {
            Events.Add("Error " + severity + " " + message);
        }
    }
}
