/*
 * Shop buttons that show a product's price and start its purchase. Live buttons are tracked in a
 * static list. The price label reads ShopManager.Instance.PriceTexts once store data has loaded.
 * Both a button press and the static PurchaseProduct go through IAPPurchase, and on success they
 * ask ShopManager to consume the bought item.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

public class ShopButtons : MonoBehaviour {

    public PluginsConfiguration.ShopItems product;
    public UILabel PriceLabel;

    /// <summary>
    /// Each button adds itself in Awake and removes itself in OnDestroy, so other code can refresh
    /// every live price label at once.
    /// </summary>
    public static List<ShopButtons> Buttons = new List<ShopButtons>();

    void Awake()
    {
        Buttons.Add(this);
        Debug.Log("ADD BUTTON: " + Buttons.Count);

		if (PriceLabel != null)
		{
	        // Until ShopManager has loaded store data the label shows a placeholder, and
	        // UpdateLabel must be called later to show the price.
	        if (ShopManager.DataInit == false)
	        {
	            PriceLabel.text = "Pending...";
	        }
	        else
	        {
	            UpdateLabel();
	        }
		}
    }

    void OnDestroy()
    {
        Buttons.Remove(this);
        Debug.Log("REMOVE BUTTON: " + Buttons.Count);
    }

    public void UpdateLabel()
    {
		if (PriceLabel != null)
		{
	        PriceLabel.text = ShopManager.Instance.PriceTexts.ContainsKey(product) ? ShopManager.Instance.PriceTexts[product] : "Connection\nError";
		}
    }

    public void OnPress()
    {
        IAPPurchase(product, OnPurchaseCompleted);
    }

    private void OnPurchaseCompleted(bool succeded, string log)
    {
        if (succeded)
        {
            ShopManager.Instance.ConsumeProduct(product);
        }
    }

    /// <summary>
    /// Used for purchases started outside a button. It consumes the item on success, then reports
    /// the bool result to onComplete whether the purchase succeeded or failed.
    /// </summary>
    public static void PurchaseProduct(PluginsConfiguration.ShopItems item, System.Action<bool> onComplete)
    {
        System.Action<bool, string> onPurchaseCompleted = (succeded, log) =>
        {
            if (succeded)
            {
                ShopManager.Instance.ConsumeProduct(item);
            }
            onComplete(succeded);
        };

        IAPPurchase(item, onPurchaseCompleted);
    }

    /// <summary>
    /// DoubleCoins and NoAdvertisment are bought as non-consumables and every other item as a
    /// consumable. The Android id table is used for all of them.
    /// </summary>
    private static void IAPPurchase(PluginsConfiguration.ShopItems item, System.Action<bool, string> onPurchaseCompleted)
    {
        if (item != PluginsConfiguration.ShopItems.DoubleCoins
            && item != PluginsConfiguration.ShopItems.NoAdvertisment)
            IAP.purchaseConsumableProduct(PluginsConfiguration.shopProductsAndroid[item], onPurchaseCompleted);
        else
            IAP.purchaseNonconsumableProduct(PluginsConfiguration.shopProductsAndroid[item], onPurchaseCompleted);
    }

}
