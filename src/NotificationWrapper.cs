using UnityEngine;

/// <summary>
/// Local notifications of the phone builds. This build has no notification service, so starting
/// them only says so.
/// </summary>
public static class NotificationWrapper
{
    public static void Init()
    {
        Debug.Log("Notifications: not available on this platform");
    }
}
