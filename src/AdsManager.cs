using UnityEngine;
using System;

/**
 * The one front for ads: rewarded video through the RewardedVideoManager,
 * interstitials through the promotion providers, and the banner.
 * No interstitial and no banner once ads were bought.
 * */
public class AdsManager : MonoBehaviour {

	public enum POPs { C }

	public GameObject banner;

	public static event Action<bool> RewardedVideoFinishedEvent;
	public static event Action<bool> RewardedVideoStartedEvent;

	private RewardedVideoManager rewardedVideoManager;
	private PromotionProvider[] promotionProviders;

	private void Awake()
	{
		rewardedVideoManager = GetComponent<RewardedVideoManager>();
		promotionProviders = new PromotionProvider[] { GetComponent<PerionManager>(), GetComponent<PosterLoader>() };
	}

	private void OnEnable()
	{
		RewardedVideoManager.RewardedVideoFinishedEvent += VideoFinished;
		RewardedVideoManager.RewardedVideoStartedEvent += VideoStarted;
	}

	private void OnDisable()
	{
		RewardedVideoManager.RewardedVideoFinishedEvent -= VideoFinished;
		RewardedVideoManager.RewardedVideoStartedEvent -= VideoStarted;
	}

	private void VideoFinished(bool finished)
	{
		if (RewardedVideoFinishedEvent != null)
		{
			RewardedVideoFinishedEvent(finished);
		}
	}

	private void VideoStarted(bool started)
	{
		if (RewardedVideoStartedEvent != null)
		{
			RewardedVideoStartedEvent(started);
		}
	}

	public bool IsRewardedVideoAvailable()
	{
		return rewardedVideoManager.IsRewardedVideoAvailable();
	}

	public void ShowRewardedVideo()
	{
		rewardedVideoManager.ShowRewardedVideo();
	}

	//the first provider that has an interstitial shows it
	public void ShowInterstitial(POPs pop)
	{
		if (IsAdsFree())
		{
			return;
		}

		foreach (PromotionProvider provider in promotionProviders)
		{
			if (provider.hasInterstitial())
			{
				provider.showInterstitial();
				return;
			}
		}
	}

	public void ShowBanner()
	{
		if (!IsAdsFree())
		{
			banner.SetActive(true);
		}
	}

	public void HideBanner()
	{
		banner.SetActive(false);
	}

	//set by OpenIABManager.removeAds
	private bool IsAdsFree()
	{
		return SecurePlayerPrefs.GetInt("AdsFree", 0, "YOUR_PREFS_KEY") == 1;
	}
}
