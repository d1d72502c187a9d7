using UnityEngine;

/// <summary>
/// The upper bar of a race's revive window, with the shop it opens.
/// </summary>
public class GUIUpperBarBriefing : MonoBehaviour
{
    public GUIShopMagazine shop;
    public GameObject UpperBar;
}
