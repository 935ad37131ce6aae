/*
 * One leaderboard row. It moves to a slot by rank, colors its texts by whether it belongs to the
 * player, and shows a top badge for high ranks. The Length text is optional.
 */
using UnityEngine;
using UnityEngine.UI;

public class Record : MonoBehaviour
{
    private RectTransform rectTransform;
    private Text nameText;
    private Text rankText;
    private Text scoreText;
    private Text lengthText;
    /// <summary>
    /// The row's initial local y, used as the spacing between rows.
    /// </summary>
    private float offsetY;
    public GameObject[] top;

	void Awake ()
	{
		rectTransform = GetComponent<RectTransform>();
        offsetY = rectTransform.localPosition.y;
        nameText = transform.Find("Name").GetComponent<Text>();
        rankText = transform.Find("Rank").GetComponent<Text>();
        scoreText = transform.Find("Score").GetComponent<Text>();

        if (transform.Find("Length") != null)
            lengthText = transform.Find("Length").GetComponent<Text>();
	}

    public void Init(string name, int rank, bool isPlayer)
    {
        // Rank 1 sits at y 0, and each lower rank steps down by offsetY. For example, offsetY -40
        // and rank 3 give y -80.
        rectTransform.localPosition = new Vector3(rectTransform.localPosition.x, offsetY * (rank - 1), rectTransform.localPosition.z);

        Color c = Color.white;
        if (!isPlayer)
        {
            c = new Color(0.1f, 0.1f, 0.1f, 1f);

            // Rows that are not the player's lose their Image, so only the player's row keeps its
            // background.
            Destroy(GetComponent<Image>());
        }

        nameText.color = c;
        rankText.color = c;
        scoreText.color = c;

        if (lengthText != null)
            lengthText.color = c;

        nameText.text = name;
    }

    public void UpdateRecord(int rank, int kills, int score, int length)
    {
        rectTransform.localPosition = new Vector3(rectTransform.localPosition.x, offsetY * (rank - 1), rectTransform.localPosition.z);

        rankText.text = rank.ToString();

        scoreText.text = score.ToString();
        if (lengthText != null)
            lengthText.text = length.ToString();

        // All badges are hidden first, then the one for this rank is shown. Rank must be at least
        // 1, and ranks beyond top.Length show no badge.
        for (int i = 0; i < top.Length; ++i)
        {
            top[i].SetActive(false);
        }

        if (rank <= top.Length)
        {
            top[rank - 1].SetActive(true);
        }
    }
}
