/*
 * Floating coin hint that is taken from the controller's pool and returned to it. Start records
 * the resting position and the coin colour. Show drifts the hint up 30 over 0.5 s while fading the
 * coin out over 1 s. When the fade ends, one coin is granted and the hint is recycled.
 */
using UnityEngine;
using UnityEngine.UI;

public class CoinHint : MonoBehaviour {
	private Text text;
	private Image coin;
	private Color coinColor;
	private Vector3 localPosition;
	// Use this for initialization
	void Start () {
		text = GetComponent<Text>();
		coin = GetComponentInChildren<Image>();
		localPosition = transform.localPosition;
		coinColor = coin.color;
		
		Reset();
	}
	
	/// <summary>
	/// Puts back the recorded position and colour, so a reused hint starts from its resting state.
	/// </summary>
	public void Reset() {
		transform.localPosition = localPosition;
		coin.color = coinColor;
	}
	
	public void Show() {
		iTween.MoveBy(gameObject, iTween.Hash("y", 30f, "time", 0.5f, "easetype", iTween.EaseType.easeInOutSine));
		iTween.ValueTo(gameObject, iTween.Hash("from", 1f, "to", 0f, "time", 1f, "onupdate", "OnAlphaUpdate", "oncomplete", "OnComplete"));
	}
	
	public void OnAlphaUpdate(float alpha) {
		coin.color = new Color(coin.color.r, coin.color.g, coin.color.b, alpha);
	}
	
	public void OnComplete() {
		GameManager.instance.GainCoins(1, string.Empty);
		NMBaseController.GetInstance().RecycleCoinHint(this);
	}
}
