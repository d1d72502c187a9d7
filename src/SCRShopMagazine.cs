using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The shop: one entry per tab, each with its offers and its best offers by day.
/// </summary>
public class SCRShopMagazine : ScriptableObject
{
    // Tab order; GUIShopMagazine.SetPanel uses the value as the tab button index.
    public enum eTypePurchases
    {
        Coins,
        Prem,
        Fuel,
        BluePrint,
        CarsBluePrints,
        MegaPack
    }

    public enum eTypeShopBuy
    {
        Coins,
        Fuel,
        Prem,
        BluePrintArmor,
        BluePrintEngine,
        BluePrintFuel,
        BluePrintRocket,
        BlueCar2,
        BlueCar3,
        BlueCar4,
        BlueCar5
    }

    [Serializable]
    public class ValuesShop
    {
        public eTypeShopBuy type;
        // For fuel, -1 stands for unlimited fuel.
        public int value;
    }

    [Serializable]
    public class PurchasesBase
    {
        // Gold price; store offers are paid through typePurchases instead.
        public int Price;
        public bool isPrem;
        public InAppSettings.Purchases typePurchases;
        public List<ValuesShop> TypeAndValue = new List<ValuesShop>();
        // Mega packs: shown for AddDate hours, with a countdown (isTime) or a falling count
        // (isValue, from startValue), or as unlimited (isInfinity).
        public bool isTime;
        public bool isValue;
        public int startValue;
        public bool isInfinity;
        public float AddDate;
    }

    [Serializable]
    public class PuschasesType
    {
        public eTypePurchases typeBuy;
        public List<PurchasesBase> values = new List<PurchasesBase>();
        public List<PurchasesBase> bestOffers = new List<PurchasesBase>();
    }

    public List<PuschasesType> values = new List<PuschasesType>();

    /// <summary>
    /// The tab's best offer for that day, the offers taking turns day by day; null when the tab has
    /// none.
    /// </summary>
    public PurchasesBase GetBestOffer(int day, eTypePurchases type)
    {
        PuschasesType tab = values.Find(w => w.typeBuy == type);
        if (tab == null || tab.bestOffers.Count == 0)
        {
            return null;
        }
        return tab.bestOffers[day % tab.bestOffers.Count];
    }

    /// <summary>
    /// The index of the best offer shown on that game day.
    /// </summary>
    public int GetDayBestOffer(int gameDays, eTypePurchases type)
    {
        PuschasesType tab = values.Find(w => w.typeBuy == type);
        if (tab == null || tab.bestOffers.Count == 0)
        {
            return 0;
        }
        return gameDays % tab.bestOffers.Count;
    }
}
