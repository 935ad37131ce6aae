/*
 * Redeems a code the player types. The code is posted with the app id to a remote check service,
 * and the type in the reply picks a prize, which is granted and shown on an end panel. Start first
 * fills per-level lists of still-locked skins and caches the end panel views, then wires the paste
 * and submit buttons. The submit handler shows a loading view while the post runs. The success
 * callback sets targetData and calls OnPrizeComplete, which applies the prize through GameManager
 * and fills the end panel. A nonzero reply code, a request error or an unknown type all end in the
 * same error toast.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;


public class ExchangePanel : Panel
{
    /// <summary>
    /// Shape of the service's JSON reply, read with JsonUtility, so the field names must match the
    /// JSON keys. Code 0 means the code was accepted, and type selects the prize.
    /// </summary>
    [System.Serializable]
    public class CheckCodeResult
    {
        public int code;
        public int type;
        public string msg;
    }


    /// <summary>
    /// Coin prizes indexed like skin levels. Entries 0 to 3 back types 1 to 4 and the -1 skin when
    /// it is already unlocked; the last entry is used for types of 100 and up.
    /// </summary>
    public PrizeCoinItem[] coinPrizes;
    /// <summary>
    /// InitEndPanel fills this in reverse order, so index 0 holds Body4 and index 3 holds Body1.
    /// </summary>
    private Image[] endSkinBody = new Image[4];

    private InputField inputCode;
    private Button button;
    private GameObject loading;
    private Button pasteButton;

    private Transform endPanel;
    private Transform endSkin;
	private Image endSkinHead;
    private Transform endCoin;
    private Text endCoinText;
    private Image endCoinImage;

    private string code;
    /// <summary>
    /// Locked skins grouped by skin.level, one list per level from 0 to 3. A slot stays null if no
    /// locked skin has that level.
    /// </summary>
    private List<PrizeItemData>[] skinDatas = new List<PrizeItemData>[4];

    /// <summary>
    /// Prize chosen from the last accepted code. OnPrizeComplete reads it, so it must be set before
    /// that call.
    /// </summary>
    PrizeItemData targetData;

    private static string checkCodeUrl
    {
        get
        {
            return "http://service.example/v1/recode/check";
        }
    }

	// Use this for initialization
	void Start()
	{
        // InitData and InitEndPanel run before the button listeners exist, so skinDatas and the
        // end panel views are ready before any reply can arrive.
        InitData();
        InitEndPanel();
        loading = transform.Find("LoadingPanel").gameObject;
        inputCode = transform.Find("InnerPanel/InputField").GetComponent<InputField>();
        button = transform.Find("InnerPanel/Button").GetComponent<Button>();
        pasteButton = transform.Find("InnerPanel/InputField/Paste").GetComponent<Button>();

        // Replaces the field's text with the clipboard contents.
        pasteButton.onClick.AddListener(delegate
        {
            inputCode.text = UniClipboard.GetText();
        });

        button.onClick.AddListener(delegate
        {

            // Kept in a field so OnPrizeComplete can log the same code.
            code = inputCode.text;

            // An empty field sends no request.
            if (string.IsNullOrEmpty(code))
            {
                return;
            }

            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add("appid", EzIds.appID);
            dic.Add("code", code);

            // Each exit path of the callbacks below turns this loading view off again.
            loading.SetActive(true);

            StartCoroutine(EzRestApi.Post(checkCodeUrl, dic, 
                delegate(string json){

                    CheckCodeResult result = JsonUtility.FromJson<CheckCodeResult>(json);

                    if (result.code == 0)
                    {
                        loading.SetActive(false);
                        // Cleared so that a reply matching no prize branch leaves it null and
                        // skips OnPrizeComplete.
                        targetData = null;

                        // Types 1 to 4 are prize tiers mapped to index 0 to 3. For example, type 2
                        // uses skinDatas[1] and coinPrizes[1].
                        if (result.type > 0 && result.type < 5)
                        {
                            int index = result.type - 1;

                            if (skinDatas[index] != null && skinDatas[index].Count > 0)
                            {
                                // A random locked skin of that tier is picked and removed from the
                                // list, so a later code in this panel's lifetime cannot give the
                                // same skin again.
                                targetData = skinDatas[index][Random.Range(0, skinDatas[index].Count)];
                                skinDatas[index].Remove(targetData);
                            }
                            else 
                            {
                                // With no locked skin left in the tier, the coin prize at the same
                                // index is given instead.
                                targetData = new PrizeItemData(PrizeItemData.PrizeType.Coin, coinPrizes[index]);
                            }
                        }
                        else if (result.type == -1)
                        {
                            // Type -1 grants the one skin named by remote config. If the player
                            // already has it, the coin prize at that skin's level is given
                            // instead.
                            Skin skin = GameManager.instance.skins[EzRemoteConfig.exchangeSkinName];

                            if (!GameManager.instance.IsSkinUnlocked(skin.name)) 
                            {
                                targetData = new PrizeItemData(PrizeItemData.PrizeType.Skin, skin);
                            }
                            else
                            {
                                targetData = new PrizeItemData(PrizeItemData.PrizeType.Coin, coinPrizes[skin.level]);
                            }
                        }
                        else if (result.type >= 100)
                        {
                            // Types of 100 and up are coin amounts. The number itself becomes the
                            // prize value, shown with the last coin entry; for example, type 500
                            // grants 500 coins.
                            PrizeCoinItem prize = coinPrizes[coinPrizes.Length - 1]; 
                            prize.value = result.type;
                            targetData = new PrizeItemData(PrizeItemData.PrizeType.Coin, prize);
                        }
                        else
                        {
                            // Any other type, such as 0, -2 or 5 to 99, shows the error hint and
                            // grants nothing.
                            Toast.ShowMessage(Localization.GetText("CodeErrorHint"));
                        }

                        if (targetData != null)
                        {
                            OnPrizeComplete();
                        }
                    }
                    else 
                    {
                        loading.SetActive(false);
                        Toast.ShowMessage(Localization.GetText("CodeErrorHint"));
                    }
                },
                delegate(string error)
                {
                    loading.SetActive(false);
                    Toast.ShowMessage(Localization.GetText("CodeErrorHint"));
                }));
        });
    }

	// Update is called once per frame
	void Update()
	{
	
	}

    /// <summary>
    /// Builds skinDatas from every skin that GameManager reports as locked. skin.level is used as
    /// the array index, so levels must lie in 0 to 3.
    /// </summary>
    void InitData()
    {
        foreach (Skin skin in GameManager.instance.skins.Values)
        {
            if (!GameManager.instance.IsSkinUnlocked(skin.name))
            {
                PrizeItemData data = new PrizeItemData(PrizeItemData.PrizeType.Skin, skin);

                if (skinDatas[skin.level] == null)
                {
                    skinDatas[skin.level] = new List<PrizeItemData>();
                }

                skinDatas[skin.level].Add(data);
            }
        }
    }

    /// <summary>
    /// Caches the end panel views. Because of the reversed body indexing, GetBodySprite(0, 4) in
    /// OnPrizeComplete lands on Body4.
    /// </summary>
    void InitEndPanel()
    {
        endPanel = transform.Find("EndPanel");
        endSkin = transform.Find("EndPanel/Skin");
        endCoin = transform.Find("EndPanel/Coin");
        endCoinText = transform.Find("EndPanel/Coin/Desc").GetComponent<Text>();
        endCoinImage = transform.Find("EndPanel/Coin/Image").GetComponent<Image>();

        for (int i = 0; i < 4; ++i)
        {
            endSkinBody[3 - i] = transform.Find("EndPanel/Skin/Body" + (i + 1)).GetComponent<Image>();
        }

        endSkinHead = transform.Find("EndPanel/Skin/Head").GetComponent<Image>();
    }

    /// <summary>
    /// Applies targetData and shows the result, so targetData must be non-null. Coins are added
    /// with the source tag Exchange, or the skin is unlocked and made the current one. The matching
    /// coin or skin view is then shown and the other hidden.
    /// </summary>
    public void OnPrizeComplete()
    {
        endPanel.gameObject.SetActive(true);

		EzAnalytics.LogEvent ("ExchangeResult", code);

        if (targetData.type == PrizeItemData.PrizeType.Coin)
        {
            GameManager.instance.GainCoins(targetData.coinItem.value, "Exchange");
            endCoin.gameObject.SetActive(true);
            endSkin.gameObject.SetActive(false);
            // The localized PrizeEndGetCoin text receives the coin amount as its only format
            // argument.
            endCoinText.text = string.Format(Localization.GetText("PrizeEndGetCoin"), targetData.coinItem.value);
            endCoinImage.sprite = targetData.coinItem.iamge;
        }
        else
        {
            GameManager.instance.UnlockSkin(targetData.skinItem.name);
            GameManager.instance.SelectSkin(targetData.skinItem.name);
            endCoin.gameObject.SetActive(false);
            endSkin.gameObject.SetActive(true);

            for (int i = 0; i < 4; ++i)
            {
                // Each of the four body images gets its segment sprite and its native size, so the
                // preview matches the sprite dimensions.
                endSkinBody[i].sprite = targetData.skinItem.GetBodySprite(i, 4);
                endSkinBody[i].SetNativeSize();
            }

            endSkinHead.sprite = targetData.skinItem.headSprite;
			endSkinHead.SetNativeSize ();
        }

    }

}
