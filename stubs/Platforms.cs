// Stand-ins for the platform SDKs that are not rebuilt here: Facebook, Google Play Games, the
// Supersonic rewarded video and OpenIAB billing. Billing answers unpaid: no purchase in the
// inventory, and every purchase and restore fails.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;

public delegate void InitDelegate();
public delegate void FacebookDelegate(FBResult result);

public class FBResult
{
    public string Text;
}

public static class FB
{
    public static bool IsLoggedIn { get; private set; }

    /// <summary>
    /// The callback runs at once, inside Init; the Facebook SDK instead calls it back after
    /// initialisation completes.
    /// </summary>
    public static void Init(InitDelegate onInitComplete) { onInitComplete(); }
    public static void ActivateApp() { Engine.Print("[Facebook] app activated"); }

    public static void Login(string scope, FacebookDelegate callback)
    {
        // Login here succeeds whenever the device is reachable and calls back at once, with no
        // dialog or permission request, unlike the Facebook SDK, which asks the user to log in
        // first.
        IsLoggedIn = Application.internetReachability != NetworkReachability.NotReachable;
        callback(new FBResult { Text = IsLoggedIn ? "logged in" : "offline" });
    }

    public static void Feed(string toId, string link, string linkName, string linkCaption, string linkDescription,
        string picture, string mediaSource, string actionName, string actionLink, string reference,
        Dictionary<string, string[]> properties, FacebookDelegate callback)
    {
        Engine.Print("[Facebook] feed: " + linkDescription + " " + link + " (" + linkCaption + ")");
        if (callback != null) callback(new FBResult { Text = "posted" });
    }

    public static class AppEvents
    {
        public static void LogEvent(string eventName) { Engine.Print("[Facebook] event " + eventName); }
    }
}

namespace Facebook
{
    internal static class Placeholder { }
}

namespace GooglePlayGames.BasicApi
{
    internal static class Placeholder { }
}

namespace GooglePlayGames.OurUtils
{
    internal static class Placeholder { }
}

namespace GooglePlayGames
{
    /// <summary>Signs the device's player in while online and keeps the scores reported.</summary>
    public class PlayGamesPlatform : ISocialPlatform, ILocalUser
    {
        public static PlayGamesPlatform Instance = new PlayGamesPlatform();
        public List<string> scores = new List<string>();

        public bool authenticated { get; private set; }
        public ILocalUser localUser { get { return this; } }

        public static PlayGamesPlatform Activate()
        {
            Social.Active = Instance;
            return Instance;
        }

        public void Authenticate(Action<bool> callback)
        {
            authenticated = Application.internetReachability != NetworkReachability.NotReachable;
            Engine.Print("[PlayGames] sign in " + (authenticated ? "succeeded" : "failed"));
            callback(authenticated);
        }

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            if (authenticated) scores.Add(board + " " + score);
            Engine.Print("[PlayGames] report " + score + " to " + board + (authenticated ? "" : " failed"));
            callback(authenticated);
        }

        public void ShowLeaderboardUI(string board)
        {
            Engine.Print("[PlayGames] leaderboard " + board + ": " + string.Join(", ", scores));
        }
    }
}

public class SupersonicPlacement
{
    public string name = "DefaultRewardedVideo";
}

public class SupersonicError
{
    public string description;
    public override string ToString() { return description; }
}

public static class SupersonicEvents
{
    public static event Action onRewardedVideoInitSuccessEvent;
    public static event Action<SupersonicError> onRewardedVideoInitFailEvent;
    public static event Action onRewardedVideoAdOpenedEvent;
    public static event Action<SupersonicPlacement> onRewardedVideoAdRewardedEvent;
    public static event Action onRewardedVideoAdClosedEvent;
    public static event Action<bool> onVideoAvailabilityChangedEvent;
    public static event Action onVideoStartEvent;
    public static event Action onVideoEndEvent;

    internal static void Initialized()
    {
        if (onRewardedVideoInitSuccessEvent != null) onRewardedVideoInitSuccessEvent();
        if (onVideoAvailabilityChangedEvent != null) onVideoAvailabilityChangedEvent(true);
    }

    internal static void Played()
    {
        if (onRewardedVideoAdOpenedEvent != null) onRewardedVideoAdOpenedEvent();
        if (onVideoStartEvent != null) onVideoStartEvent();
        if (onVideoEndEvent != null) onVideoEndEvent();
        if (onRewardedVideoAdRewardedEvent != null) onRewardedVideoAdRewardedEvent(new SupersonicPlacement());
        if (onRewardedVideoAdClosedEvent != null) onRewardedVideoAdClosedEvent();
    }
}

/// <summary>The rewarded video network: a video is available once it is initialised; a video shown is
/// watched to its end.</summary>
public class Supersonic
{
    public static Supersonic Agent = new Supersonic();
    private bool available;

    public void start() { }
    public void onPause() { }
    public void onResume() { }

    public void initRewardedVideo(string appKey, string userId)
    {
        available = true;
        SupersonicEvents.Initialized();
    }

    public bool isRewardedVideoAvailable() { return available; }

    public void showRewardedVideo()
    {
        Engine.Print("[Supersonic] rewarded video played");
        SupersonicEvents.Played();
    }
}

namespace OnePF
{
    public enum OptionsVerifyMode { VERIFY_EVERYTHING, VERIFY_SKIP }
    public enum SearchStrategy { INSTALLER, BEST_FIT, INSTALLER_THEN_BEST_FIT }

    public class Options
    {
        public string[] prefferedStoreNames;
        public OptionsVerifyMode verifyMode;
        public SearchStrategy storeSearchStrategy;
        public Dictionary<string, string> storeKeys = new Dictionary<string, string>();
    }

    public static class OpenIAB_Android { public const string STORE_GOOGLE = "com.google.play"; }
    public static class OpenIAB_iOS { public const string STORE = "appstore"; }

    public class Purchase
    {
        public string Sku;
    }

    public class Inventory
    {
        private readonly Dictionary<string, Purchase> purchases = new Dictionary<string, Purchase>();
        public bool HasPurchase(string sku) { return purchases.ContainsKey(sku); }
    }

    public static class OpenIABEventManager
    {
        public static event Action billingSupportedEvent;
        public static event Action<string> billingNotSupportedEvent;
        public static event Action<Inventory> queryInventorySucceededEvent;
        public static event Action<string> queryInventoryFailedEvent;
        public static event Action<Purchase> purchaseSucceededEvent;
        public static event Action<int, string> purchaseFailedEvent;
        public static event Action<Purchase> consumePurchaseSucceededEvent;
        public static event Action<string> consumePurchaseFailedEvent;
        public static event Action<string> transactionRestoredEvent;
        public static event Action<string> restoreFailedEvent;

        internal static void Supported() { if (billingSupportedEvent != null) billingSupportedEvent(); }
        internal static void Inventory(Inventory inventory) { if (queryInventorySucceededEvent != null) queryInventorySucceededEvent(inventory); }
        internal static void PurchaseFailed(int code, string error) { if (purchaseFailedEvent != null) purchaseFailedEvent(code, error); }
        internal static void RestoreFailed(string error) { if (restoreFailedEvent != null) restoreFailedEvent(error); }
    }

    /// <summary>The store answers unpaid: the inventory holds no purchase, and every purchase and
    /// restore fails.</summary>
    public static class OpenIAB
    {
        /// <summary>
        /// All arguments are ignored here, unlike OpenIAB, which records the mapping from the app's
        /// SKU to the store's SKU.
        /// </summary>
        public static void mapSku(string sku, string storeName, string storeSku) { }

        public static void init(Options options)
        {
            Engine.Print("[OpenIAB] billing ready");
            OpenIABEventManager.Supported();
        }

        public static void queryInventory() { OpenIABEventManager.Inventory(new Inventory()); }

        public static void purchaseProduct(string sku, string developerPayload)
        {
            Engine.Print("[OpenIAB] purchase " + sku + " failed: not paid");
            OpenIABEventManager.PurchaseFailed(1, "not paid");
        }

        public static void restoreTransactions()
        {
            Engine.Print("[OpenIAB] restore failed: nothing was bought");
            OpenIABEventManager.RestoreFailed("nothing was bought");
        }
    }
}
