using UnityEngine;
using System.Collections;
using System;

public class RewardedVideoManager : MonoBehaviour
{
	public string RewardedVideoAppKeyIOS = string.Empty;
	public string RewardedVideoAppKeyAndroid = string.Empty;
	private string RewardedVideoAppKey = string.Empty;

	public static event Action<bool> RewardedVideoFinishedEvent;
	public static event Action<bool> RewardedVideoStartedEvent;

	private bool isAdShowing = false;
	private bool rewardRecieved = false;
	private bool videoStarted = false;

	private void Awake()
	{
		#if (UNITY_IOS && !UNITY_EDITOR)
		RewardedVideoAppKey = RewardedVideoAppKeyIOS;
		#else
		RewardedVideoAppKey = RewardedVideoAppKeyAndroid;
		#endif
	}

	void Start()
	{
		Supersonic.Agent.start();

		Supersonic.Agent.initRewardedVideo(RewardedVideoAppKey, SystemInfo.deviceUniqueIdentifier);
	}

	private void OnApplicationPause(bool isPaused)
	{
		if (isPaused)
		{
			Supersonic.Agent.onPause();
		}
		else
		{
			Supersonic.Agent.onResume();
		}
	}
	
	private void OnEnable()
	{
		SupersonicEvents.onRewardedVideoInitSuccessEvent += RewardedVideoInitSuccessEvent;
		SupersonicEvents.onRewardedVideoInitFailEvent += HandleonRewardedVideoFailedEvent;
		SupersonicEvents.onRewardedVideoAdOpenedEvent += HandleonRewardedVideoLeavingApplicationEvent;
		SupersonicEvents.onRewardedVideoAdRewardedEvent += HandleonRewardedVideoReceivedRewardEvent;
		SupersonicEvents.onRewardedVideoAdClosedEvent += HandleonRewardedVideoClosedEvent;
		SupersonicEvents.onVideoAvailabilityChangedEvent += HandleonRewardedVideoLoadedEvent;
		SupersonicEvents.onVideoStartEvent += VideoStartEvent;
		SupersonicEvents.onVideoEndEvent += VideoEndEvent;
	}

	private void RewardedVideoInitSuccessEvent()
	{
		Debug.LogError("RewardedVideoManager RewardedVideoInitSuccessEvent");
	}
	
	private void HandleonRewardedVideoReceivedRewardEvent(SupersonicPlacement placement)
	{
		Debug.LogError("RewardedVideoManager HandleonRewardedVideoReceivedRewardEvent");
		rewardRecieved = true;
	}

	private void HandleonRewardedVideoLoadedEvent(bool obj)
	{
		Debug.LogError("RewardedVideoManager HandleonRewardedVideoLoadedEvent with: " + obj);
	}
	
	private void HandleonRewardedVideoLeavingApplicationEvent()
	{
		Debug.LogError("RewardedVideoManager HandleonRewardedVideoLeavingApplicationEvent");
		SecurePlayerPrefs.SetInt("OutFromAppForActions", 1, "YOUR_PREFS_PASSWORD");
	}

	private void VideoStartEvent()
	{
		Debug.LogError("RewardedVideoManager VideoStartEvent");
	}
	private void VideoEndEvent()
	{
		Debug.LogError("RewardedVideoManager VideoEndEvent");
	}

	private void HandleonRewardedVideoFailedEvent(SupersonicError error)
	{
		Debug.LogError("RewardedVideoManager HandleonRewardedVideoFailedEvent with: " + error);
	}
	
	private void HandleonRewardedVideoClosedEvent()
	{
		if (videoStarted)
		{
			videoStarted = false;
			SecurePlayerPrefs.SetInt("OutFromAppForActions", 1, "YOUR_PREFS_PASSWORD");

			StartCoroutine(RecieveReward());
		}
	}

	private IEnumerator RecieveReward()
	{
		yield return StartCoroutine(CoroutineUtil.WaitForRealSeconds(0.3f));
		Debug.LogError("RewardedVideoManager RecieveReward");
		if (RewardedVideoFinishedEvent != null)
		{
			RewardedVideoFinishedEvent(rewardRecieved);
		}

		rewardRecieved = false;
		isAdShowing = false;
	}

	private void OnDisable()
	{
		SupersonicEvents.onRewardedVideoInitSuccessEvent -= RewardedVideoInitSuccessEvent;
		SupersonicEvents.onRewardedVideoInitFailEvent -= HandleonRewardedVideoFailedEvent;
		SupersonicEvents.onRewardedVideoAdOpenedEvent -= HandleonRewardedVideoLeavingApplicationEvent;
		SupersonicEvents.onRewardedVideoAdRewardedEvent -= HandleonRewardedVideoReceivedRewardEvent;
		SupersonicEvents.onRewardedVideoAdClosedEvent -= HandleonRewardedVideoClosedEvent;
		SupersonicEvents.onVideoAvailabilityChangedEvent -= HandleonRewardedVideoLoadedEvent;
		SupersonicEvents.onVideoStartEvent -= VideoStartEvent;
		SupersonicEvents.onVideoEndEvent -= VideoEndEvent;
	}

	public void ShowRewardedVideo()
	{
		Debug.LogError("RewardedVideoManager ShowRewardedVideo");
		if (Supersonic.Agent.isRewardedVideoAvailable())
		{
			if (RewardedVideoStartedEvent != null)
			{
				RewardedVideoStartedEvent(true);
			}

			isAdShowing = true;
			videoStarted = true;

			Supersonic.Agent.showRewardedVideo();
		}
		else
		{
			if (RewardedVideoStartedEvent != null)
			{
				RewardedVideoStartedEvent(false);
			}
		}
	}

	public bool IsRewardedVideoAvailable()
	{
		bool ret = Supersonic.Agent.isRewardedVideoAvailable();
		Debug.LogError("RewardedVideoManager IsRewardedVideoAvailable with: " + ret);
		return ret;
	}

	public bool AdIsShowing()
	{
		return isAdShowing;
	}
}
