// Stand-ins for the services and device plug-ins that are not rebuilt here: analytics (Flurry,
// AppsFlyer), the rate-us prompt, the release server's notice, the device's dialogs, installed-app
// check and local notifications, and the interstitial network (MobileFuel). Each prints what it was
// asked and does the plain work its callers expect.
using System;
using System.Collections.Generic;
using UnityEngine;

public class FlurryAnalytics
{
    private static FlurryAnalytics instance = new FlurryAnalytics();
    public static FlurryAnalytics Instance() { return instance; }
    public void LogEvent(string eventName) { Engine.Print("[Flurry] " + eventName); }
}

public static class AppsFlyer
{
    public static void setAppsFlyerKey(string key) { }
    public static void setAppID(string appId) { Engine.Print("[AppsFlyer] app " + appId); }
    public static void trackAppLaunch() { Engine.Print("[AppsFlyer] launch"); }
}

public static class RateUs
{
    public static void EndOfGameTriggerRateUs(string storeUrl) { Engine.Print("[RateUs] end of game, store " + storeUrl); }
}

/// <summary>The release server's notice; there is no release server here, so it never comes.</summary>
public static class PreCockpit
{
    public static event Action ReleaseManagerRecievedEvent;
}

public static class AndroidMessage
{
    public static void Create(string title, string message) { Engine.Print("[Dialog] " + title + ": " + message); }
}

/// <summary>Asks the device whether an app is installed: the stand-in device's list of app ids.</summary>
public static class ProductExistsPlug
{
    public static bool CheckIsGameExist(string appId) { return Engine.installedApps.Contains(appId); }
}

public class NotificationManager
{
    public static NotificationManager Instance = new NotificationManager();
    public List<string> scheduled = new List<string>();

    public void ScheduleNotification(string title, string text, int seconds)
    {
        scheduled.Add(title + ": " + text + " in " + seconds + " s");
        Engine.Print("[Notification] scheduled " + scheduled[scheduled.Count - 1]);
    }

    public void UnscheduleAll()
    {
        scheduled.Clear();
        Engine.Print("[Notification] all unscheduled");
    }
}

public static class MobileFuelSDKListener
{
    public static event Action<string> NotifyMeAdClosedEvent;
    public static event Action NotifyMeAdReadyEvent;
    public static event Action NotifyMeNoAdsEvent;

    internal static void Closed(string reason) { if (NotifyMeAdClosedEvent != null) NotifyMeAdClosedEvent(reason); }
    internal static void Ready() { if (NotifyMeAdReadyEvent != null) NotifyMeAdReadyEvent(); }
    internal static void NoAds() { if (NotifyMeNoAdsEvent != null) NotifyMeNoAdsEvent(); }
}

/// <summary>The interstitial network: an ad is ready after GetInterstitial; a shown ad is closed by the
/// user a second later.</summary>
public static class MobileFuelSDK
{
    private static bool ready;

    public static void MobileFuelSDK_Init() { }

    public static void MobileFuelSDK_GetInterstitial(string placement)
    {
        ready = true;
        MobileFuelSDKListener.Ready();
    }

    public static void MobileFuelSDK_ShowInterstitial(string placement)
    {
        if (!ready)
        {
            MobileFuelSDKListener.NoAds();
            return;
        }
        ready = false;
        Engine.Print("[MobileFuel] interstitial shown");
        Engine.Later(1f, () => MobileFuelSDKListener.Closed("user_close"));
    }
}
