/*
 * Runs the prize draw. Awake builds the list of cells from the coin prizes and the locked skins,
 * shuffles it and picks the winning cell. It then creates one PrizeItem per cell and caches the
 * end-panel widgets. Setting delayTime starts the sequence: the inner panel fades in, then
 * StartPlay begins an eased scroll that runs past the end of the strip and comes back to the
 * winner. OnPrizeComplete then pays out the prize and shows the end panel.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using UnityEngine.UI;

public class PrizePanel : Panel {
	private static PrizePanel _instance;
	public static PrizePanel GetInstance() {
		if (_instance == null) {
			_instance = FindObjectOfType<PrizePanel>();
		}
		
		return _instance;
	}
	
	public GameObject prizeItem;
	
	public float[] skinPro;
	public float[] skinLevelPro;
	public PrizeCoinItem[] coinPrizes;
	public int freeCoinValue;
	public string freeSkinName;

	private RectTransform rectTransform;
	private Transform contentTransform;
	private RectTransform contentRectTransform;
	public float contentWidth {
		set;
		get;
	}
	
	private Scrollbar scrollbar;
	
	private Transform endPanel;
	private Transform endSkin;
	private Image[] endSkinBody = new Image[4];
	private Image endSkinHead;
	
	private Transform endCoin;
	private Text endCoinText;
	private Image endCoinImage;
	
	private GameObject innerPanel;
	
	private float itemWidth;
	
	public float screenWidth {
		get {
			return rectTransform.rect.size.x;
		}
	}
	
	/// <summary>
	/// There is one list per skin level, so skin levels must be 0 to 3. A level with no locked skin
	/// stays null.
	/// </summary>
	private List<PrizeItemData>[] skinDatas = new List<PrizeItemData>[4];
	private List<PrizeItemData> prizeItemDatas = new List<PrizeItemData>();
	private PrizeItemData targetData;
	private PrizeItem targetItem;
	
	private float _delayTime = 0f;
	public float delayTime {
		set {
			_delayTime = value;
			// Setting this is what starts the draw. With 2 seconds, the fade runs from 1 s to 2 s
			// and the scroll starts at 2 s.
			StartTween();
		}
		get {
			return _delayTime;
		}
	}
	
	void Awake() {
		rectTransform = GameObject.Find("Canvas").GetComponent<RectTransform>();
		innerPanel = transform.Find("Panel").gameObject;
		// InitView needs the list and the winner from InitData to create the items and find
		// targetItem.
		InitData();
		InitView();
		InitInnerPanel();
	}
	
	private void StartTween() {
		iTween.FadeTo(innerPanel, iTween.Hash("alpha", 1, "time", delayTime/2, "delay", delayTime/2, "easetype", iTween.EaseType.linear, "looptype", iTween.LoopType.none, "includechildren", true));
		Invoke("StartPlay", delayTime);
	}

	private void InitData() {
		foreach (var coinItem in coinPrizes) {
			var item = new PrizeItemData(PrizeItemData.PrizeType.Coin, coinItem);
			prizeItemDatas.Add(item);
		}
		
		foreach (var skin in GameManager.instance.skins.Values) {
			// Unlocked skins and skins of type 3 never enter the draw.
			if (!GameManager.instance.IsSkinUnlocked(skin.name) && skin.type != 3) {
				var item = new PrizeItemData(PrizeItemData.PrizeType.Skin,  skin);
				if (skinDatas[skin.level] == null) {
					skinDatas[skin.level] = new List<PrizeItemData>();
				}
					
				skinDatas[skin.level].Add(item);
				prizeItemDatas.Add(item);
			}
		}
		
		for (int i = 0; i < prizeItemDatas.Count; i++) {
			var temp = prizeItemDatas[i];
			int randomIndex = UnityEngine.Random.Range(i, prizeItemDatas.Count);
			prizeItemDatas[i] = prizeItemDatas[randomIndex];
			prizeItemDatas[randomIndex] = temp;
		}
		
		// CageOpenButton raises openCageCount for each free opening, so counts 1 and 2 mean the
		// first two free cages. The first pays a coin cell within 100 of freeCoinValue. The second
		// pays the skin named freeSkinName, but only if that skin is still in the draw.
		if (GameManager.instance.openCageCount == 1) {
			for (int i = 0; i < prizeItemDatas.Count; i++) {
				var data = prizeItemDatas[i];
				
				if (data.type == PrizeItemData.PrizeType.Coin && Mathf.Abs(data.coinItem.value - freeCoinValue) <= 100) {
					targetData = data;
					break;
				}
			}
			
		}
		else if (GameManager.instance.openCageCount == 2) {
			for (int i = 0; i < prizeItemDatas.Count; i++) {
				var data = prizeItemDatas[i];
				
				if (data.type == PrizeItemData.PrizeType.Skin && data.skinItem.name == freeSkinName) {
					targetData = data;
					break;
				}
			}
		}
		
		// A countdown of zero draws a skin level by the skinLevelPro weights. With weights 0.5,
		// 0.3, 0.15 and 0.05, a roll of 0.6 picks level 1; if level 1 is empty, the loop moves on
		// to the next level whose cumulative range still covers the roll.
		if (GameManager.instance.skinCountdown == 0) {
			var rate = UnityEngine.Random.Range(0f, 1f);
			var temp = 0f;
			for (int i = 0; i < 4; i++) {
				temp += skinLevelPro[i];
				if (rate < temp) {
					if (skinDatas[i] != null && skinDatas[i].Count > 0) {
						targetData = skinDatas[i][UnityEngine.Random.Range(0, skinDatas[i].Count)];
						break;
					}
				}
			}
		}

		if (targetData == null) {
			// With five or more openings left, a skin can still be drawn by the skinPro weights. A
			// roll past the total weight draws no skin here.
			if (GameManager.instance.skinCountdown >= 5) {
				var rate = UnityEngine.Random.Range(0f, 1f);
				var temp = 0f;
				for (int i = 0; i < 4; i++) {
					temp += skinPro[i];
					if (rate < temp) {
						if (skinDatas[i] != null && skinDatas[i].Count > 0) {
							targetData = skinDatas[i][UnityEngine.Random.Range(0, skinDatas[i].Count)];
							break;
						}
					}
				}
			}
		}
			
		if (targetData == null) {
		    var rate = UnityEngine.Random.Range(0f, 1f);
		    var temp = 0f;
		    var coin = coinPrizes[3].value;
		    for (int i = 0; i < 4; i++) {
		        // Only the first four coinPrizes are weighed. Matching by value works because the
		        // PrizeItemData setter already wrote the randomized value back into the same
		        // coinPrizes object.
		        temp += coinPrizes[i].probability;
		        if (rate < temp) {
		            coin = coinPrizes[i].value;
		            break;
		        }
		    }
		    
		    for (int i = 0; i < prizeItemDatas.Count; i++) {
			    var data = prizeItemDatas[i];
			
			    if (data.type == PrizeItemData.PrizeType.Coin && data.coinItem.value == coin) {
				    targetData = data;
				    break;
			    }
		    }
		}
		
		if (targetData != null && targetData.type == PrizeItemData.PrizeType.Skin) {
			// Any skin win restarts the countdown at cageGetSkinTimes.
			GameManager.instance.skinCountdown = GameManager.instance.cageGetSkinTimes;
		}
	}
	
	private void InitView() {
		scrollbar = transform.Find("Panel/ScrollView/Scrollbar").GetComponent<Scrollbar>();
		contentTransform = transform.Find("Panel/ScrollView/Viewport/Content");
		contentRectTransform = contentTransform.GetComponent<RectTransform>();
		contentWidth = contentRectTransform.sizeDelta.x;
		// Create PrizeItemViews
		for (int i = 0; i < prizeItemDatas.Count; i++) {
			var item = PrizeItem.Create(contentTransform, i, prizeItemDatas[i]);
			itemWidth = item.width;
			contentWidth += itemWidth;
			
			if (prizeItemDatas[i] == targetData) {
				targetItem = item;
			}
			
		}
		
		// Padding by a screen width less one item lets the last item reach the centre. Ten
		// 200-wide items on a 1080 canvas, starting from 0, give 2880.
		contentWidth += screenWidth - itemWidth;
		contentRectTransform.sizeDelta = new Vector2(contentWidth, contentRectTransform.sizeDelta.y);
	}
	
	private void InitInnerPanel() {
		endPanel = transform.Find("EndPanel");
		endSkin = transform.Find("EndPanel/Skin");
		endCoin = transform.Find("EndPanel/Coin");
		endCoinText = transform.Find("EndPanel/Coin/Desc").GetComponent<Text>();
		endCoinImage = transform.Find("EndPanel/Coin/Image").GetComponent<Image>();
		for (int i = 0; i < 4; i++) {
			endSkinBody[i] = transform.Find("EndPanel/Skin/Body" + (i+1)).GetComponent<Image>();
		}
		endSkinHead = transform.Find("EndPanel/Skin/Head").GetComponent<Image>();
	}
	
	// Use this for initialization
	void Start () {
	}
	
	private bool lerp = false;
	private float endValue;
	private float tempValue;
	
	// Update is called once per frame
	void Update () {
		if (lerp) {
			// Lerping by deltaTime closes about that fraction of the remaining gap each frame, so
			// the scroll slows near the end. Going from 0 to 1.7 until it is within 0.002 takes
			// roughly 6.7 seconds.
			tempValue = Mathf.Lerp(tempValue, endValue, Time.deltaTime * 1);
			if (Mathf.Abs(tempValue - endValue) < 0.002f) {
				// Snapping before the scrollbar is written puts the bar exactly on the winner's
				// value. Turning lerp off makes OnPrizeComplete fire only once.
				tempValue = endValue;
				lerp = false;
				OnPrizeComplete();
			}
			
			// Values past 1 fold back, so the bar runs to the end of the strip and then returns.
			if (tempValue > 1) {
				scrollbar.value = 2 - tempValue;
			}
			else {
				scrollbar.value = tempValue;
			}
		}
	}
	
	public void StartPlay() {
		lerp = true;
		// For example, a winner at 0.3 gives an end value of 1.7, which shows as 0.3 after the bar
		// has passed 1.
		endValue = 2 - targetItem.scrollValue;
		tempValue = 0f;
	}
	
	public void OnPrizeComplete() {
		endPanel.gameObject.SetActive(true);
		EzAnalytics.LogEvent("PrizeResult", targetData.type == PrizeItemData.PrizeType.Coin ? "Coin" : "Skin", targetData.type == PrizeItemData.PrizeType.Coin ? ""+targetData.coinItem.value : targetData.skinItem.name);
		
		if (targetData.type == PrizeItemData.PrizeType.Coin) {
            // Coins are granted only here, when the scroll ends. A skin win is both unlocked and
            // selected.
            GameManager.instance.GainCoins(targetData.coinItem.value, "Case");
			endCoin.gameObject.SetActive(true);
			endSkin.gameObject.SetActive(false);
			endCoinText.text = string.Format(Localization.GetText("PrizeEndGetCoin"), targetData.coinItem.value);
			endCoinImage.sprite = targetData.coinItem.iamge;
		}
		else {
			GameManager.instance.UnlockSkin(targetData.skinItem.name);
			GameManager.instance.SelectSkin(targetData.skinItem.name);
			endCoin.gameObject.SetActive(false);
			endSkin.gameObject.SetActive(true);
			for (int i = 0; i < 4; i++) {
				// The end panel draws the skin with four body sprites, where the strip cells use
				// three.
				endSkinBody[i].sprite = targetData.skinItem.GetBodySprite(i, 4);
				endSkinBody[i].SetNativeSize();
			}
			endSkinHead.sprite = targetData.skinItem.headSprite;
			endSkinHead.SetNativeSize();
		}
	}
}
