/*
 * Provides a lazily created event-tracking singleton, kept across scene loads, whose methods take
 * an event name with a single string value or a dictionary of string values.
 */
using System.Collections.Generic;
using UnityEngine;

public class AppFlyerWrapper : MonoBehaviour
{


    private static AppFlyerWrapper _instance;

    public static AppFlyerWrapper Instance
    {
        get
        {
            // The first access creates the host object; later accesses return the same component.
            if (_instance == null)
            {
                GameObject obj = new GameObject("_AppFlyerWrapper");
                _instance = obj.AddComponent<AppFlyerWrapper>();
                DontDestroyOnLoad(obj);
            }
            return _instance;
        }

    }

    private static AppsFlyerTrackerCallbacks _calbacks;

    public static void Init()
    {
    }

    /// <param name="name">имя евента</param>
    /// <param name="value">значение</param>
    public void TrackEvent(string name, string value)
    {
    }

    /// <param name="name">имя евента</param>
    /// <param name="values">список значений</param>
    public void TrackRichEvent(string name, Dictionary<string, string> values)
    {
    }
}
