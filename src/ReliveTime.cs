using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

/// <summary>
/// Countdown for reviving. A fill tween drives the label down from its duration in whole seconds.
/// When the tween completes, closeEvent fires unless SetStop was called.
/// </summary>
public class ReliveTime : MonoBehaviour
{
    public UnityEvent closeEvent;

    private Text timeText;
    private TweenFillAmount tween;
    private float currentTime;
    private bool stopped;

    // Use this for initialization
    void Start()
    {
        timeText = transform.Find("Text").GetComponent<Text>();
        tween = transform.Find("Circle").GetComponent<TweenFillAmount>();
        currentTime = tween.time;
        timeText.text = currentTime + "";
        tween.onValueUpdate.AddListener(delegate(float time)
        {
            // Once stopped, the next value update halts the tween.
            if (stopped)
            {
                tween.Stop();
            }
            else if (tween.time * time - (currentTime - 1) < 0.01f)
            {
                --currentTime;
                timeText.text = currentTime + "";

            }
        }
        );
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void OnTweenComplete()
    {
        if(!stopped)
            closeEvent.Invoke();
    }

    public void SetStop()
    {
        stopped = true;
    }
}
