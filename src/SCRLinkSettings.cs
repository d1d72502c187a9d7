/*
 * Instance loads the asset from Resources at Configs/LinkSettings on first use and keeps it; while
 * the asset is missing, each call gives null and tries the load again.
 */
using UnityEngine;

/// <summary>
/// Store and web links.
/// </summary>
public class SCRLinkSettings : ScriptableObject
{
    private static SCRLinkSettings _instance;

    public string androidLink;

    public static SCRLinkSettings Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = Resources.Load<SCRLinkSettings>("Configs/LinkSettings");
            }
            return _instance;
        }
    }
}
