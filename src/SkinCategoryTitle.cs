/*
 * Tab title for a skin category whose selected property sets its look. Selecting it colors the
 * text with textColors[1], shows the category's scroll view and passes 1 to NewA for the image
 * color. Deselecting it uses textColors[0], hides the view and passes 0.
 */
using UnityEngine;

public class SkinCategoryTitle : MonoBehaviour
{
    public UnityEngine.UI.Text text;
    public Color[] textColors;
    public GameObject scrollView;
	public UnityEngine.UI.Image image;
    private bool _selected;
    public bool selected { 
        get{
            return _selected;
        }
        set {
            _selected = value;
            if (_selected) {
                text.color = textColors[1];
                scrollView.SetActive(true);
                image.color = image.color.NewA(1.0f);
            } else {
                text.color = textColors[0];
                scrollView.SetActive(false);
                image.color = image.color.NewA(0.0f);
            }
        }
    }
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
