/*
 * Makes its button log a share click to analytics and ask GameManager to open sharing.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class CoinShare : MonoBehaviour {

	// Use this for initialization
	void Start () {
		GetComponent<Button>().onClick.AddListener(() => {
			EzAnalytics.LogEvent("Shop", "Share", "CoinShare", 0);
			GameManager.instance.OpenShareVirus();
		});
	}

}
