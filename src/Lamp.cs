/*
 * Scrolling text banner. An endless linear iTween value from 0 to 1 over time seconds drives the
 * scrollbar, and text writes the same string to both labels.
 */
using UnityEngine;
using UnityEngine.UI;

public class Lamp : MonoBehaviour
{
    public Text text1, text2;
    public Scrollbar scrollbar;
    public float time;

    public string text
    {
        set
        {
            text1.text = value;
            text2.text = value;
        }
    }

    void Start()
    {
        iTween.ValueTo(gameObject, iTween.Hash(
                 "from", 0,
                 "to", 1,
                 "time", time,
                 "easetype", iTween.EaseType.linear,
                 "looptype", iTween.LoopType.loop,
                 "onupdate", "OnValueUpdate"
                 ));
    }

    void Update()
    {

    }

    /// <summary>
    /// iTween calls this by the name given in onupdate, so the two must match.
    /// </summary>
    public void OnValueUpdate(float value)
    {
        scrollbar.value = value;
    }
}
