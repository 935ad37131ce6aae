/*
 * Recolors the child Text every frame from the Toggle state, using textColor[1] when on and
 * textColor[0] when off, so textColor needs at least two entries.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopToggleItem : MonoBehaviour
{
	public Color[] textColor;
    private Text text;
    private Toggle toggle;
	void Start ()
    {
            text = transform.Find("Text").GetComponent<Text>();
            toggle = GetComponent<Toggle>();
	}
	
	void Update ()
    {
        if (toggle.isOn)
        {
            text.color = textColor[1];
        }
        else
        {
            text.color = textColor[0];
        }
	}
}
