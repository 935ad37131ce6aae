/*
 * Plain rating prompt whose title and button text come from remote config. Rate opens rating and
 * then calls Cancel rather than Close, and cancelling runs GameManager's ad check.
 */
using UnityEngine;
using UnityEngine.UI;

public class RatePanel : Panel
{
    // Use this for initialization
    override protected void OnAwake()
    {
        base.OnAwake();

        transform.Find("InnerPanel/Title").GetComponent<Text>().text = EzRemoteConfig.rateTitle;
        transform.Find("InnerPanel/Rate/Text").GetComponent<Text>().text = EzRemoteConfig.rateButton;
    }

    public void Rate()
	{
        OnClick("Rate");
        GameManager.instance.GotoRate(null, null);
        Cancel();
	}

    override protected void OnCancel()
    {
        base.OnCancel();
        GameManager.instance.DoCheckAds();
    }
}
