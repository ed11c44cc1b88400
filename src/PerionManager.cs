using UnityEngine;
using System;

public class PerionManager : PromotionProvider
{

	public string androidPlacementId = string.Empty;
	public string iOSPlacementId = string.Empty;

	private bool adIsShowing = false;
	private bool hasInterstitialReady = false;
	private bool toLoadAd = false;
	private float lastUsedTimeScale = 1.0f;

	public static event Action InterstitialWillShowEvent;
	public static event Action InterstitialDidCloseEvent;

	private void Awake()
	{
		MobileFuelSDK.MobileFuelSDK_Init();
	}

	void Start () 
	{
#if (UNITY_ANDROID && !UNITY_EDITOR)
		MobileFuelSDK.MobileFuelSDK_GetInterstitial(androidPlacementId);
#elif (UNITY_IOS && !UNITY_EDITOR)
		MobileFuelSDK.MobileFuelSDK_GetInterstitial(iOSPlacementId);
#endif
	}

	private void OnEnable()
	{
		Debug.LogError("PerionManager initialized");
		MobileFuelSDKListener.NotifyMeAdClosedEvent += AdClosed;
		MobileFuelSDKListener.NotifyMeAdReadyEvent += AdReady;
		MobileFuelSDKListener.NotifyMeNoAdsEvent += NoAdsRecieved;
	}

	private void OnDisable()
	{
		MobileFuelSDKListener.NotifyMeAdClosedEvent -= AdClosed;
		MobileFuelSDKListener.NotifyMeAdReadyEvent -= AdReady;
		MobileFuelSDKListener.NotifyMeNoAdsEvent -= NoAdsRecieved;
	}

	private void NoAdsRecieved()
	{
		Debug.LogError("PerionManager NoAdsRecieved");
		hasInterstitialReady = false;
		toLoadAd = true;
	}

	private void AdReady()
	{
		Debug.LogError("PerionManager AdReady");
		hasInterstitialReady = true;
	}

	private void AdClosed(string reason)
	{
		Debug.LogError("PerionManager AdClosed w/Reason: " + reason);
		if (reason.Equals("user_click"))
		{
			SecurePlayerPrefs.SetInt("OutFromAppForActions", 1, "YOUR_PREFS_PASSWORD");
		}

#if (UNITY_ANDROID && !UNITY_EDITOR)
		MobileFuelSDK.MobileFuelSDK_GetInterstitial(androidPlacementId);
#elif (UNITY_IOS && !UNITY_EDITOR)
		MobileFuelSDK.MobileFuelSDK_GetInterstitial(iOSPlacementId);
#endif
		Time.timeScale = lastUsedTimeScale;
		adIsShowing = false;

		if (InterstitialDidCloseEvent != null)
		{
			InterstitialDidCloseEvent();
		}
	}

	public override void showInterstitial()
	{
		Debug.LogError("PerionManager showInterstitial");

#if (UNITY_ANDROID && !UNITY_EDITOR)
		MobileFuelSDK.MobileFuelSDK_ShowInterstitial(androidPlacementId);
#elif (UNITY_IOS && !UNITY_EDITOR)
		MobileFuelSDK.MobileFuelSDK_ShowInterstitial(iOSPlacementId);
#endif
		lastUsedTimeScale = Time.timeScale;
		Time.timeScale = 0f;
		adIsShowing = true;
		hasInterstitialReady = false;

		if (InterstitialWillShowEvent != null)
		{
			InterstitialWillShowEvent();
		}
	}

	public override bool hasInterstitial()
	{
		Debug.LogError("PerionManager hasInterstitial: " + hasInterstitialReady);
		if (hasInterstitialReady)
		{
			return true;
		}
		else if (toLoadAd)
		{
			toLoadAd = false;

#if (UNITY_ANDROID && !UNITY_EDITOR)
			MobileFuelSDK.MobileFuelSDK_GetInterstitial(androidPlacementId);
#elif (UNITY_IOS && !UNITY_EDITOR)
			MobileFuelSDK.MobileFuelSDK_GetInterstitial(iOSPlacementId);
#endif
		}

		return false;
	}

	public override bool AdIsShowing()
	{
		return adIsShowing;
	}
}
