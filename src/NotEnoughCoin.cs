/*
 * Offers a rewarded video when the player lacks coins. Watching it grants the remote-configured
 * reward, and a video that fails to start shows a toast. The panel closes right after the attempt
 * in both cases.
 */
using UnityEngine;
using UnityEngine.UI;

public class NotEnoughCoin : Panel
{
    private Button button;

    void Start()
    {
        button = transform.Find("InnerPanel/Button").GetComponent<Button>();
        button.onClick.AddListener(delegate
        {
            if(!EzAds.ShowRewardedVideo(delegate(){
                GameManager.instance.GainCoins(EzRemoteConfig.adRewardAmount, "RewardedVideo");
            }))
            {
                Toast.ShowMessage(Localization.GetText("VideoNoTLoad"));
            }

            Close();
        });
    }
}
