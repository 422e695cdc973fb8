/*
 * Keeps one persistent shop object that loads store prices and grants in-app purchase rewards.
 * Awake initializes IAP, Start requests product data, and the completion callback either retries
 * or fills PriceTexts, refreshes every ShopButtons label and consumes purchases already reported
 * as purchased. ConsumeProduct maps a store product ID to a ShopItems value, adds the matching
 * coins, diamonds or flag to UserData, and saves.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ShopManager : SingletonBehaviour<ShopManager>
{
    /// <summary>
    /// Static, so a copy created after a later scene load finds it set and destroys its own
    /// component before any setup.
    /// </summary>
    private static bool _hasInstance;

    private List<IAPProduct> shopProducts;

    private int _connectionAttempt;

    public static bool DataInit;

    /// <summary>
    /// Store price and currency code joined by a line break, keyed by shop item.
    /// </summary>
    public Dictionary<PluginsConfiguration.ShopItems, string> PriceTexts;

    private void Awake()
    {
        if (_hasInstance)
        {
            DestroyImmediate(this);
            return;
        }
        _hasInstance = true;
        DontDestroyOnLoad(this);
        PriceTexts = new Dictionary<PluginsConfiguration.ShopItems, string>();
        IAP.init(PluginsConfiguration.googleIAPKey);
    }

    private void Start()
    {
        RequestData();
    }

    private void RequestDataFailed(string message)
    {
        // DataInit is set on any answer, failed or empty, so buttons can refresh without waiting
        // for prices.
        DataInit = true;
        Debug.Log("REQUEST DATA FAILED");
        foreach (ShopButtons button in ShopButtons.Buttons)
        {
            button.UpdateLabel();
        }
    }

    private void RequestProductDataCompleted(List<IAPProduct> products)
    {
        DataInit = true;
        if (products.Count == 0)
        {
            // An empty list is retried one second later while the attempt count is 0 to 3, so at
            // most five requests are made before labels refresh without prices.
            if (_connectionAttempt > 3)
            {
                foreach (ShopButtons button in ShopButtons.Buttons)
                {
                    button.UpdateLabel();
                }
            }
            else
            {
                Invoke("RequestData", 1f);
                _connectionAttempt++;
            }
        }
        else
        {
            Debug.Log("SHOP PRODUCTS COUNT" + products.Count);
            shopProducts = products;
            Dictionary<PluginsConfiguration.ShopItems, string> dictionary = PluginsConfiguration.shopProductsAndroid;
            // Only items in the Android product map get a price, and only when the store returned
            // that ID. Dictionary.Add throws on an existing key, so this fill relies on running
            // once.
            foreach (PluginsConfiguration.ShopItems item in dictionary.Keys)
            {
                string productId = dictionary[item];
                for (int i = 0; i < shopProducts.Count; i++)
                {
                    IAPProduct iAPProduct = shopProducts[i];
                    if (productId == iAPProduct.productId)
                    {
                        PriceTexts.Add(item, iAPProduct.price + "\n" + iAPProduct.currencyCode);
                        break;
                    }
                }
            }
            foreach (ShopButtons button in ShopButtons.Buttons)
            {
                button.UpdateLabel();
            }
            if (IAP.androidPurchasedItems.Count <= 0)
            {
                return;
            }
            // Purchases in the Purchased state are granted through the same path as restored
            // purchases.
            foreach (GooglePurchase purchase in IAP.androidPurchasedItems)
            {
                if (purchase.purchaseState == GooglePurchase.GooglePurchaseState.Purchased)
                {
                    ConsumeProduct(purchase.productId);
                }
            }
        }
    }

    private void RequestData()
    {
        IAP.requestProductData(PluginsConfiguration.shopProductsIOS.Values.ToArray(), PluginsConfiguration.shopProductsAndroid.Values.ToArray(), RequestProductDataCompleted);
    }

    public void RestorePurchases()
    {
        IAP.restoreCompletedTransactions(RestorePurchasesCompleted);
    }

    private void RestorePurchasesCompleted(string productId)
    {
        ConsumeProduct(productId);
    }

    public void ConsumeProduct(string productId)
    {
        // An unknown ID matches nothing, so nothing is granted or saved.
        foreach (KeyValuePair<PluginsConfiguration.ShopItems, string> spha in PluginsConfiguration.shopProductsAndroid)
        {
            if (spha.Value == productId)
            {
                ConsumeProduct(spha.Key);
                break;
            }
        }
    }

    /// <summary>
    /// Coin packs add 10000 to 200000 coins and diamond packs add 10 to 200 to the stored diamond
    /// count; each call adds again.
    /// </summary>
    public void ConsumeProduct(PluginsConfiguration.ShopItems shopItem)
    {
        switch (shopItem)
        {
            case PluginsConfiguration.ShopItems.CoinPack_1:
                UserData.coins += 10000;
                break;
            case PluginsConfiguration.ShopItems.CoinPack_2:
                UserData.coins += 25000;
                break;
            case PluginsConfiguration.ShopItems.CoinPack_3:
                UserData.coins += 50000;
                break;
            case PluginsConfiguration.ShopItems.CoinPack_4:
                UserData.coins += 100000;
                break;
            case PluginsConfiguration.ShopItems.CoinPack_5:
                UserData.coins += 200000;
                break;
            case PluginsConfiguration.ShopItems.DiamondsPack_1:
                UserData.upgradeLevel_diamonds += 10;
                break;
            case PluginsConfiguration.ShopItems.DiamondsPack_2:
                UserData.upgradeLevel_diamonds += 25;
                break;
            case PluginsConfiguration.ShopItems.DiamondsPack_3:
                UserData.upgradeLevel_diamonds += 50;
                break;
            case PluginsConfiguration.ShopItems.DiamondsPack_4:
                UserData.upgradeLevel_diamonds += 100;
                break;
            case PluginsConfiguration.ShopItems.DiamondsPack_5:
                UserData.upgradeLevel_diamonds += 200;
                break;
            case PluginsConfiguration.ShopItems.NoAdvertisment:
                UserData.removeAds = true;
                break;
            case PluginsConfiguration.ShopItems.DoubleCoins:
                UserData.doubleCoins = 1;
                break;
        }
        UserData.removeAds = true;
        // Saving right after the grant keeps the reward if the app closes.
        UserData.Save();
    }
}
