using UnityEngine;
using System.Collections.Generic;
using Soomla.Store;

/*
 This class is the definition of the game's economy:
 which goods, categories and virtual currencies are available in-game.
 This class must be given to SoomlaStore when initialized.
*/
public class NovaSpinAssets : IStoreAssets {

    /// <summary>
    /// Set by the loading scene once Soomla reports initialization; store calls elsewhere are
    /// guarded by it.
    /// </summary>
    public static bool storeInitialized = false;

    /**  Lifetime VirtualGood: NO_ADS_LTVG **/

    public const string NO_ADS_LIFETIME_PRODUCT_ID = "com.zenratro.novaspin.lvlbnoads";
    /// <summary>
    /// Must match the item id queried in the main menu balance check.
    /// </summary>
    public const string NO_ADS_LIFETIME_ITEM_ID = "lvlb_noads2";

    /** Static Final Members **/
    public static VirtualGood NO_ADS_LTVG = new LifetimeVG(
        "Level Pack B + No ads",                                             // name
        "Level Pack B + No ads",                                             // description
        NO_ADS_LIFETIME_ITEM_ID,                   // item id
        new PurchaseWithMarket(NO_ADS_LIFETIME_PRODUCT_ID, 0.99));

    /** Virtual Categories **/
    public static VirtualCategory GENERAL_CATEGORY = new VirtualCategory(
        "General", new List<string>( new string[] {})
        );

    /** IStoreAssets Implementation **/

    public int GetVersion()
    {
        // Soomla uses this number to detect changed asset definitions, so raise it when the goods
        // change.
        return 22;
    }

    public VirtualCurrency[] GetCurrencies()
    {
        return new VirtualCurrency[]{};
    }

    public VirtualGood[] GetGoods()
    {
        return new VirtualGood[] { NO_ADS_LTVG };
    }

    public VirtualCurrencyPack[] GetCurrencyPacks()
    {
        return new VirtualCurrencyPack[] {};
    }

    public VirtualCategory[] GetCategories()
    {
        return new VirtualCategory[] { GENERAL_CATEGORY };
    }
}
