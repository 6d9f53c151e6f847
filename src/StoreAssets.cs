using Soomla.Store;

/// <summary>
/// What the game sells through the Soomla store: its virtual currency, the bison dolar.
/// </summary>
public class StoreAssets : IStoreAssets {

	public const string BISON_DOLAR_ITEM_ID = "bison_dolar";

	public static VirtualCurrency BISON_DOLAR = new VirtualCurrency("Bison Dolar", "The game's currency", BISON_DOLAR_ITEM_ID);

	public int GetVersion()
	{
		return 1;
	}

	public VirtualCurrency[] GetCurrencies()
	{
		return new VirtualCurrency[] { BISON_DOLAR };
	}
}
