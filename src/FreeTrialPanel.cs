/*
 * Offers a free skill trial. Closing the panel restarts the game, and TrySkill sets
 * GameController's trial skill id before it calls Close.
 */
using UnityEngine;
using UnityEngine.UI;

public class FreeTrialPanel : Panel
{
    override protected void OnClose()
    {
        base.OnClose();
        GameController.GetInstance().Restart();
    }

    public void TrySkill()
    {
        OnClick("TrySkill");
        GameController.GetInstance().trialSkillId = GameManager.instance.freeTrialSkillId;
        Close();
    }
}
