/*
 * Opens the panel registered as "SettingPanel" each time the attached UI Button is clicked.
 */
using UnityEngine;

public class SettingButton : MonoBehaviour
{
    SettingPanel settingPanelControl;

    // Use this for initialization
    void Start()
    {
        GetComponent<UnityEngine.UI.Button>().onClick.AddListener(delegate
        {
            Panel.Open("SettingPanel");
        }
        );
    }
}
