/*
 * Loads the Shop scene through GameManager when the attached Button is clicked.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopButton : MonoBehaviour {

	// Use this for initialization
	void Start () {
			GetComponent<Button>().onClick.AddListener(delegate () {
					GameManager.instance.LoadScene("Shop");
			});
	}
}
