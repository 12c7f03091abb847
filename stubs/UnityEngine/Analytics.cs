// Stand-in for Unity's engine: Unity Analytics, printing each event to standard output.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace UnityEngine.Analytics
{
    public static class Analytics
    {
        // Host-visible: every event sent, in order, with a copy of its values.
        public static readonly List<KeyValuePair<string, IDictionary<string, object>>> sent =
            new List<KeyValuePair<string, IDictionary<string, object>>>();

        /// <summary>
        /// Returns nothing here, whereas Unity returns an AnalyticsResult. The event goes to the
        /// sent list and the console rather than to a server.
        /// </summary>
        public static void CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            var copy = eventData != null ? new Dictionary<string, object>(eventData) : new Dictionary<string, object>();
            sent.Add(new KeyValuePair<string, IDictionary<string, object>>(customEventName, copy));

            var text = new StringBuilder();
            foreach (var pair in copy)
            {
                if (text.Length > 0)
                    text.Append(", ");
                text.Append(pair.Key).Append('=').Append(Convert.ToString(pair.Value, CultureInfo.InvariantCulture));
            }
            Console.WriteLine("Analytics: " + customEventName + " {" + text + "}");
        }

        public static void SetUserId(string userId)
        {
            Console.WriteLine("Analytics: user id " + userId);
        }

        internal static void ResetState()
        {
            sent.Clear();
        }
    }
}
