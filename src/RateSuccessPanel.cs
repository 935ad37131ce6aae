/*
 * Confirmation shown after a rewarded rating. Cancelling it runs GameManager's ad check.
 */
using UnityEngine;
using UnityEngine.UI;

public class RateSuccessPanel : Panel
{
    // Use this for initialization
    override protected void OnStart()
    {
        base.OnStart();
    }

    override protected void OnCancel()
    {
        base.OnCancel();
        GameManager.instance.DoCheckAds();
    }
}
