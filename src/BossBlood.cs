/*
 * Health display that maps blood to a sprite. Values above sprites.Length are clamped, so with 5
 * sprites a value of 7 stores 5 and shows sprites[4].
 */
using UnityEngine;
using UnityEngine.UI;

public class BossBlood : MonoBehaviour {

    private Image image;
    private int _blood;
    public Sprite[] sprites;
    public int blood
    {
        get { return _blood; }
        set
        {
            // Looked up lazily because the setter can run before Start.
            if(image == null)
            {
                image = GetComponent<Image>();
            }
            if(value > sprites.Length)
            {
                value = sprites.Length;
            }
            _blood = value;
            // Zero or negative values are stored but leave the current sprite on screen.
            if(value > 0 && value <= sprites.Length)
            {
                image.sprite = sprites[value - 1];
            }
        }
    }
    
	// Use this for initialization
	void Start () {
		
	}

    private UnityEngine.UI.Image[] images;
	void Update () {

	}
}
