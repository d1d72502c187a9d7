using System.Collections.Generic;

namespace Lorvizo.Analytics
{
    /// <summary>
    /// Game events as category, action, label and value, sent to Amplitude.
    /// </summary>
    public static class AnalyticsManager
    {
        public static void StartSession()
        {
            Amplitude.Instance.logEvent("session_start");
        }

        /// <summary>
        /// An empty label and a negative value are left out of the event.
        /// </summary>
        public static void Log_Event(string category, string action, string label = "", int value = -1)
        {
            var parameters = new Dictionary<string, object> { { "action", action } };
            if (!string.IsNullOrEmpty(label))
                parameters.Add("label", label);
            if (value >= 0)
                parameters.Add("value", value);
            Amplitude.Instance.logEvent(category, parameters);
        }
    }
}
