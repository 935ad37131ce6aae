/*
 * Shows the activity rank as a number that counts up or down from the previous rank; a click opens
 * the rank panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class ActivityRank : MonoBehaviour
{
    public NumberText jumpingNumber;
    public Image bgImage;
    public Transform icon;

    public Color[] colors;

    public int rank
    {
        set
        {
            // A smaller number is a better rank. With lastRank 12 and value 8 this gives colors[0]
            // and an upright icon; an equal or worse rank gives colors[1] and the icon turned 180
            // degrees.
            if (GameManager.instance.lastRank > value)
            {
                bgImage.color = colors[0];
                icon.localEulerAngles = Vector3.zero;
            }
            else
            {
                bgImage.color = colors[1];
                icon.localEulerAngles = new Vector3(0, 0, 180);
            }

            jumpingNumber.Tween(GameManager.instance.lastRank,value);

            // Saved after the change so the next assignment compares against this rank.
            GameManager.instance.lastRank = value;
        }
    }

    void Start()
    {
        GetComponent<Button>().onClick.AddListener(() =>
        {
            GameManager.instance.OpenRank();
        });
    }

    void Update()
    {
    }
}
