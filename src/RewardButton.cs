/*
 * Home screen free coin button. Each enable is logged, and a click plays a rewarded video. When
 * the video completes, showFreeCoin is turned off and the remote-configured coin amount is
 * granted.
 */
using UnityEngine;
using UnityEngine.UI;

public class RewardButton : MonoBehaviour
{
	// Use this for initialization
	void Start()
	{
		GetComponent<Button>().onClick.AddListener(delegate {
            RewardByVideo();
		});
	}

    void OnEnable()
    {
        EzAnalytics.LogEvent("Ads", "CoinAtHome", "Show");
    }

    void RewardByVideo()
    {
        EzAds.ShowRewardedVideo(delegate(){
            GameManager.instance.showFreeCoin = false;
            GameManager.instance.GainCoins(EzRemoteConfig.adRewardAmount, "RewardedVideoFromHome");
        });
    }
}
