/*
 * Rate-for-coins button. A click logs the event and asks GameManager to open rating, whose success
 * callback pays 100 coins. Update hides the button once rated is set.
 */
using UnityEngine;
using UnityEngine.UI;

public class CoinRate : MonoBehaviour {


	// Use this for initialization
	void Start () {
		gameObject.GetComponent<Button>().onClick.AddListener(delegate
        {
			EzAnalytics.LogEvent("Shop", "RateForCoins", "CoinRate");
            GameManager.instance.GotoRate(RateSuccessed, null);
        });
	}
	
	public void RateSuccessed() {
		Debug.Log("RateSuccessed called");
		GameManager.instance.GainCoins(100, "RateInShop");
	}
	
	// Update is called once per frame
	void Update () {
		if (GameManager.instance.rated) {
			gameObject.SetActive(false);
		}
	}
}
