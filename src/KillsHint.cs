/*
 * A pooled floating kill label. Show sets its text and color and scales it up. OnScaledComplete
 * then drifts it upward while fading it, and OnComplete hands it back to NMBaseController. Awake
 * captures position, scale and the child's color so Reset can restore them before the label is
 * reused.
 */
using UnityEngine;
using UnityEngine.UI;

public class KillsHint : MonoBehaviour
{
    private Text text;
    private Text killText;

    private Color killTextColor;
    private Vector3 localScale;
    private Vector3 localPosition;

    void Awake()
    {
        text = GetComponent<Text>();
        killText = transform.Find("Kill").GetComponent<Text>();

        killTextColor = killText.color;
        localPosition = transform.localPosition;
        localScale = transform.localScale;

        Reset();
    }

    public void Reset()
    {
        transform.localPosition = localPosition;
        transform.localScale = localScale;
        killText.color = killTextColor;
    }

    public void Show(string label, Color color)
    {
        text.text = label;
        text.color = color;
        // iTween calls the "oncomplete" method by name, so these strings must match the public
        // methods below.
        iTween.ScaleTo(gameObject, iTween.Hash("scale", Vector3.one, "time", 0.5f, "easetype", iTween.EaseType.easeOutBack, "oncomplete", "OnScaledComplete"));
    }

    public void OnScaledComplete()
    {
        iTween.MoveBy(gameObject, iTween.Hash("y", 50f, "time", 0.5f, "easetype", iTween.EaseType.easeInOutSine));
        iTween.FadeTo(gameObject, iTween.Hash("alpha", 0, "time", 1, "oncomplete", "OnComplete"));
    }

    public void OnComplete()
    {
        NMBaseController.GetInstance().RecycleKillsHint(this);
    }
}
