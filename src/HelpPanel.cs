/*
 * Cancelling the help panel also calls OnHelpCancel on NMMathController.
 */
using UnityEngine;
using UnityEngine.UI;

public class HelpPanel : Panel
{
    override protected void OnCancel()
    {
        base.OnCancel();
        NMMathController.GetInstance().OnHelpCancel();
    }
}
