using Soomla.Store;

/// <summary>
/// What the game sells through the Soomla store: its virtual currency, the bison dolar.
/// </summary>
public class StoreAssets : IStoreAssets {

	public static VirtualCurrency BISON_DOLAR = new VirtualCurrency("Bison Dolar", "The game's currency", "bison_dolar");

	public int GetVersion()
	{
		return 1;
	}
}
