/*
 * Asks for a rating in return for a skin. Unless rating is forced, tapping blank space cancels the
 * panel, and cancelling runs GameManager's ad check.
 */
using UnityEngine;
using UnityEngine.UI;

public class RateForRewardPanel : Panel
{
    public string rewardSkinName;

	override protected void OnStart()
	{
		base.OnStart();

		transform.Find("InnerPanel/Desc").GetComponent<Text>().text = EzRemoteConfig.rateTitle;
        cancelByClickBlank = !EzRemoteConfig.rateForce;
    }

	public void Rate()
	{
        OnClick("Rate");

		// On success, the reward skin is unlocked and selected, and the success panel opens. The
		// second callback cancels. The panel closes as soon as the request starts.
		GameManager.instance.GotoRate(delegate(){
            GameManager.instance.UnlockSkin(rewardSkinName);
            GameManager.instance.SelectSkin(rewardSkinName);
            Panel.Open("RateSuccessPanel");
        }, delegate(){
            Cancel();
        });

        Close();
	}

    override protected void OnCancel()
    {
        base.OnCancel();
        GameManager.instance.DoCheckAds();
    }
}
