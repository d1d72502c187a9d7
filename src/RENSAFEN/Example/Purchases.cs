/*
 * Example component whose public methods each call one purchase or product function of the SDK and
 * show the outcome in a popup or the log. Product details are not returned directly:
 * RequestProductsInfo first registers ProductsInfoCallback and then asks for the data, which
 * arrives as an array through that callback. The lookups by index 0 substitute a product named
 * NULL when nothing is found, so the popup always has a name to show.
 */
using UnityEngine;
using System.Collections.Generic;
using HeroCraftSDK.Extern.DataTypes;
using HeroCraftSDK.Extern.DataTypes.Exceptions;
using Product = HeroCraftSDK.API.Products.Product;
using HeroCraftSDK.Tools;

namespace RENSAFEN.Example
{
	public class Purchases : MonoBehaviour
	{
		void Start () 
		{
		}
		
		/// <summary>
		/// Only successful purchases are reported, and any other state is ignored. The extra
		/// parameters may be null; when present, each pair is logged on its own line.
		/// </summary>
		public void PurchaseCallback(int product, PurchaseStates state, Dictionary<string,string> additionalParams) 
		{
			if(state == PurchaseStates.Success)
			{
				HCSDKGUI.ShowPopUp("PurchaseCallback priduct = " + product + " state = " + state);
				if(additionalParams != null)
				{
					foreach (KeyValuePair<string,string> pair in additionalParams) { 
						Debug.Log("additionalParams key = "+pair.Key+" value = "+pair.Value);
					}
				}
			}
		}

		public void PurchaseProduct()
		{
			// The product is bought through InAppManager, which is handed PurchaseNew as the
			// method to call on completion.
			InAppManager.instance.Purchase (InAppSettings.Purchases.Premium1, PurchaseNew);
		}

		void PurchaseNew()
		{
			HCSDKGUI.ShowPopUp("PurchaseCallback completed");
			Debug.Log ("PurchaseCallback completed");
		}

		public void RestoreTransactions()
		{
			HeroCraftSDK.API.Products.RestorePurchases();
		}
		
		public void ProductsInfoCallback(Product[] products)
		{
			// A null array is logged and ends the method, so the loop below only runs on a real
			// array.
			if(products == null)
			{
				
				Debug.Log("ProductsInfoCallback: products == null");
				return;
			}
			
			foreach(Product p in products)
			{
				Debug.Log("ProductsInfoCallback: id = " + p.Id
					+ " Name = " + p.Name
						+ " Price = " + p.Price
						+ " FullPrice = " + p.FullPrice
						+ " Description = " + p.Description
						+ " Currency = " + p.Currency);
			}
		}

		public void RequestProductsInfo()
		{

			HeroCraftSDK.API.Products.SetProductInfoCB(ProductsInfoCallback);
			HeroCraftSDK.API.Products.RequestProductsInfo();
		}

		public void IsProductSupported()
		{
			bool returnValue = HeroCraftSDK.API.Products.IsProductSupported(0);
			HCSDKGUI.ShowPopUp("IsProductSupported return "+returnValue);
		}

		public void GetProductByName()
		{
			// Looks up product 0 by id, then looks it up again by that product's name. A null from
			// either step leads to the NULL placeholder below.
			Product product = HeroCraftSDK.API.Products.GetProductByID(0);
			if(product != null)
				product = HeroCraftSDK.API.Products.GetProductByName(product.Name); 
			
			if(product == null)
			{
				product = new Product();
				product.Name = "NULL";
			}
			HCSDKGUI.ShowPopUp("Name of product is "+product.Name);
		}

		public void GetProductById()
		{
			Product product = HeroCraftSDK.API.Products.GetProductByID(0); 
			
			if(product == null)
			{
				product = new Product();
				product.Name = "NULL";
			}
			HCSDKGUI.ShowPopUp("Name of product is "+product.Name);
		}
		
		public void GetCountOfProduct()
		{
			int returnValue = HeroCraftSDK.API.Products.GetProductsCount(0);
			HCSDKGUI.ShowPopUp("Number is "+returnValue);
		}
	}
}
