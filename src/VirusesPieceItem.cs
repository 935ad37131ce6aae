/*
 * One pending piece message: the skin's piece sprite and the number of pieces. tweenMove flies it
 * away when the pieces are claimed, so it waits disabled until then.
 */
using UnityEngine;
using UnityEngine.UI;

public class VirusesPieceItem : MonoBehaviour
{
    public Image image;
    public Text numberText;
    public TweenPosition tweenMove;

    private string _skinName;
    private int _number;

    public string skinName
    {
        get { return _skinName; }
        set
        {
            _skinName = value;
            Sprite sprite;
            if (value != null && GameManager.instance.skinSprites.TryGetValue(value + "_puzzle", out sprite))
            {
                image.sprite = sprite;
            }
        }
    }

    public int number
    {
        get { return _number; }
        set
        {
            _number = value;
            numberText.text = "x" + value;
        }
    }

    void Awake()
    {
        tweenMove.enabled = false;
    }
}
