/*
 * A puzzle skin in the exchange panel with the pieces owned out of the pieces needed. A press
 * exchanges the pieces for the skin when there are enough, else opens NotEnoughPiece.
 */
using UnityEngine;
using UnityEngine.UI;

public class PieceExchangeItem : MonoBehaviour
{
    public string skiname;
    public Image image;
    public Text pieceText;

    void Start()
    {
        image.sprite = GameManager.instance.skinSprites[skiname + "_puzzle"];
        GetComponent<Button>().onClick.AddListener(OnClick);
    }

    void Update()
    {
        pieceText.text = GameManager.instance.PuzzleCount(skiname) + "/" + GameManager.instance.skins[skiname].piece;
    }

    public void OnClick()
    {
        int piece = GameManager.instance.skins[skiname].piece;
        if (GameManager.instance.PuzzleCount(skiname) >= piece)
        {
            GameManager.instance.IncreasePuzzle(skiname, -piece);
            GameManager.instance.ExchangeSKin(skiname);
            Destroy(gameObject);
        }
        else
        {
            Panel.Open("NotEnoughPiece");
        }
    }
}
