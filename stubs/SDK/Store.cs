// A plain stand-in for the company's store (billing). Nothing is ever bought here: only a test's
// own call to NotifyPurchasedCallback after marking a purchase tells the game of one.
using System;
using UnityEngine;

public class Store
{
    public static event Action OnStorePurchasedCallback;

    static Store()
    {
        UnityHost.Resetting += () => OnStorePurchasedCallback = null;
    }

    public static void NotifyPurchasedCallback()
    {
        if (OnStorePurchasedCallback != null)
        {
            OnStorePurchasedCallback();
        }
    }
}
