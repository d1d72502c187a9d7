// Stand-in for the phone's local notifications: there is no notification service, so starting them only says so.
using UnityEngine;

public static class NotificationWrapper
{
    public static void Init()
    {
        Debug.Log("Notifications: not available on this platform");
    }
}
