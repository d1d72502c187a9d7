// Stand-in for the Amplitude analytics SDK: each event and user property goes to the log.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Amplitude
{
    private static Amplitude _instance;

    public static Amplitude Instance
    {
        get
        {
            if (_instance == null)
                _instance = new Amplitude();
            return _instance;
        }
    }

    private static string Text(IDictionary<string, object> values)
    {
        return values == null ? string.Empty : string.Join(", ", values.Select(p => p.Key + "=" + p.Value));
    }

    public void logEvent(string name)
    {
        Debug.Log("Amplitude event: " + name);
    }

    public void logEvent(string name, IDictionary<string, object> parameters)
    {
        Debug.Log("Amplitude event: " + name + " {" + Text(parameters) + "}");
    }

    public void logRevenue(string productId, int quantity, double price)
    {
        Debug.Log("Amplitude revenue: " + productId + " x" + quantity + " at " + price);
    }

    public void setUserProperty(string name, int value)
    {
        Debug.Log("Amplitude user property: " + name + "=" + value);
    }

    /// <summary>
    /// Every call is logged, unlike the Amplitude SDK, where set-once leaves a user property
    /// unchanged once it already has a value.
    /// </summary>
    public void setOnceUserProperty(string name, int value)
    {
        Debug.Log("Amplitude user property (once): " + name + "=" + value);
    }

    public void addUserProperty(string name, int value)
    {
        Debug.Log("Amplitude user property: " + name + "+=" + value);
    }

    public void setUserProperties(IDictionary<string, object> values)
    {
        Debug.Log("Amplitude user properties: {" + Text(values) + "}");
    }
}
