// Stand-in for the Umeng analytics SDK (Umeng.Analytics, Umeng.GA): nothing is sent anywhere; each
// call prints, on one line, what it would send.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Umeng
{
    public class Analytics
    {
        public static void StartWithAppKeyAndChannelId(string appKey, string channelId)
        {
            Debug.Log("[Umeng] start appKey=" + appKey + " channel=" + channelId);
        }

        public static void Event(string eventId, Dictionary<string, string> attributes)
        {
            Debug.Log("[Umeng] event " + eventId + " {" +
                      string.Join(", ", attributes.Select(a => a.Key + "=" + a.Value)) + "}");
        }
    }

    public class GA : Analytics
    {
        public static void StartLevel(string level)
        {
            Debug.Log("[Umeng] startLevel " + level);
        }

        public static void FinishLevel(string level)
        {
            Debug.Log("[Umeng] finishLevel " + level);
        }

        public static void FailLevel(string level)
        {
            Debug.Log("[Umeng] failLevel " + level);
        }
    }
}
