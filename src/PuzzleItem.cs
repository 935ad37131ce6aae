/*
 * One kind of puzzle piece picked up in this match: its sprite and how many.
 */
using UnityEngine;
using UnityEngine.UI;

public class PuzzleItem : MonoBehaviour
{
    public Image image;
    public Text countText;

    private int _count;

    public Sprite imageSprite
    {
        get { return image.sprite; }
        set { image.sprite = value; }
    }

    public int count
    {
        get { return _count; }
        set
        {
            _count = value;
            countText.text = "x" + value;
        }
    }
}
