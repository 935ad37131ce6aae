/*
 * Offers a paid revive: a click spends the revive cost in coins, revives the player through
 * GameController and then invokes closeEvent so the owner can close the panel.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class CoinRelive : MonoBehaviour {

	public UnityEvent closeEvent;

	private Button button;
	private GameObject cover;
	private Text text;

	// Use this for initialization
	void Start () {
		text = transform.Find("Text").GetComponent<Text>();
		text.text = Localization.GetText("CoinRevive") + " x " + GameManager.instance.coinReviveCost;
		cover = transform.Find("Cover").gameObject;

		button = GetComponent<Button>();
		// Whether the player can afford it is checked only once, in Start, so a later change in
		// coins does not update the button or its cover.
		button.interactable = GameManager.instance.playerCoins >= GameManager.instance.coinReviveCost;
		cover.SetActive(!button.interactable);
		button.onClick.AddListener(() => {
			EzAnalytics.LogEvent("Revive", "Coin", "Click", 0);
			GameManager.instance.UseCoins(GameManager.instance.coinReviveCost);
			GameController.GetInstance().Revive();
			closeEvent.Invoke();
		});
	}

	void OnEnable () {
		EzAnalytics.LogEvent("Revive", "Coin", "Show", 0);
		EzAnalytics.LogEvent("Ads", "Revive", "Show", 0);
	}

	// Update is called once per frame
	void Update () {
		
	}
}
