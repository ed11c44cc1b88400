/*
 * Wraps the OpenIAB billing library to sell and restore a single "remove ads" product. Awake
 * subscribes the handlers to OpenIABEventManager before Start maps the SKU and calls OpenIAB.init,
 * so the handlers are in place before any billing callback can arrive. Once billing is supported,
 * the inventory is queried. An owned product, a successful purchase or a restored transaction of
 * that SKU each end in removeAds, which stores "AdsFree" and raises adsRemovedEvent. Purchase and
 * restore failures raise purchaseFailedEvent instead, and query-failure and consume results are
 * ignored.
 */
using UnityEngine;
using OnePF;

public class OpenIABManager : MonoBehaviour {

    private Options options;

    public string googlePlayStoreKey = "YOUR_GOOGLE_PLAY_PUBLIC_KEY";
    public string removeAdsProductId = "sdremoveads";

    public static event System.Action adsRemovedEvent;
    public static event System.Action purchaseFailedEvent;

    void Awake() {

        OpenIABEventManager.billingSupportedEvent += OnBillingSupportedEvent;
        OpenIABEventManager.billingNotSupportedEvent  += OnBillingNotSupportedEvent;
        OpenIABEventManager.queryInventorySucceededEvent   += OnQueryInventorySucceededEvent;
        OpenIABEventManager.queryInventoryFailedEvent += OnQueryInventoryFailedEvent;
        OpenIABEventManager.purchaseSucceededEvent    += OnPurchaseSucceededEvent;
        OpenIABEventManager.purchaseFailedEvent  += OnPurchaseFailedEvent;
        OpenIABEventManager.consumePurchaseSucceededEvent += OnConsumeSucceededEvent;
        OpenIABEventManager.consumePurchaseFailedEvent  += OnConsumeFailedEvent;
        OpenIABEventManager.transactionRestoredEvent += OnTransactionRestoredEvent;
        OpenIABEventManager.restoreFailedEvent += OnTransactionRestoreFailedEvent;
    }

    void Start() {
 
        // The same id serves as both the app SKU and the store SKU on iOS and Google Play, so
        // callbacks report it unchanged and the Equals checks below match.
        OpenIAB.mapSku(removeAdsProductId, OpenIAB_iOS.STORE, removeAdsProductId);
        OpenIAB.mapSku(removeAdsProductId, OpenIAB_Android.STORE_GOOGLE, removeAdsProductId);

        // Creates options file with Google Play base key on Android
        options = new Options();
        options.prefferedStoreNames = new string[] { OpenIAB_Android.STORE_GOOGLE, OpenIAB_iOS.STORE};
        options.verifyMode = OptionsVerifyMode.VERIFY_EVERYTHING;
        options.storeSearchStrategy = SearchStrategy.INSTALLER_THEN_BEST_FIT;    
        options.storeKeys.Add(OpenIAB_Android.STORE_GOOGLE, googlePlayStoreKey);

        OpenIAB.init(options);
    }

    void OnBillingSupportedEvent() {
        OpenIAB.queryInventory();
    }

    void  OnBillingNotSupportedEvent( string error ) {
        Debug.Log( error );
    }

    // Restore the product if neeeded.
    public void restorePurchases() {

        OpenIAB.restoreTransactions();
    }

    void OnTransactionRestoreFailedEvent(string item) {
        
        NotPurchased();
    }

    void OnTransactionRestoredEvent(string item) {   

        // Restored SKUs other than the remove-ads product are ignored, whereas a restore failure
        // reports failure whatever the item is.
        if (item.Equals(removeAdsProductId))
            removeAds();
    }

    void OnQueryInventorySucceededEvent( OnePF.Inventory json ) {
        if (json.HasPurchase (removeAdsProductId))
            removeAds();
    }

    // Buy the product
    public void PurchaseRemoveAdds() {

        OpenIAB.purchaseProduct(this.removeAdsProductId, string.Empty);
    }

    void OnQueryInventoryFailedEvent( string error ) {
    }

    void OnPurchaseSucceededEvent(Purchase empty) {   
 
        if (empty.Sku.Equals(removeAdsProductId))
            removeAds();      
    }

    void OnPurchaseFailedEvent(int num, string empty) {
       
        NotPurchased();
    }

    void OnConsumeSucceededEvent( Purchase success ) {}

    void OnConsumeFailedEvent( string empty ) {}

    // Set flag for remove ads only.
    private void removeAds() {
        // The flag is saved before the event fires, so subscribers that read "AdsFree" already see
        // 1. The same value may be written again, for example each time the inventory query finds
        // the purchase.
        SecurePlayerPrefs.SetInt("AdsFree", 1, "YOUR_PREFS_KEY");

        if (adsRemovedEvent != null) {
            adsRemovedEvent();
        }
    }

    // Handle purchase fail.
    private void NotPurchased() {

        if (purchaseFailedEvent != null) {
            purchaseFailedEvent();
        }
    }   
}
