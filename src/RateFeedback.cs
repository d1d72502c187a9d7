using System;
using UnityEngine;

/// <summary>
/// Opens the player's mail program with a message to the developers.
/// </summary>
public static class RateFeedback
{
    private const string SupportEmail = "support@example.com";

    public static void EmailUs(string subject, string body)
    {
        Application.OpenURL(string.Format("mailto:{0}?subject={1}&body={2}", SupportEmail, Uri.EscapeDataString(subject), Uri.EscapeDataString(body)));
    }
}
