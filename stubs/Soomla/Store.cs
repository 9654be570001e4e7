// Store stand-in: the store calls the game makes, with no app store behind them. It keeps the
// goods of the assets it is given, each at a balance of 0, and answers every purchase unpaid.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Soomla.Store
{
    public interface IStoreAssets
    {
        int GetVersion();

        VirtualCurrency[] GetCurrencies();

        VirtualGood[] GetGoods();

        VirtualCurrencyPack[] GetCurrencyPacks();

        VirtualCategory[] GetCategories();
    }

    public class VirtualCurrency
    {
    }

    public class VirtualCurrencyPack
    {
    }

    public class VirtualCategory
    {
        public VirtualCategory(string name, List<string> goodsItemIds)
        {
        }
    }

    public abstract class PurchaseType
    {
    }

    /// <summary>
    /// Bought with real money through the app store.
    /// </summary>
    public class PurchaseWithMarket : PurchaseType
    {
        public string ProductId;

        public PurchaseWithMarket(string productId, double price)
        {
            ProductId = productId;
        }
    }

    public abstract class VirtualGood
    {
        public string ItemId;
        public PurchaseType PurchaseType;

        protected VirtualGood(string itemId, PurchaseType purchaseType)
        {
            ItemId = itemId;
            PurchaseType = purchaseType;
        }
    }

    /// <summary>
    /// A good that is bought once and kept.
    /// </summary>
    public class LifetimeVG : VirtualGood
    {
        public LifetimeVG(string name, string description, string itemId, PurchaseType purchaseType)
            : base(itemId, purchaseType)
        {
        }
    }

    public static class StoreEvents
    {
        public static Action OnSoomlaStoreInitialized = delegate { };
        public static Action<string> OnUnexpectedErrorInStore = delegate { };
    }

    public static class SoomlaStore
    {
        internal static Dictionary<string, VirtualGood> goods;
        internal static Dictionary<string, int> balances;

        public static void Initialize(IStoreAssets storeAssets)
        {
            goods = new Dictionary<string, VirtualGood>();
            balances = new Dictionary<string, int>();
            foreach (VirtualGood good in storeAssets.GetGoods())
            {
                goods[good.ItemId] = good;
                balances[good.ItemId] = 0;
            }
            StoreEvents.OnSoomlaStoreInitialized();
        }
    }

    public static class StoreInventory
    {
        public static int GetItemBalance(string itemId)
        {
            find(itemId);
            return SoomlaStore.balances[itemId];
        }

        /// <summary>
        /// A market purchase: the market here always answers unpaid, so the balance stays.
        /// </summary>
        public static void BuyItem(string itemId)
        {
            VirtualGood good = find(itemId);
            PurchaseWithMarket market = (PurchaseWithMarket)good.PurchaseType;
            Debug.Log("store: " + market.ProductId + " not bought: the market answered unpaid");
        }

        /// <summary>
        /// For the tests alone: gives the player the good without a purchase.
        /// </summary>
        public static void GiveItem(string itemId, int amount)
        {
            find(itemId);
            SoomlaStore.balances[itemId] += amount;
        }

        private static VirtualGood find(string itemId)
        {
            if (SoomlaStore.goods == null)
                throw new InvalidOperationException("the store is not initialized");
            if (!SoomlaStore.goods.ContainsKey(itemId))
                throw new KeyNotFoundException("no good with item id " + itemId);
            return SoomlaStore.goods[itemId];
        }
    }
}
