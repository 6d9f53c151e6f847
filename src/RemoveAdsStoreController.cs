/*
 * Sells the remove-ads item through the Soomla store and slides the offer panel in or out with its
 * TweenPosition. A completed purchase sets showAds to 0, saves prefs to the cloud and slides the
 * panel away. After that, both show and hide just put the panel at the tween's from position.
 */
using UnityEngine;
using System.Collections.Generic;
using Soomla.Store;

public class RemoveAdsStoreController : MonoBehaviour {

	// Use this for initialization
	void Start () {
        StoreEvents.OnUnexpectedErrorInStore += onUnexpectedErrorsInStore;
        StoreEvents.OnMarketPurchase += onMarketPurchase;
        // Initialization is skipped when the store is already initialized.
        if (!SoomlaStore.Initialized)
            SoomlaStore.Initialize(new StoreAssets());
    }

    public void buy()
    {
        StoreInventory.BuyItem("no_adds_iap");
    }

    private void onUnexpectedErrorsInStore(string error)
    {
        Debug.LogError("SOOMLA Store error " + error);
    }

    private void onMarketPurchase(PurchasableVirtualItem pvi, string payload, Dictionary<string, string> extra)
    {
        // The handler ignores which item was bought, so any market purchase the store reports sets
        // this flag.
        PlayerPrefs.SetInt("showAds", 0);
        
        // Save to cloud
        SocialFunctions.SavePlayerPrefsToCloud();

        this.gameObject.GetComponent<TweenPosition>().PlayReverse();
    }

    public void ShowNoAds()
    {
        // showAds defaults to 1, so a player with no stored value still sees the offer.
        if (PlayerPrefs.GetInt("showAds", 1) == 1)
        {
            this.gameObject.GetComponent<TweenPosition>().PlayForward();
        }
        else
        {
            this.gameObject.transform.localPosition = this.gameObject.GetComponent<TweenPosition>().from;
        }
    }

    public void HideNoAds()
    {
        if (PlayerPrefs.GetInt("showAds", 1) == 1)
        {
            this.gameObject.GetComponent<TweenPosition>().PlayReverse();
        }
        else
        {
            this.gameObject.transform.localPosition = this.gameObject.GetComponent<TweenPosition>().from;
        }
    }
}
