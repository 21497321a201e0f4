// Stand-in for Unity Analytics (UnityEngine.Analytics): custom events are printed to the console.
using System;
using System.Collections.Generic;

namespace UnityEngine.Analytics
{
    public static class Analytics
    {
        public static void CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            string tLine = "[analytics] " + customEventName;
            foreach (KeyValuePair<string, object> tPair in eventData)
            {
                tLine += " " + tPair.Key + "=" + tPair.Value;
            }
            Console.WriteLine(tLine);
        }
    }
}
