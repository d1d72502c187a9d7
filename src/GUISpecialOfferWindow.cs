using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The hub's pop-up about a new mega pack offer; its button takes the player to the offer in the
/// shop.
/// </summary>
public class GUISpecialOfferWindow : MonoBehaviour
{
    public Button shopButton;
    public Button closeButton;

    public Action goToShop;

    void Awake()
    {
        shopButton.onClick.AddListener(() =>
        {
            gameObject.SetActive(false);
            if (goToShop != null)
                goToShop();
        });
        closeButton.onClick.AddListener(() => gameObject.SetActive(false));
    }
}
