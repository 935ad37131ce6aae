/*
 * A puzzle skin in the exchange panel with the pieces owned out of the pieces needed. A press
 * exchanges the pieces for the skin when there are enough, else opens NotEnoughPiece.
 */
using UnityEngine;
using UnityEngine.UI;

public class PieceExchangeItem : MonoBehaviour
{
    public string skinName;
    public Image image;
    public Text pieceText;

    void Start()
    {
        image.sprite = GameManager.instance.skinSprites[skinName + "_puzzle"];
        GetComponent<Button>().onClick.AddListener(OnClick);
    }

    void Update()
    {
        pieceText.text = GameManager.instance.PuzzleCount(skinName) + "/" + GameManager.instance.skins[skinName].piece;
    }

    public void OnClick()
    {
        int piece = GameManager.instance.skins[skinName].piece;
        if (GameManager.instance.PuzzleCount(skinName) >= piece)
        {
            GameManager.instance.IncreasePuzzle(skinName, -piece);
            GameManager.instance.ExchangeSkin(skinName);
            Destroy(gameObject);
        }
        else
        {
            Panel.Open("NotEnoughPiece");
        }
    }
}
