/*
 * Results screen for the survival mode, where all the work happens when rank is assigned: it sets
 * the win or lose styling, logs analytics, fills the rank and kill texts and pays out the coin
 * reward. Rank 1 uses index 0 of the sprite and color arrays and reveals the win banner and coin
 * effect one after the other, while every other rank uses index 1. The buttons load the home or
 * lobby scene, or share the app.
 */
using UnityEngine;
using UnityEngine.UI;

public class NMGameOverPanel : Panel
{
    public Text titleText;
    public Text rankTextTitle;
    public Text killText;
    public Image chickenImage;
    public Image titleBg;
    public Text rewardText;
    public GameObject winObj;
    public GameObject winCoin;
    /// <summary>
    /// Coin reward by rank, where rewards[0] is for rank 1 and ranks beyond the array's length earn
    /// nothing.
    /// </summary>
    public int[] rewards;

    public Sprite[] sprites;
    public Color[] colors;
    public Color[] titleColors;
    public Color[] randkColors;

    int _rank = 0;
    public int rank
    {
        get { return _rank; }
        set
        {
            _rank = value;

            EzAnalytics.LogEvent("GameOver", "Rank", "" + value, 0);

            if (value == 1)
            {
                titleText.text = Localization.GetText("NMGameSuccess");
                chickenImage.sprite = sprites[0];
                titleBg.color = colors[0];
                titleText.color = titleColors[0];
                rankTextTitle.color = randkColors[0];
                EzAnalytics.LogEvent("NMGameOver", "Success", "", 0);

                Invoke("ShowWin", 0.5f);
                Invoke("ShowWinCoin", 1.5f);
            }
            else
            {
                titleText.text = Localization.GetText("NMGameFail");
                chickenImage.sprite = sprites[1];
                titleBg.color = colors[1];
                titleText.color = titleColors[1];
                rankTextTitle.color = randkColors[1];
                EzAnalytics.LogEvent("NMGameOver", "Fail", "", 0);
            }
            rankTextTitle.text = string.Format(Localization.GetText("NMRank"), value);
            killText.text = "" + NMBaseController.GetInstance().player.kills;
            int coin = 0;
            // Example: with three rewards, rank 3 pays rewards[2] and rank 4 pays 0.
            if (value <= rewards.Length)
            {
                coin = rewards[value - 1];
            }
            rewardText.text = coin + "";
            // Coins are granted on every assignment, so setting rank twice pays twice.
            GameManager.instance.GainCoins(coin, "NewMode");
        }
    }

    // Use this for initialization
    void Start()
    {

    }
	
	// Update is called once per frame
	void Update () {
		
	}

    public void ShowWin()
    {
        winObj.SetActive(true);
    }

    public void ShowWinCoin()
    {
        winCoin.SetActive(true);
    }

    public void OnBack()
    {
        GameManager.instance.LoadScene("Home");
    }

    public void OnReplay()
    {
        GameManager.instance.LoadScene("Match");
    }

    public void OnShare()
    {
        GameManager.instance.ShareApp();
    }
}
