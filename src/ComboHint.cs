/*
 * Pops a combo label to full scale, fades it, then hands it back to the controller's pool; Reset
 * restores the scale and colour captured in Awake.
 */
using UnityEngine;
using UnityEngine.UI;

public class ComboHint : MonoBehaviour {

	public string[] comboKeys;
	public int comboBaseIndex = 6;

	private Text text;

	private Color textColor;
	private Vector3 localScale;

	void Awake () {
		text = GetComponentInChildren<Text>();
		textColor = text.color;
		localScale = transform.localScale;
	}

	public void Reset () {
		transform.localScale = localScale;
		text.color = textColor;
	}

	public void Show (int combo) {
		int index = combo - 1;
		// Combos past the key list reuse the last key: with 5 keys, combo 8 gives index 4 and
		// sound 6 + 4 = 10.
		index = Mathf.Min(index, comboKeys.Length - 1);

		text.text = Localization.GetText(comboKeys[index]);
		GameManager.instance.PlaySound(comboBaseIndex + index, 1);

		iTween.ScaleTo(gameObject, iTween.Hash("scale", Vector3.one, "time", 0.5f, "easetype", iTween.EaseType.easeOutBack, "oncomplete", "OnScaledComplete"));
	}

	public void OnScaledComplete () {
		iTween.FadeTo(gameObject, iTween.Hash("alpha", 0, "time", 1, "oncomplete", "OnComplete"));
	}

	public void OnComplete () {
		NMBaseController.GetInstance().RecycleComboHint(this);
	}
}
