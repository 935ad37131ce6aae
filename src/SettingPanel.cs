/*
 * Settings panel that finds its switches and the operation panel by fixed paths under InnerPanel,
 * binds them to GameManager's sound and operation settings, and shows the current values. The
 * operation switch asks GameManager to change the operation mode and then refreshes the operation
 * panel to match. The sound switch passes its new state straight to GameManager. The
 * restore-purchase entry is hidden on Android.
 */
using UnityEngine;
using UnityEngine.UI;

public class SettingPanel : Panel
{
		private SwitchButton soundSwitch;
		private SwitchButton operationSwitch;
        private OperationPannel operationPannel;
    private GameObject restorePurchase;
    // Use this for initialization
    void Start ()
    {
		// The paths are fixed; if a child is missing, Find returns null and the GetComponent call
		// on it throws.
		soundSwitch = transform.Find("InnerPanel/SoundSwitch").GetComponent<SwitchButton>();
        operationSwitch = transform.Find("InnerPanel/OperationSwitch").GetComponent<SwitchButton>();
        operationPannel = transform.Find("InnerPanel/OperationPanel").GetComponent<OperationPannel>();
        restorePurchase = transform.Find("InnerPanel/RestorePurchase").gameObject;
        operationSwitch.onSwitch.AddListener((switchOpen) => {
                Debug.Log("operationSwitch -> " + switchOpen);
                // switchOpen is only logged here; SwitchOperation takes no argument.
                GameManager.instance.SwitchOperation();
                operationPannel.OnUpdate();
        });
        soundSwitch.onSwitch.AddListener((switchOpen) => {
            Debug.Log("soundSwitch -> " + switchOpen);
            GameManager.instance.OnToggleSound(switchOpen);
        });
        // Initial states come from GameManager rather than the switches' defaults, and OnUpdate
        // runs once so the operation panel matches before any toggle.
        soundSwitch.isOpen = GameManager.instance.soundOn;
        operationSwitch.isOpen = GameManager.instance.IsLeftOperation();
        operationPannel.OnUpdate();

        if (Application.platform == RuntimePlatform.Android)
        {
            restorePurchase.SetActive(false);
        }
    }
}
