/*
 * Self-removing message popup. ShowMessage gets an instance from ToastManager, then Show sets the
 * text, slides it up 30 scaled units and fades it in over 0.5 s. After that OnShowComplete fades
 * it out over 1 s and OnComplete destroys the object.
 */
using UnityEngine;
using UnityEngine.UI;

public class Toast : MonoBehaviour
{
    private Image bg;
    private Text text;
    private Vector3 localPosition;
    void Awake()
    {
        this.bg = this.GetComponent<Image>();
        this.text = this.GetComponentInChildren<Text>();
        this.localPosition = this.transform.localPosition;
    }

    public void Reset()
    {
        this.transform.localPosition = this.localPosition;
    }

    public static void ShowMessage(string message)
    {
        Toast toast = ToastManager.GetInstance().Create();
        toast.Show(message);
    }

    public void Show(string message)
    {
        this.text.text = message;

        iTween.MoveBy(this.gameObject, iTween.Hash("y", 30 * this.transform.lossyScale.y, "time", 0.5f, "space", Space.World, "easetype", iTween.EaseType.easeInOutSine));
        // iTween calls OnAlphaUpdate and OnShowComplete by their string names, so renaming either
        // method silently stops the fade.
        iTween.ValueTo(this.gameObject, iTween.Hash("from", 0f, "to", 1f, "time", 0.5f, "onupdate", "OnAlphaUpdate", "oncomplete", "OnShowComplete"));
    }

    public void OnAlphaUpdate(float alpha)
    {
        // The background reaches at most a quarter of full opacity while the text reaches full.
        this.bg.color = new Color(this.bg.color.r, this.bg.color.g, this.bg.color.b, alpha / 4);
        this.text.color = new Color(this.text.color.r, this.text.color.g, this.text.color.b, alpha);
    }

    public void OnShowComplete()
    {
        iTween.ValueTo(this.gameObject, iTween.Hash("from", 1f, "to", 0f, "time", 1f, "onupdate", "OnAlphaUpdate", "oncomplete", "OnComplete"));
    }

    public void OnComplete()
    {
        Destroy(this.gameObject);
    }
}
