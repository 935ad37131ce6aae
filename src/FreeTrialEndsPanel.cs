/*
 * Panel shown when a free skill trial runs out. Closing it ends the game, and cancelling switches
 * back to the player's own skill. A successful purchase unlocks the trial skill and closes the
 * panel, while a failed one is only logged.
 */
using UnityEngine;
using UnityEngine.UI;

public class FreeTrialEndsPanel : Panel
{
    override protected void OnClose()
    {
        base.OnClose();
        GameController.GetInstance().GameOver();
    }

    override protected void OnCancel()
    {
        base.OnCancel();
        GameController.GetInstance().SwitchSkill(GameManager.instance.playerSkillId);
    }

    public void OnPurchaseSucceeded()
    {
        UnityEngine.Debug.Log("purchase trial skill cannon succeeded");
        EzAnalytics.LogEvent("Purchase", "TrialSkill" + GameManager.instance.freeTrialSkillId, "Succeeded");
        GameManager.instance.UnlockSkill(GameManager.instance.freeTrialSkillId);
        Close();
    }

    public void OnPurchaseFailed()
    {
        UnityEngine.Debug.Log("purchase trial skill cannon failed");
        EzAnalytics.LogEvent("Purchase", "TrialSkill" + GameManager.instance.freeTrialSkillId, "Failed");
    }
}
