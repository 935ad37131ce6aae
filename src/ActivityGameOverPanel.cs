/*
 * Posts the player's length for the activity on start. When the reply arrives, a multiplier label
 * appears only if zoom exceeds 1 (zoom 2 shows "x2"), and the rank goes to ActivityRank.
 */
using UnityEngine;
using UnityEngine.UI;

public class ActivityGameOverPanel : GameOverPanel
{
    public Text zoomText;
    public ActivityRank activityRank;

    void Start()
    {
        GameManager.instance.PostActivityRank(NMBaseController.GetInstance().player.length, (zoom, rank) =>
        {
            if (zoom > 1)
            {
                zoomText.gameObject.SetActive(true);
                zoomText.text = "x" + zoom;
            }

            activityRank.gameObject.SetActive(true);
            activityRank.rank = rank;
        });
    }

    void Update()
    {
    }
}
