/*
 * While enabled, drains the fillAmount of its Image from 1 to 0 over time seconds. Each frame
 * onValueUpdate gets the share of time left (1 down to 0); at the end the tween disables itself
 * and raises onFinished. Enabling or Play starts it over; Stop halts it without onFinished.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class TweenFillAmount : MonoBehaviour
{
    [System.Serializable]
    public class ValueEvent : UnityEvent<float>
    {
    }

    public float time = 1;
    public ValueEvent onValueUpdate = new ValueEvent();
    public UnityEvent onFinished = new UnityEvent();

    private Image image;
    private float elapsed;

    void Awake()
    {
        image = GetComponent<Image>();
    }

    void OnEnable()
    {
        elapsed = 0;
    }

    void Update()
    {
        elapsed = Mathf.Min(elapsed + Time.deltaTime, time);
        float value = time > 0 ? 1 - elapsed / time : 0;
        image.fillAmount = value;
        onValueUpdate.Invoke(value);
        if (enabled && elapsed >= time)
        {
            enabled = false;
            onFinished.Invoke();
        }
    }

    public void Play()
    {
        elapsed = 0;
        enabled = true;
    }

    public void Stop()
    {
        enabled = false;
    }
}
