/*
 * The button is found by the path InnerPanel/Button; it opens the share panel and closes this one.
 */
using UnityEngine;
using UnityEngine.UI;

public class NotEnoughPiecePanel : Panel
{
    Button button;

    void Start()
    {
        button = transform.Find("InnerPanel/Button").GetComponent<Button>();
        button.onClick.AddListener(()=>
        {
            Panel.Open("ShareVirusPiecePanel", null);
            this.Close();
        });
    }
}
