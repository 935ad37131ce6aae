/*
 * Requests the activity leaderboard on start and shows the loading object until a callback
 * returns. Success fills the rows and the player's own row; failure shows the error object.
 */
using UnityEngine;
using UnityEngine.UI;

public class ActivityRankPanel : Panel
{
    public ActivityRankItem itemObj;
    public Transform itemParent;
    public GameObject contentObj;
    public GameObject loadingObj;
    public GameObject errorObj;
    public Text selfRank;
    public Text selfName;
    public Text selfLength;


    void Start()
    {
        loadingObj.SetActive(true);
        GameManager.instance.GetActivityRank((rank,infos) =>
        {
            loadingObj.SetActive(false);
            contentObj.SetActive(true);

            for (int i = 0; i < infos.Count; i++)
            {
                var item = Instantiate(itemObj);
                item.transform.SetParent(itemParent, false);
                // Rows are numbered by list position, so infos[0] is shown as rank 1.
                item.rank = i + 1;
                item.userName = infos[i].nick;
                item.length = infos[i].length + "";
            }

            // A rank of -1 means the player is not on the board and is shown as the localized
            // NORank text.
            if(rank == -1)
            {
                selfRank.text = Localization.GetText("NORank");
            }
            else
            {
                selfRank.text = rank + "";
            }
            selfName.text = GameManager.instance.playerName;
            selfLength.text = GameManager.instance.allLength + "";
        }, () =>
        {
            loadingObj.SetActive(false);
            errorObj.SetActive(true);
        });
    }

    void Update()
    {

    }
}
