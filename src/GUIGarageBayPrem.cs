using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GUIGarageBayPrem : MonoBehaviour
{

    #region BuyPremiumCar

    /// <summary>
    /// res tells subscribers the outcome of a premium purchase.
    /// </summary>
    public delegate void BuyPremiumCar(bool res);

    /// <summary>
    /// Subscribe and unsubscribe swap the handler atomically and retry if it changed in between.
    /// </summary>
    public event BuyPremiumCar IsBuyCar
    {
        add
        {
            BuyPremiumCar buyPremiumCarDelegate;
            BuyPremiumCar tmp = isBuyCarHandler;
            do
            {
                buyPremiumCarDelegate = tmp;
                tmp = System.Threading.Interlocked
                    .CompareExchange(ref isBuyCarHandler, (BuyPremiumCar) System.Delegate.Combine(buyPremiumCarDelegate, value),
                        tmp);
            } while (tmp != buyPremiumCarDelegate);
        }
        remove
        {
            BuyPremiumCar buyPremiumCarDelegate;
            BuyPremiumCar tmp = isBuyCarHandler;
            do
            {
                buyPremiumCarDelegate = tmp;
                tmp = System.Threading.Interlocked
                    .CompareExchange(ref isBuyCarHandler, (BuyPremiumCar) System.Delegate.Remove(buyPremiumCarDelegate, value),
                        tmp);
            } while (tmp != buyPremiumCarDelegate);
        }
    }

    #endregion
    [SerializeField] private Button buyBtn;


    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    private GUIGarageBayPrem.BuyPremiumCar isBuyCarHandler;

    private int PriceCars;

    void OnEnable()
    {

        PriceCars = DPPrices.GetPremCar4().prices[0].value;
        buyBtn.onClick.AddListener(ClickHandlerBuyPrem);

    }
    private void ClickHandlerBuyPrem()
    {

        // Without enough gold the gold shop opens; else the garage takes the gold and gives the car.
        if (ProgressCokies.shop.premMoney < PriceCars)
            GUIUpperPanel.Instance.OpenWindowShop(GUIShopPanel.eTypePanel.Premium, PriceCars, SCRShopMagazine.eTypeShopBuy.Coins);
        else if (isBuyCarHandler != null)
            isBuyCarHandler(true);
    }

    void OnDisable()
    {

        buyBtn.onClick.RemoveListener(ClickHandlerBuyPrem);

    }
}
