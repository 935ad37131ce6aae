/*
 * Revive offer that logs each time it is enabled. Cancelling it runs GameManager's rating check.
 */
using UnityEngine;
using UnityEngine.UI;

public class RevivePanel : Panel
{
    void OnEnable()
    {
		EzAnalytics.LogEvent("Revive", "Panel", "Show");
    }

    override protected void OnCancel()
    {
        base.OnCancel();
        GameManager.instance.DoCheckRate();
    }
}
