// Stand-in for the Soomla Store billing library (Soomla.Store): billing is unavailable, so a purchase never
// completes, except through CompletePurchaseForTest (tests only); currency balances are kept in PlayerPrefs.
using System.Collections.Generic;
using UnityEngine;

namespace Soomla.Store
{
	public class SoomlaStore
	{
		public static bool Initialized { get; private set; }

		public static bool Initialize(IStoreAssets storeAssets)
		{
			Initialized = true;
			Debug.Log("Soomla store initialized, version " + storeAssets.GetVersion() + " (billing unavailable)");
			return true;
		}

		// The only way a purchase completes: raises StoreEvents.OnMarketPurchase for that item.
		public static void CompletePurchaseForTest(string itemId)
		{
			Debug.Log("Soomla: purchase of " + itemId + " completed (test)");
			PurchasableVirtualItem item = new PurchasableVirtualItem(itemId, string.Empty, itemId);
			Engine.Raise(StoreEvents.OnMarketPurchase, h => h(item, string.Empty, new Dictionary<string, string>()));
		}
	}

	public class StoreEvents
	{
		public static System.Action<PurchasableVirtualItem, string, Dictionary<string, string>> OnMarketPurchase;
		public static System.Action<string> OnUnexpectedErrorInStore;
	}

	public class StoreInventory
	{
		public static void BuyItem(string itemId)
		{
			Debug.Log("Soomla: buy " + itemId);
			Engine.Raise(StoreEvents.OnUnexpectedErrorInStore, h => h("billing is not available, " + itemId + " was not bought"));
		}
	}

	public class VirtualCurrencyStorage
	{
		public static int GetBalance(VirtualItem item)
		{
			return PlayerPrefs.GetInt(item.ItemId, 0);
		}

		public static int SetBalance(VirtualItem item, int balance)
		{
			PlayerPrefs.SetInt(item.ItemId, balance);
			return balance;
		}
	}
}
