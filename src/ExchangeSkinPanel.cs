/*
 * Adds an exchange item for every puzzle skin not yet unlocked. The share button opens the share
 * panel by its name.
 */
using UnityEngine;

public class ExchangeSkinPanel : Panel
{
    public Transform skinParent;
    public PieceExchangeItem item;

    void Start()
    {
        foreach(var skin in GameManager.instance.puzzleSkins)
        {
            if(!GameManager.instance.IsSkinUnlocked(skin.name))
            {
                var obj = Instantiate(item);
                obj.transform.SetParent(skinParent, false);
                obj.skinName = skin.name;
            }
        }

    }

    void Update()
    {

    }

    public void OnShareClick()
    {
        Panel.Open("ShareVirusPiecePanel", null);
    }
}
