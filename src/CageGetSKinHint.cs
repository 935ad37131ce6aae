/*
 * Sets the hint text once. A countdown at or below zero is refilled to cageGetSkinTimes. The
 * remaining count is shown only when it is at most cageGetSkinHint and some skin is still locked;
 * for example, with a hint threshold of 3, a countdown of 2 shows 2.
 */
using UnityEngine;
using UnityEngine.UI;

public class CageGetSKinHint : MonoBehaviour {
	private Text text;
	
	// Use this for initialization
	void Start () {
		text = GetComponent<Text>();
		
		var count = 0;
		foreach (var skin in GameManager.instance.skins.Values) {
			if (!GameManager.instance.IsSkinUnlocked(skin.name)) {
				count++;
			}
		}
		
		if (GameManager.instance.skinCountdown <= 0) {
			GameManager.instance.skinCountdown = GameManager.instance.cageGetSkinTimes;
		}
		
		if (GameManager.instance.skinCountdown <= GameManager.instance.cageGetSkinHint && count > 0) {
			text.text = string.Format(Localization.GetText("GetSkinHint"), GameManager.instance.skinCountdown);
		}
		else {
			text.text = string.Empty;
		}
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
