/*
 * While enabled, waits delay seconds, then moves its transform from where it stands to the local
 * position to over time seconds, and disables itself.
 */
using UnityEngine;

public class TweenPosition : MonoBehaviour
{
    public float delay;
    public float time = 0.4f;
    public Vector3 to;

    private Vector3 from;
    private float elapsed;

    void OnEnable()
    {
        elapsed = 0;
        from = transform.localPosition;
    }

    void Update()
    {
        elapsed += Time.deltaTime;
        float t = time > 0 ? Mathf.Clamp01((elapsed - delay) / time) : 1;
        if (elapsed >= delay)
        {
            transform.localPosition = Vector3.Lerp(from, to, t);
        }
        if (t >= 1)
        {
            enabled = false;
        }
    }
}
