/*
 * Animates an integer label. Setting target computes a per-second rate from the current value and
 * duration. Update steps the float value by that rate, snaps it onto the target once passed,
 * raises onChanged and writes the value through format. Reset jumps with no animation.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

[System.Serializable]
public class NumberChangedEvent : UnityEvent
{
}

public class NumberText : MonoBehaviour
{
    private Text _text;

    private float _number;

    private int _target;

    private float delta;

    /// <summary>
    /// Format of text
    /// </summary>
    public string format = "{0}";

    /// <summary>
    /// Tween time
    /// </summary>
    public float duration = 1;

    /// <summary>
    /// An event that is invoked when number changed
    /// </summary>
    public NumberChangedEvent onChanged;

    #region Text
    public string text
    {
        get
        {
            return _text.text;
        }
        set
        {
            _text.text = value;
        }
    }
    #endregion

    #region Number
    public int number
    {
        get
        {
            return Mathf.RoundToInt(_number);
        }
        set
        {
            _number = value;
        }
    }
    #endregion

    #region Target
    public int target
    {
        get
        {
            return _target;
        }
        set
        {
            _target = value;
            // The rate covers the gap in duration seconds; going from 0 to 50 with duration 1
            // gives 50 per second.
            delta = (_target - number) / duration;
        }
    }
    #endregion

    void Awake()
    {
        _text = GetComponent<Text>();
        Reset();
    }

    void Update()
    {
        // Compares the raw float, so stepping stops once the value has snapped to target.
        if (_number != target)
        {
            _number += delta * Time.deltaTime;
            if (delta > 0 && _number >= target)
            {
                number = target;
                if (onChanged != null)
                {
                    onChanged.Invoke();
                }
            }
            else if (delta < 0 && _number <= target)
            {
                number = target;
                if (onChanged != null)
                {
                    onChanged.Invoke();
                }
            }
        }
        text = string.Format(format, number);
    }

    public void Reset(int v = 0)
    {
        // number is assigned first, so the target setter computes a delta of zero and nothing
        // animates.
        target = number = v;
    }

    public void Tween(int to)
    {
        // An equal value would give a zero rate and never reach the snap branch, so onChanged is
        // raised here instead.
        if (number == to)
        {
            if (onChanged != null)
            {
                onChanged.Invoke();
            }
        }
        else
        {
            target = to;
        }
    }

    public void Tween(int from, int to)
    {
        Reset(from);
        Tween(to);
    }
}
