/*
 * Lazily created singleton exposing the purchase calls the settings feed it. init, buyItem and
 * restorePurchases have empty bodies and do not run their callbacks, and getLocPrice returns an
 * empty string for any id.
 */
using System;
using System.Collections.Generic;

public class InAppWrapperiOS
{
    private static InAppWrapperiOS _instance;

    static InAppWrapperiOS()
    {
    }

    public static InAppWrapperiOS instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new InAppWrapperiOS();
            }
            return _instance;
        }
    }

    public void init(List<string> _purchasesList, Action callback)
    {
    }

    public void buyItem(string productId, Action callback = null)
    {
    }

    public string getLocPrice(string id)
    {
        return string.Empty;
    }

    public void restorePurchases(Action< List<string> > callbackPurchasedIDs = null)
    {
    }
}
