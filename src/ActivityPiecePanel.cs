/*
 * Builds one item per pending piece in GameManager.pieceMessage. Claiming credits each count to
 * its skin, empties the list, staggers the items' move tweens and then closes the panel.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class ActivityPiecePanel : Panel
{
    public VirusesPieceItem itemObj;
    public Transform itemParent;

    public Button getButton;

    private List<VirusesPieceItem> items = new List<VirusesPieceItem>();

    void Start()
    {
        if (GameManager.instance.pieceMessage != null)
        {
            for(int i = 0;i< GameManager.instance.pieceMessage.Count;i++)
            {
                var item = Instantiate(itemObj);
                item.transform.SetParent(itemParent, false);
                item.skinName = GameManager.instance.pieceMessage[i].name;
                item.number = GameManager.instance.pieceMessage[i].num;

                items.Add(item);
            }
        }
    }

    void Update()
    {

    }

    public void OnGetClick()
    {
        // Disabled first, so a second tap cannot credit the same pieces twice.
        getButton.interactable = false;

        if (items.Count <= 0)
        {
            this.Close();
            return;
        }

        if (HomeController.GetInstance() != null)
        {
            HomeController.GetInstance().HideMessage();
        }

        GameManager.instance.ClearPiece();
        for (int i = 0; i < GameManager.instance.pieceMessage.Count; i++)
        {
            GameManager.instance.IncreasePuzzle(GameManager.instance.pieceMessage[i].name, GameManager.instance.pieceMessage[i].num);
        }
        GameManager.instance.pieceMessage.Clear();
        // A null list makes Start of any later panel build no items.
        GameManager.instance.pieceMessage = null;

        for(int i =0;i<items.Count;i++)
        {
            // Each tween starts 0.4 s after the previous one. With 3 items the delays are 0, 0.4
            // and 0.8 s, and the panel closes at 1.2 s.
            items[i].tweenMove.delay = i * 0.4f;
            items[i].tweenMove.enabled = true;
        }

        Invoke("Close", items.Count * 0.4f);
    }
}
