// Stand-in for the HeroCraft SDK billing: the store has no product info, every purchase answers Failed and
// restore finds nothing; only a test's own SetPaidForTest makes a product paid.
using System.Collections.Generic;
using HeroCraftSDK.Extern.DataTypes;
using UnityEngine;

namespace HeroCraftSDK.API
{
    public static class Products
    {
        public class Product
        {
            public int Id;
            public string Name;
            public string Price;
            public float FullPrice;
            public string Description;
            public string Currency;
        }

        public delegate void PurchaseDelegate(int product, PurchaseStates state, Dictionary<string, string> additionalParams);
        public delegate void ProductInfoDelegate(Product[] products);

        private static PurchaseDelegate purchaseCB;
        private static ProductInfoDelegate productInfoCB;
        private static readonly HashSet<int> paidForTest = new HashSet<int>();

        /// <summary>
        /// For tests only: the next purchase of the product answers Success; until then restore finds it.
        /// </summary>
        public static void SetPaidForTest(int productId)
        {
            paidForTest.Add(productId);
        }

        public static void SetPurchaseCB(PurchaseDelegate cb)
        {
            purchaseCB = cb;
        }

        public static void SetProductInfoCB(ProductInfoDelegate cb)
        {
            productInfoCB = cb;
        }

        /// <summary>
        /// Answers at once through the purchase callback.
        /// </summary>
        public static void Purchase(int productId)
        {
            bool paid = paidForTest.Remove(productId);
            Debug.Log("HeroCraftSDK billing: product " + productId + (paid ? " paid" : " not paid"));
            if (purchaseCB != null)
                purchaseCB(productId, paid ? PurchaseStates.Success : PurchaseStates.Failed,
                    paid ? null : new Dictionary<string, string> { { "error", "billing unavailable" } });
        }

        /// <summary>
        /// Each product found answers Restored through the purchase callback.
        /// </summary>
        public static void RestorePurchases()
        {
            int[] found = new int[paidForTest.Count];
            paidForTest.CopyTo(found);
            Debug.Log("HeroCraftSDK billing: restore found " + found.Length + " products");
            foreach (int id in found)
            {
                if (purchaseCB != null)
                    purchaseCB(id, PurchaseStates.Restored, null);
            }
        }

        /// <summary>
        /// The store sends no product info: the callback gets an empty list.
        /// </summary>
        public static void RequestProductsInfo()
        {
            if (productInfoCB != null)
                productInfoCB(new Product[0]);
        }

        public static bool IsProductSupported(int productId)
        {
            return productId >= 0;
        }

        public static Product GetProductByID(int productId)
        {
            return null;
        }

        public static Product GetProductByName(string name)
        {
            return null;
        }

        public static int GetProductsCount(int productId)
        {
            return paidForTest.Contains(productId) ? 1 : 0;
        }
    }
}
