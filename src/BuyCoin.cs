/*
 * Coin-pack button. A click disables the button and asks GameManager to buy product index. On
 * success it grants coinValue, doubled while chargeTimes is 0, and either outcome re-enables the
 * button.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;

public class BuyCoin : MonoBehaviour {
	public int index = 0;
	
	public int coinValue = 0;
	
	public GameObject doubleObj;

	Button button;

	void Start () {
		button = GetComponent<Button>();
		button.onClick.AddListener( delegate {
			button.interactable = false;
			GameManager.instance.PurchaseProduct(index, (p) => {
				// For example, coinValue 500 grants 1000 on the first purchase and 500 after that.
				if (GameManager.instance.chargeTimes == 0) {
					GameManager.instance.GainCoins(coinValue * 2, "IAP");
				}
				else {
					GameManager.instance.GainCoins(coinValue, "IAP");
				}
				
				GameManager.instance.chargeTimes++;
				
				button.interactable = true;
			}, (p, f) => {
				button.interactable = true;
			});
		});
	}
	
	// Update is called once per frame
	void Update () {
		// The double badge shows only until the first purchase raises chargeTimes.
		if (GameManager.instance.chargeTimes == 0) {
			doubleObj.SetActive(true);
		}
		else {
			doubleObj.SetActive(false);
		}
	}
}
