// Stand-in for the Soomla Store billing library (Soomla.Store): the store's items, plain values.
namespace Soomla.Store
{
	public class VirtualItem
	{
		public string ItemId;

		public VirtualItem(string name, string description, string itemId)
		{
			ItemId = itemId;
		}
	}

	public class VirtualCurrency : VirtualItem
	{
		public VirtualCurrency(string name, string description, string itemId) : base(name, description, itemId)
		{
		}
	}

	public class PurchasableVirtualItem : VirtualItem
	{
		public PurchasableVirtualItem(string name, string description, string itemId) : base(name, description, itemId)
		{
		}
	}

	// What a game's store declares (only what this game's StoreAssets needs).
	public interface IStoreAssets
	{
		int GetVersion();
	}
}
