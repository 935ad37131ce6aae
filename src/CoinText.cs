/*
 * Displays the player's coin total: UpdateValue snaps the shown number to it at once, while Update
 * eases toward it.
 */
using UnityEngine;
using UnityEngine.UI;

public class CoinText : MonoBehaviour {

	private Text text;

	private int value = 0;
	private float fValue = 0f;

	void Awake () {
		text = GetComponent<Text>();
	}

	// Use this for initialization
	void Start () {
		UpdateValue();
	}
	
	// Update is called once per frame
	void Update () {
		// At 60 fps the factor is about 0.067, so roughly 7% of the remaining gap closes each
		// frame.
		fValue = Mathf.Lerp(fValue, GameManager.instance.playerCoins, Time.deltaTime * 4);
		value = Mathf.RoundToInt(fValue);
		text.text = value.ToString();
	}

	public void UpdateValue () {
		value = GameManager.instance.playerCoins;
		fValue = value;
		text.text = value.ToString();
	}
}
