using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One card of the shop: what it gives and its price, in gold or, on the gold tab, in real money.
/// The fuel tab's first card shows the fuel tank and its refill timer instead.
/// </summary>
public class GUISlotMagazine : MonoBehaviour
{
    public Button buyProduct;
    public GameObject Selector;
    public GameObject effect;
    public Text valueText;
    public Text priceText;
    // The blueprint counters of cars 2 to 5; on the car blueprint tab card i shows car i + 1's.
    public GUIShopItemBluePrint[] bluePrints;

    private bool fuelCard;

    public bool Active
    {
        get { return gameObject.activeSelf; }
        set { gameObject.SetActive(value); }
    }

    public void InitFuel()
    {
        fuelCard = true;
        name = "FuelTank";
        Active = true;
        buyProduct.gameObject.SetActive(false);
        ShowBluePrint(-1);
        UpdateFuel();
    }

    public void InitCard(SCRShopMagazine.eTypePurchases typeBuy, SCRShopMagazine.PurchasesBase value, int index)
    {
        // Named after its entry, so that each card can be told apart.
        name = "Card" + (index + 1);
        Show(typeBuy, value);
        ShowBluePrint(typeBuy == SCRShopMagazine.eTypePurchases.CarsBluePrints ? index : -1);
    }

    public void InitBestOffer(SCRShopMagazine.eTypePurchases typeBuy, SCRShopMagazine.PurchasesBase value)
    {
        Show(typeBuy, value);
    }

    void Show(SCRShopMagazine.eTypePurchases typeBuy, SCRShopMagazine.PurchasesBase value)
    {
        fuelCard = false;
        buyProduct.gameObject.SetActive(true);
        valueText.text = Contents(value);
        // The gold tab is bought in the store; every other tab costs gold.
        priceText.text = typeBuy == SCRShopMagazine.eTypePurchases.Prem
            ? InAppManager.instance.GetPrice(value.typePurchases)
            : value.Price.ToString();
    }

    void ShowBluePrint(int index)
    {
        for (int i = 0; i < bluePrints.Length; i++)
            bluePrints[i].gameObject.SetActive(i == index);
    }

    void Update()
    {
        if (fuelCard)
            UpdateFuel();
    }

    void UpdateFuel()
    {
        valueText.text = string.Format("{0}/{1}", ProgressCokies.progressGame.CountFuel, GlobalGame.Instance.maxCapacity);
        TimeSpan left = TimeSpan.FromSeconds(GlobalGame.Instance.TimeLeft);
        priceText.text = ProgressCokies.progressGame.InfinityFuel ? string.Empty : string.Format("{0:D2}:{1:D2}", left.Minutes, left.Seconds);
    }

    /// <summary>
    /// For example "+500 Coins, +3 BluePrintArmor"; unlimited fuel shows as "+unlimited Fuel".
    /// </summary>
    static string Contents(SCRShopMagazine.PurchasesBase value)
    {
        string text = string.Empty;
        for (int i = 0; i < value.TypeAndValue.Count; i++)
        {
            SCRShopMagazine.ValuesShop item = value.TypeAndValue[i];
            string amount = item.type == SCRShopMagazine.eTypeShopBuy.Fuel && item.value == -1 ? "unlimited" : item.value.ToString();
            text += (i > 0 ? ", +" : "+") + amount + " " + item.type;
        }
        return text;
    }
}
