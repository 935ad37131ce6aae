/*
 * Shows an activity reward and rank and swaps a decorative image every half second. Claiming the
 * reward reveals the result panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class ActivityRewardPanel : Panel
{
    public GameObject resulePanel;
    public Text rankText;
    public Text coinText;
    public Text rewardText;
    public Image image;
    public Sprite[] sprites;
    int index = 1;

    public int reward
    {
        set
        {
            coinText.text = value + "";
            rewardText.text = "x " + value;
        }
    }

    public int rank
    {
        set
        {
            rankText.text = value + "";
        }
    }

    void Start()
    {
        InvokeRepeating("ChangeImage", 0.5f, 0.5f);
    }

    void Update()
    {

    }

    public void ChangeImage()
    {
       
        // index starts at 1, so with three sprites the ticks show sprites[2], then sprites[0],
        // then sprites[1], and so on.
        index++;
        index %= sprites.Length;
        image.sprite = sprites[index];
    }

    public void OnGetClick()
    {
        resulePanel.SetActive(true);
    }

}
