/*
 * Two-page activity view. The scrollbar rests at 0 or 1, and scrollbarValue remembers the selected
 * page. Drag end either switches page or snaps back. NewA gives the selected title alpha 1 and the
 * other the alpha field.
 */
using UnityEngine;
using UnityEngine.UI;

public class ActivityScrollview : MonoBehaviour
{
    public Sprite[] titleBgs;
    public Image titleBg;
    public Text titleText1;
    public Text titleText2;
    public Scrollbar scrollbar;

    bool dragging;
    int scrollbarValue;

    public float alpha = 0.5f;
    void Start()
    {
        SetSelected(0);
    }

    void Update()
    {

    }

    public void OnDragStart()
    {
        dragging = true;
    }

    public void OnDragEnd()
    {
        dragging = false;

        // A drag counts only past 0.1 of the bar. On page 0, releasing at 0.15 selects page 1,
        // while releasing at 0.08 snaps back to 0.
        if (scrollbar.value - scrollbarValue > 0.1f)
        {
            SetSelected(1);
        }
        else if (scrollbarValue - scrollbar.value > 0.1f)
        {
            SetSelected(0);
        }
        else
        {
            scrollbar.value = scrollbarValue;
        }
    }

    /// <summary>
    /// Any index other than 0 selects page 1.
    /// </summary>
    public void SetSelected(int index)
    {
        if (index == 0)
        {
            scrollbar.value = 0;
            scrollbarValue = 0;
            titleText1.color = titleText1.color.NewA(1);
            titleText2.color = titleText2.color.NewA(alpha);
            titleBg.sprite = titleBgs[0];
        }
        else
        {
            scrollbar.value = 1;
            scrollbarValue =1;
            titleText1.color = titleText1.color.NewA(alpha);
            titleText2.color = titleText2.color.NewA(1);
            titleBg.sprite = titleBgs[1];
        }
    }

    public void OpenExchangePanel()
    {
        GameManager.instance.OpenExchangePanel();
    }

    public void OpenRank()
    {
        GameManager.instance.OpenRank();
    }
}
