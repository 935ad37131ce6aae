/*
 * When the attached Button is clicked, logs a Home/Share analytics event and then asks GameManager
 * to share the app.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShareButton : MonoBehaviour {

// Use this for initialization
void Start () {
		GetComponent<UnityEngine.UI.Button>().onClick.AddListener(delegate() {
            EzAnalytics.LogEvent("Home", "Share", string.Empty, 0);
            GameManager.instance.ShareApp();
        });
	}
}
