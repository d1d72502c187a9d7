/*
 * Checks the player's gold before a premium car purchase. On each enable it reads the car's price
 * and hooks the buy button. A click with too little gold opens the gold shop at that price;
 * otherwise it raises IsBuyCar(true) for a listener to finish the purchase.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GUIGarageBayPrem : MonoBehaviour
{

    #region BuyPremiumCar

    public delegate void BuyPremiumCar(bool res);

    public event BuyPremiumCar IsBuyCar;

    #endregion
    [SerializeField] private Button buyBtn;


    private int PriceCars;

    void OnEnable()
    {

        // The price is read again on every enable, so the check uses the value current when the
        // panel opens.
        PriceCars = DPPrices.GetPremCar4().prices[0].value;
        buyBtn.onClick.AddListener(ClickHandlerBuyPrem);

    }
    private void ClickHandlerBuyPrem()
    {

        // Without enough gold the gold shop opens; else the garage takes the gold and gives the car.
        if (ProgressCokies.shop.premMoney < PriceCars)
            GUIUpperPanel.Instance.OpenWindowShop(GUIShopPanel.eTypePanel.Premium, PriceCars, SCRShopMagazine.eTypeShopBuy.Coins);
        else if (IsBuyCar != null)
            IsBuyCar(true);
    }

    void OnDisable()
    {

        // This pairs with the AddListener in OnEnable, so repeated enables never stack duplicate
        // click handlers.
        buyBtn.onClick.RemoveListener(ClickHandlerBuyPrem);

    }
}
