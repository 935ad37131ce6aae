/*
 * Lets the shop's video button grant coins: a click requests a rewarded video with reward and
 * cancel callbacks, and the reward callback adds the remotely configured coin amount.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.Advertisements;

public class CoinVideo : MonoBehaviour {

	// Use this for initialization
	void Awake () {
		GameManager.instance.CheckShareResult();
	}

	void Start () {
		GetComponent<Button>().onClick.AddListener(() => {
			EzAnalytics.LogEvent("Ads", "CoinAtShop", "Click", 0);
			// A false return leads to a localized toast instead of a video.
			if (!EzAds.ShowRewardedVideo(OnVideoRewarded, OnVideoCanceled)) {
				GameManager.instance.ShowToast(Localization.GetText("VideoNoTLoad"));
			}
		});
	}

	void OnEnable () {
		EzAnalytics.LogEvent("Ads", "CoinAtShop", "Show", 0);
	}

	void OnVideoRewarded () {
		EzAnalytics.LogEvent("Ads", "CoinAtShop", "Rewarded", 0);
		GameManager.instance.GainCoins(EzRemoteConfig.adRewardAmount, "RewardedVideoFromShop");
	}

	void OnVideoCanceled () {
		EzAnalytics.LogEvent("Ads", "CoinAtShop", "Cancelled", 0);
	}
}
