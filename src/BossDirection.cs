/*
 * Puts a pointer on the padded screen edge in the direction of angle and rotates the direction
 * child to match.
 */
using UnityEngine;

public class BossDirection : MonoBehaviour
{
    public Transform direction;
    public float innerPadding = 35;

    private float width, height;
    private float angle1, angle2;

    public float angle { get; set; }

    void Awake()
    {

    }

    void Start()
    {
        width = Screen.width / transform.lossyScale.x / 2;
        height = Screen.height / transform.lossyScale.y / 2;
        width -= innerPadding;
        height -= innerPadding;
        // angle1 is the corner angle of the padded half screen. Width 400 and height 300 give
        // about 36.87 degrees, which makes angle2 about 143.13.
        angle1 = Mathf.Rad2Deg * Mathf.Atan(height / width);
        angle2 = 180 - angle1;
    }

    // Update is called once per frame
    void Update()
    {
        angle = GameUtil.NormalizeAngle(angle);
        direction.localEulerAngles = new Vector3(0, 0, angle);

        float x = 0, y = 0;
        if(angle < -angle2)
        {
            x = -width;
        }
        else if (angle >= -angle2 && angle <= -angle1)
        {
            y = -height;
        }
        else if (angle > -angle1 && angle < angle1)
        {
            x = width;
        }
        else if(angle >= angle1 && angle <= angle2)
        {
            y = height;
        }
        else if(angle > angle2)
        {
            x = -width;
        }

        // The chosen edge fixes one coordinate and tan gives the other. At 20 degrees with width
        // 400, x is 400 and y is about 145.6.
        if(x == 0)
        {
            x = y / Mathf.Tan(angle * Mathf.Deg2Rad);
        }
        else
        {
            y = x * Mathf.Tan(angle * Mathf.Deg2Rad);
        }

        transform.localPosition = new Vector2(x, y);
    }
}
