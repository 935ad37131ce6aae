/*
 * Picks the coin shop layout by platform: on iPhone the iOS panel shows and the grandparent
 * ScrollRect scrolls vertically; elsewhere the Android video entry shows and vertical scrolling is
 * off.
 */
using UnityEngine;
using UnityEngine.UI;

public class CoinShopController : MonoBehaviour {
	
	private GameObject iosShowObj;
	private GameObject androidShowObj;

	private GameObject rateCoinObj;

	// Use this for initialization
	void Start () {
		iosShowObj = transform.Find("IosPanel").gameObject;
		androidShowObj = transform.Find("CoinVideoAndroid").gameObject;
		rateCoinObj = transform.Find("IosPanel/CoinRate").gameObject;

		if (Application.platform == RuntimePlatform.IPhonePlayer) {
			iosShowObj.SetActive(true);
			androidShowObj.SetActive(false);
			transform.parent.parent.GetComponent<ScrollRect>().vertical = true;
		} else {
			iosShowObj.SetActive(false);
			androidShowObj.SetActive(true);
			transform.parent.parent.GetComponent<ScrollRect>().vertical = false;
		}

		// CoinRate sits under IosPanel, so it shows only on iPhone and only while remote config is
		// online.
		rateCoinObj.SetActive(EzRemoteConfig.online);
	}

	// Update is called once per frame
	void Update () {
		
	}
}
