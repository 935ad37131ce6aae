/*
 * Seven-day sign-in calendar. Each daily sign grants the prize for the day reached by
 * GameManager's continuousSignCount and shows it on an end panel. Start resets a finished cycle,
 * caches the day views, builds one prize per day from the coin table, switches days 4 and 7 to
 * skin prizes where the rules call for it, and colors signed and unsigned days. The sign button
 * calls SignToday and then OnSignedEnd, which reads the updated count to pick and apply the prize.
 * Update keeps the hint text in step with the count.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityStandardAssets.CrossPlatformInput;

public class SignPanel : Panel
{
    /// <summary>
    /// Coin prize per day. Start reads seven entries, one for each day index.
    /// </summary>
    public PrizeCoinItem[] signPrizeCoinDatas;
    /// <summary>
    /// Entry 0 is the day 4 skin and entry 1 the day 7 skin.
    /// </summary>
    public string[] signSkinNames;
    /// <summary>
    /// Index 0 colors unsigned days and index 1 signed ones; itemTitleBgColors follows the same
    /// rule.
    /// </summary>
    public Color[] itemBgColors;
    public Color[] itemTitleBgColors;

    private GameObject innerPanel;

    private GameObject endPanel;
    private Transform endSkin;
    private Image[] endSkinBody = new Image[4];
    private Image endSkinHead;
    private Transform endCoin;
    private Text endCoinText;
    private Image endCoinImage;
    private Text endTitleText;

    private Image[] dayBgs = new Image[7];
    private Image[] dayTitleBgs = new Image[7];
    private Image[] daySigneds = new Image[7];

    private Text signText;
    private Button signButton;
    private Text signButtonText;

    private GameObject day4Coin;
    private GameObject day4Skin;

    private GameObject day7Coin;
    private GameObject day7Skin;

    /// <summary>
    /// Prize for each day index from 0 to 6, filled in Start.
    /// </summary>
    private PrizeItemData[] prizeItemDatas = new PrizeItemData[7];
    PrizeItemData targetData;

    // Use this for initialization
    void Start()
    {
        // A count of 7 or more means the last cycle is complete, so a new one starts from day 1.
        if (GameManager.instance.continuousSignCount >= 7)
        {
            GameManager.instance.continuousSignCount = 0;
        }

        innerPanel = transform.Find("InnerPanel").gameObject;

        InitEndPanel();

        signText = transform.Find("InnerPanel/SignHint").GetComponent<Text>();

        signButton = transform.Find("InnerPanel/SignButton").GetComponent<Button>();
        signButtonText = transform.Find("InnerPanel/SignButton/Text").GetComponent<Text>();

        // The label is chosen only once, here, from today's sign state.
        signButtonText.text = GameManager.instance.IsSignedToday() ? Localization.GetText("SignedIn") : Localization.GetText("Sign");

        signButton.onClick.AddListener(delegate
        {
            // Signing is ignored if it was already done today, so this button grants a prize at
            // most once per day.
            if (!GameManager.instance.IsSignedToday())
            {
                // SignToday must run first, because OnSignedEnd uses the increased count to pick
                // the day.
                GameManager.instance.SignToday();
                OnSignedEnd();
            }

        });


        for (int i = 0; i < 7; ++i)
        {
            dayBgs[i] = transform.Find("InnerPanel/Days/Day" + (i + 1)).GetComponent<Image>();
            dayTitleBgs[i] = transform.Find("InnerPanel/Days/Day" + (i + 1) + "/TitleBg").GetComponent<Image>();
            daySigneds[i] = transform.Find("InnerPanel/Days/Day" + (i + 1) + "/Signed").GetComponent<Image>();

            // Every day starts with its coin prize; days 4 and 7 may be replaced below.
            prizeItemDatas[i] = new PrizeItemData(PrizeItemData.PrizeType.Coin, signPrizeCoinDatas[i]);
        }

        day4Coin = transform.Find("InnerPanel/Days/Day4/Coin").gameObject;
        day4Skin = transform.Find("InnerPanel/Days/Day4/Skin").gameObject;

        day7Coin = transform.Find("InnerPanel/Days/Day7/Coin").gameObject;
        day7Skin = transform.Find("InnerPanel/Days/Day7/Skin").gameObject;

        // Day 4 stays a coin prize only while it is still ahead and its skin is already owned.
        // Once day 4 is past, or while the skin is locked, the day shows the skin.
        if (GameManager.instance.continuousSignCount < 4 && GameManager.instance.IsSkinUnlocked(signSkinNames[0]))
        {
            day4Coin.SetActive(true);
            day4Skin.SetActive(false);
        }
        else
        {
            day4Coin.SetActive(false);
            day4Skin.SetActive(true);
            prizeItemDatas[3] = new PrizeItemData(PrizeItemData.PrizeType.Skin, GameManager.instance.skins[signSkinNames[0]]);
        }

        // After the reset above, the count is always below 7 here. So day 7 is a coin prize
        // exactly when the second skin is already owned.
        if (GameManager.instance.continuousSignCount < 7 && GameManager.instance.IsSkinUnlocked(signSkinNames[1]))
        {
            day7Coin.SetActive(true);
            day7Skin.SetActive(false);
        }
        else
        {
            day7Coin.SetActive(false);
            day7Skin.SetActive(true);
            prizeItemDatas[6] = new PrizeItemData(PrizeItemData.PrizeType.Skin, GameManager.instance.skins[signSkinNames[1]]);
        }

        // Days before the count get the signed colors and check marks, and the rest get the
        // unsigned look. For example, a count of 3 marks days 1 to 3.
        int day = 0;
        for (; day < GameManager.instance.continuousSignCount; ++day)
        {
            dayBgs[day].color = itemBgColors[1];
            dayTitleBgs[day].color = itemTitleBgColors[1];
            daySigneds[day].gameObject.SetActive(true);
        }

        for (; day < 7; ++day)
        {
            dayBgs[day].color = itemBgColors[0];
            dayTitleBgs[day].color = itemTitleBgColors[0];
            daySigneds[day].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Caches the end panel views. Body images map in order, with Body1 at index 0.
    /// </summary>
    void InitEndPanel()
    {
        endPanel = transform.Find("Panel").gameObject;
        endSkin = transform.Find("Panel/EndPanel/Skin");
        endCoin = transform.Find("Panel/EndPanel/Coin");
        endTitleText = transform.Find("Panel/EndPanel/TitleBg/Text").GetComponent<Text>();
        endCoinText = transform.Find("Panel/EndPanel/Coin/Desc").GetComponent<Text>();
        endCoinImage = transform.Find("Panel/EndPanel/Coin/Image").GetComponent<Image>();

        for (int i = 0; i < 4; ++i)
        {
            endSkinBody[i] = transform.Find("Panel/EndPanel/Skin/Body" + (i + 1)).GetComponent<Image>();
        }

        endSkinHead = transform.Find("Panel/EndPanel/Skin/Head").GetComponent<Image>();
    }

    // Update is called once per frame
    void Update()
    {
        signText.text = string.Format(Localization.GetText("SignHint"), GameManager.instance.continuousSignCount);
    }

    /// <summary>
    /// Expects continuousSignCount to be between 1 and 7 after signing. The day at count - 1 is
    /// marked signed, and its prize is taken from prizeItemDatas, logged with the count and
    /// applied.
    /// </summary>
    public void OnSignedEnd()
    {
        dayBgs[GameManager.instance.continuousSignCount - 1].color = itemBgColors[1];
        dayTitleBgs[GameManager.instance.continuousSignCount - 1].color = itemTitleBgColors[1];
        daySigneds[GameManager.instance.continuousSignCount - 1].gameObject.SetActive(true);
        endPanel.SetActive(true);
        targetData = prizeItemDatas[GameManager.instance.continuousSignCount - 1];

		EzAnalytics.LogEvent ("Sign", GameManager.instance.continuousSignCount + "");

        endTitleText.text = string.Format(Localization.GetText("SignHint"), GameManager.instance.continuousSignCount);

        if (targetData.type == PrizeItemData.PrizeType.Coin)
        {
            GameManager.instance.GainCoins(targetData.coinItem.value, "Sign");
            endCoin.gameObject.SetActive(true);
            endSkin.gameObject.SetActive(false);
            // Coin prizes show as x followed by the amount, for example "x 100".
            endCoinText.text = "x " + targetData.coinItem.value;
            endCoinImage.sprite = targetData.coinItem.iamge;
        }
        else
        {
            // Skin prizes are unlocked and made current, and the four body sprites and the head
            // fill the preview.
            GameManager.instance.UnlockSkin(targetData.skinItem.name);
            GameManager.instance.SelectSkin(targetData.skinItem.name);
            endCoin.gameObject.SetActive(false);
            endSkin.gameObject.SetActive(true);

            for (int i = 0; i < 4; ++i)
            {
                endSkinBody[i].sprite = targetData.skinItem.GetBodySprite(i, 4);
                endSkinBody[i].SetNativeSize();
            }

            endSkinHead.sprite = targetData.skinItem.headSprite;
            endSkinHead.SetNativeSize();
        }

    }

}
