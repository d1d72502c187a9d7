using System;
using System.Collections.Generic;
using HeroCraftSDK.API;
using HeroCraftSDK.Extern.DataTypes;
using UnityEngine;

/// <summary>
/// Store purchases through the HeroCraft SDK. A purchase's success action runs only when the
/// store answers that the product was paid.
/// </summary>
public class InAppManager
{
    /// <summary>
    /// A paid purchase: store code, price, currency.
    /// </summary>
    public static event Action<string, string, string> OnPurchase;
    /// <summary>
    /// A purchase that was not paid: store code, reason.
    /// </summary>
    public static event Action<string, string> OnPurchaseError;
    /// <summary>
    /// A restored purchase: store code, price, currency.
    /// </summary>
    public static event Action<string, string, string> OnRestore;

    private static InAppManager _instance;

    private int pendingProduct = -1;
    private Action pendingSuccess;

    public static InAppManager instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new InAppManager();
            }
            return _instance;
        }
    }

    public void InitPurchases()
    {
        Products.SetPurchaseCB(PurchaseCallback);
        Products.SetProductInfoCB(ProductsInfoCallback);
        Products.RequestProductsInfo();
    }

    /// <summary>
    /// Asks the store for the product; onSuccess runs once the store answers it paid.
    /// </summary>
    public void Purchase(InAppSettings.Purchases product, Action onSuccess)
    {
        pendingProduct = InAppSettings.instance.GetId(product);
        pendingSuccess = onSuccess;
        Products.Purchase(pendingProduct);
    }

    /// <summary>
    /// The store's price when it sent one, else the tier price.
    /// </summary>
    public string GetPrice(InAppSettings.Purchases product)
    {
        string price = InAppSettings.instance.GetDefaultPrice(product);
        if (!string.IsNullOrEmpty(price))
            return price;
        return string.Format("${0}", InAppSettings.instance.GetTierSKU(product));
    }

    public void RestorePurchases()
    {
        Products.RestorePurchases();
    }

    /// <summary>
    /// The store's prices are cached under each product's code.
    /// </summary>
    private void ProductsInfoCallback(Products.Product[] products)
    {
        if (products == null)
            return;
        foreach (Products.Product p in products)
        {
            string sku = InAppSettings.instance.GetSKU(p.Id);
            if (sku != null && !string.IsNullOrEmpty(p.Price))
                PlayerPrefs.SetString(sku, p.Price);
        }
    }

    private void PurchaseCallback(int product, PurchaseStates state, Dictionary<string, string> additionalParams)
    {
        string sku = InAppSettings.instance.GetSKU(product);
        float tier = InAppSettings.instance.GetTierSKU(product);
        Products.Product info = Products.GetProductByID(product);
        string currency = info != null ? info.Currency : "USD";

        if (state == PurchaseStates.Restored)
        {
            if (OnRestore != null)
                OnRestore(sku, tier.ToString(), currency);
            return;
        }

        // Only the purchase asked for last can run its success action.
        Action success = product == pendingProduct ? pendingSuccess : null;
        if (product == pendingProduct)
        {
            pendingProduct = -1;
            pendingSuccess = null;
        }

        if (state != PurchaseStates.Success)
        {
            string reason = state.ToString();
            if (additionalParams != null && additionalParams.ContainsKey("error"))
                reason = additionalParams["error"];
            Debug.Log("Purchase of " + sku + " not paid: " + reason);
            if (OnPurchaseError != null)
                OnPurchaseError(sku, reason);
            return;
        }

        ProgressCokies.progressGame.countBuys++;
        ProgressCokies.shop.lastPremBuy = sku;
        GlobalGame.Instance.LogRevenue(sku, tier, tier, currency);
        if (success != null)
            success();
        if (OnPurchase != null)
            OnPurchase(sku, tier.ToString(), currency);
    }
}
