/*
 * Central table of store product ids and SDK settings that the shop, ad and social code reads at
 * run time. The ShopItems enum is the key for everything else: ShopButtons turns an item into a
 * store product id through a per-platform dictionary, then hands that id to the purchase plugin.
 * Every value is static readonly, so it is set once when the type is first used and is never
 * reassigned. Changing a value means editing this class and rebuilding. The class holds no mutable
 * state and needs no particular call order.
 */
using UnityEngine;
using System.Collections.Generic;


public class PluginsConfiguration
{
    /// <summary>
    /// Members with explicit values run from 0 to 7. DiamondsPack_4, DiamondsPack_5, NoAdvertisment
    /// and DoubleCoins count on from there and take 8, 9, 10 and 11, so inserting a member above
    /// them shifts their integer values.
    /// </summary>
    public enum ShopItems
    {
        CoinPack_1 = 0,
        CoinPack_2 = 1,
        CoinPack_3 = 2,
        CoinPack_4 = 3,
        CoinPack_5 = 4,
        DiamondsPack_1 = 5,
        DiamondsPack_2 = 6,
        DiamondsPack_3 = 7,
        DiamondsPack_4,
        DiamondsPack_5,
        NoAdvertisment,
        DoubleCoins
    }

    /// <summary>
    /// Google Play in-app billing public key, kept next to the Android product table.
    /// </summary>
    public static readonly string googleIAPKey = "YOUR_GOOGLE_IAP_PUBLIC_KEY";
    /// <summary>
    /// Maps each shop item to its store product id. The DiamondsPack items are sold as revival
    /// bundles, and their ids carry the revival count. Callers read these tables through the
    /// indexer, so an item with no entry throws KeyNotFoundException rather than returning a
    /// default.
    /// </summary>
    public static readonly Dictionary<ShopItems, string> shopProductsIOS = new Dictionary<ShopItems, string>(){
        {ShopItems.CoinPack_1, "coin_pack_1"},
        {ShopItems.CoinPack_2, "coin_pack_2"},
        {ShopItems.CoinPack_3, "coin_pack_3"},
        {ShopItems.CoinPack_4, "coin_pack_4"},
        {ShopItems.CoinPack_5, "coin_pack_5"},
        {ShopItems.DiamondsPack_1, "revivals_10"},
        {ShopItems.DiamondsPack_2, "revivals_25"},
        {ShopItems.DiamondsPack_3, "revivals_50"},
        {ShopItems.DiamondsPack_4, "revivals_100"},
        {ShopItems.NoAdvertisment, "no_ads"},
        {ShopItems.DoubleCoins, "double_coins"}
    };
    /// <summary>
    /// Holds the same ids as the iOS table. ShopButtons.IAPPurchase reads this table for every
    /// purchase.
    /// </summary>
    public static readonly Dictionary<ShopItems, string> shopProductsAndroid = new Dictionary<ShopItems, string>(){
        {ShopItems.CoinPack_1, "coin_pack_1"},
        {ShopItems.CoinPack_2, "coin_pack_2"},
        {ShopItems.CoinPack_3, "coin_pack_3"},
        {ShopItems.CoinPack_4, "coin_pack_4"},
        {ShopItems.CoinPack_5, "coin_pack_5"},
        {ShopItems.DiamondsPack_1, "revivals_10"},
        {ShopItems.DiamondsPack_2, "revivals_25"},
        {ShopItems.DiamondsPack_3, "revivals_50"},
        {ShopItems.DiamondsPack_4, "revivals_100"},
        {ShopItems.NoAdvertisment, "no_ads"},
        {ShopItems.DoubleCoins, "double_coins"}
    };

    /// <summary>
    /// The Windows Phone ids put an app-name prefix on the coin and revival packs, but no_ads and
    /// double_coins have no prefix. Each entry must match the product registered in that store
    /// exactly.
    /// </summary>
    public static readonly Dictionary<ShopItems, string> shopProductsWP8 = new Dictionary<ShopItems, string>(){
        {ShopItems.CoinPack_1, "MarinesVSZombies.coin_pack_1"},
        {ShopItems.CoinPack_2, "MarinesVSZombies.coin_pack_2"},
        {ShopItems.CoinPack_3, "MarinesVSZombies.coin_pack_3"},
        {ShopItems.CoinPack_4, "MarinesVSZombies.coin_pack_4"},
        {ShopItems.CoinPack_5, "MarinesVSZombies.coin_pack_5"},
        {ShopItems.DiamondsPack_1, "MarinesVSZombies.revivals_10"},
        {ShopItems.DiamondsPack_2, "MarinesVSZombies.revivals_25"},
        {ShopItems.DiamondsPack_3, "MarinesVSZombies.revivals_50"},
        {ShopItems.DiamondsPack_4, "MarinesVSZombies.revivals_100"},
        {ShopItems.NoAdvertisment, "no_ads"},
        {ShopItems.DoubleCoins, "double_coins"}
    };

    /// <summary>
    /// The fields from here on are per-platform keys, ids and secrets for the analytics, ad, video
    /// and rewards SDKs, mostly in iOS and Android pairs. TapJoyController, for example, passes the
    /// Android Tapjoy id and secret when it connects.
    /// </summary>
    public static readonly string flurryIOSKey = "YOUR_FLURRY_IOS_KEY";
    public static readonly string flurryAndroidKey = "YOUR_FLURRY_ANDROID_KEY";

    public static readonly string chartboostIOSId = "YOUR_CHARTBOOST_IOS_ID";
    public static readonly string chartboostIOSSiganture = "YOUR_CHARTBOOST_IOS_SIGNATURE";

    public static readonly string chartboostAndroidId = "YOUR_CHARTBOOST_ANDROID_ID";
    public static readonly string chartboostAndroidSignature = "YOUR_CHARTBOOST_ANDROID_SIGNATURE";

    public static readonly string tapJoyIOSId = "YOUR_TAPJOY_IOS_ID";
    public static readonly string tapJoyIOSSecret = "YOUR_TAPJOY_IOS_SECRET";
    public static readonly string tapJoyAndroidId = "YOUR_TAPJOY_ANDROID_ID";
    public static readonly string tapJoyAndroidSecret = "YOUR_TAPJOY_ANDROID_SECRET";

    public static readonly string vungleIOSId = "YOUR_VUNGLE_IOS_ID";
    public static readonly string vungleAndroidId = "YOUR_VUNGLE_ANDROID_ID";

    public static readonly string nextpeerIOSKey = "YOUR_NEXTPEER_IOS_KEY";
    public static readonly string nextpeerAndroidKey = "YOUR_NEXTPEER_ANDROID_KEY";

    public static readonly string adMobPublisherId = "YOUR_ADMOB_PUBLISHER_ID";

    public static readonly string adMobAndroidUnitId = "YOUR_ADMOB_ANDROID_UNIT_ID";
    public static readonly string adMobIOSUnitId = "YOUR_ADMOB_IOS_UNIT_ID";
    public static readonly string adMobAndroidInterstitialId = "YOUR_ADMOB_INTERSTITIAL_ID";
    public static readonly string adMobIOSInterstitialId = "YOUR_ADMOB_INTERSTITIAL_ID";

    public static readonly string AdColonyAppVersion = "1.0";

    public static readonly string AdColonyAndroidAppId = "YOUR_ADCOLONY_ANDROID_APP_ID";
    /// <summary>
    /// The game-over and button zones are separate fields, so these two ad placements can point at
    /// different zones.
    /// </summary>
    public static readonly string AdColonyAndroidZoneIdGameOver = "YOUR_ADCOLONY_ANDROID_ZONE_ID";
    public static readonly string AdColonyAndroidZoneIdButton = "YOUR_ADCOLONY_ANDROID_ZONE_ID";

    public static readonly string AdColonyIOSAppId = "YOUR_ADCOLONY_IOS_APP_ID";
    public static readonly string AdColonyIOSZoneIdGameOver = "YOUR_ADCOLONY_IOS_ZONE_ID";
    public static readonly string AdColonyIOSZoneIdButton = "YOUR_ADCOLONY_IOS_ZONE_ID";

    public static readonly string UpsightAndroidAppToken = "YOUR_UPSIGHT_ANDROID_APP_TOKEN";
    public static readonly string UpsightAndroidAppSecret = "YOUR_UPSIGHT_ANDROID_APP_SECRET";
    public static readonly string UpsightAndroidGCMProjectNumber = "YOUR_GCM_PROJECT_NUMBER";
    public static readonly string UpsightIOSAppToken = "YOUR_UPSIGHT_IOS_APP_TOKEN";
    public static readonly string UpsightIOSAppSecret = "YOUR_UPSIGHT_IOS_APP_SECRET";

    public static readonly string everyplayRedirectURI = "https://m.everyplay.com/auth";
    public static readonly string everyplayClientId = "YOUR_EVERYPLAY_CLIENT_ID";
    public static readonly string everyplaySecret = "YOUR_EVERYPLAY_SECRET";

    public static readonly string SupersonicAndroidAppID = "YOUR_SUPERSONIC_ANDROID_APP_ID";
    public static readonly string SupersoniciOSAppID = "YOUR_SUPERSONIC_IOS_APP_ID";

    public static readonly string InMobiAppID = "";
    public static readonly string InMobiAppIDIOS = "YOUR_INMOBI_IOS_APP_ID";
    public static readonly string MobileCoreDevHash = "";

    public static readonly string WP8_MicrosoftAdsAdUnitId = "YOUR_MICROSOFT_ADS_AD_UNIT_ID";
    public static readonly string WP8_MicrosoftAdsApplicationId = "YOUR_MICROSOFT_ADS_APPLICATION_ID";
}
