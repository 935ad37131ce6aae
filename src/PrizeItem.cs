/*
 * Builds the cells of the prize strip. PrizeCoinItem is a serialized coin prize, PrizeItemData
 * marks a cell as coin, skin or empty, and PrizeItem is the view. Create instantiates the panel's
 * prefab, whose Awake caches the child widgets. Setting index then places the item along the
 * strip, and setting data fills in the coin or skin widgets. In Start, each item works out the
 * scrollbar value that brings it to the centre, which PrizePanel uses to stop on the winner.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class PrizeCoinItem {
	public int value;
	public Sprite iamge;
	public float probability;
	public int minFloat;
	public int maxFloat;
	public int floatStep;
	
	public PrizeCoinItem(int value) {
		this.value = value;
	}
}

public class PrizeItemData {
	public enum PrizeType {
		Coin,
		Skin,
		Empty
	}
	
	public PrizeType type;
	
	private PrizeCoinItem _coinItem;
	public PrizeCoinItem coinItem {
		set {
			// Integer Random.Range excludes maxFloat, so with min -2, max 3 and step 10 the value
			// moves by -20 to 20. The new value is written into the PrizeCoinItem that was passed
			// in, so the caller's object holds it too.
			value.value += UnityEngine.Random.Range(value.minFloat, value.maxFloat) * value.floatStep;
			_coinItem = value;
		}
		get {
			return _coinItem;
		}
	}
	
	public Skin skinItem;
	
	public PrizeItemData(PrizeType type) {
		this.type = type;
	}
	
	public PrizeItemData(PrizeType type, PrizeCoinItem item) {
		this.type = type;
		this.coinItem = item;
	}
	
	
	public PrizeItemData(PrizeType type, Skin item) {
		this.type = type;
		this.skinItem = item;
	}
}

public class PrizeItem : MonoBehaviour {
	private PrizeItemData _data;
	private int _index;
	
	private GameObject coinObj;
	private Image coinImage;
	private Text coinText;
	
	private GameObject skinObj;
	private Image[] skinBody = new Image[3];
	private Image skinHead;
	private Text skinLevelText;
	private Image skinLevelBg;
	
	public float scrollValue;
	private RectTransform rectTransform;
	
	
	public static PrizeItem Create(Transform parent, int index, PrizeItemData data) {
		var clone = Instantiate(PrizePanel.GetInstance().prizeItem);
		var prizeItem = clone.GetComponent<PrizeItem>();
		prizeItem.transform.SetParent(parent, false);
		// The index setter reads width, so it depends on Awake having cached rectTransform;
		// Instantiate runs Awake first on an active prefab.
		prizeItem.index = index;
		prizeItem.data = data;
		
		return prizeItem;
	}
	
	public PrizeItemData data {
		get {
			return _data;
		}
		set {
			_data = value;
			// Coin Item
			if (_data.type == PrizeItemData.PrizeType.Coin) {
				coinObj.SetActive(true);
				skinObj.SetActive(false);
				// A coin cell shows the prize's iamge sprite and its randomized value, for example
				// "x 480".
				coinImage.sprite = _data.coinItem.iamge;
				coinText.text = "x " + _data.coinItem.value;
			}
			// Skin Item
			else if (_data.type == PrizeItemData.PrizeType.Skin) {
				coinObj.SetActive(false);
				skinObj.SetActive(true);
				
				for (int i = 0; i < 3; i++) {
					skinBody[i].sprite = _data.skinItem.GetBodySprite(i, 3);
					skinBody[i].SetNativeSize();
				}
				
				skinHead.sprite = _data.skinItem.headSprite;
				skinHead.SetNativeSize();
				
				// level indexes the GameManager label text, label colour and level colour tables,
				// so it must be within the bounds of all three.
				skinLevelText.text = Localization.GetText(GameManager.instance.skinLevelLabelTexts[_data.skinItem.level]);
				skinLevelText.color = GameManager.instance.skinLevelLabelColors[_data.skinItem.level].NewA(0f);
				
				skinLevelBg.color = GameManager.instance.skinLevelColors[_data.skinItem.level].NewA(0f);
			}
			else {
				coinObj.SetActive(false);
				skinObj.SetActive(false);
			}
		}
	}
	public int index {
		get {
			return _index;
		}
		set {
			_index = value;
			// Items sit one width apart, starting half a canvas width in. With width 200 on a
			// 1080-wide canvas, item 3 sits at x 1140.
			this.transform.localPosition = new Vector3(index * width + PrizePanel.GetInstance().screenWidth / 2f, 0, 0);
		}
	}
	
	public float width {
		get {
			return rectTransform.rect.width;
		}
	}
	
	void Awake() {
		rectTransform = GetComponent<RectTransform>();
		
		coinObj = transform.Find("Coin").gameObject;
		coinImage = transform.Find("Coin/Coin").GetComponent<Image>();
		coinText = transform.Find("Coin/Text").GetComponent<Text>();
		
		skinObj = transform.Find("Skin").gameObject;
		for (int i = 0; i < 3; i++) {
			skinBody[i] = transform.Find("Skin/Skin/Body" + (i + 1)).GetComponent<Image>();
		}
		skinHead = transform.Find("Skin/Skin/Head").GetComponent<Image>();
		skinLevelText = transform.Find("Skin/Lable/Text").GetComponent<Text>();
		skinLevelBg = transform.Find("Skin/Lable").GetComponent<Image>();
	}

	// Use this for initialization
	void Start () {
		// Maps the item's offset from the screen centre onto the scrollable span, which is the
		// content width minus the screen width. With scale 1, a 1080 screen and ten 200-wide
		// items, the span is 1800 and item 9 gets 1. The result is clamped to 0..1 for the
		// scrollbar.
		scrollValue = ((transform.position.x - Screen.width / 2) / (PrizePanel.GetInstance().contentWidth * transform.lossyScale.x - Screen.width));
		scrollValue = scrollValue < 0f ? 0f : scrollValue;
		scrollValue = scrollValue > 1f ? 1f : scrollValue;
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
