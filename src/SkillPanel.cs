/*
 * Fills the skill shop row at start. The panel's first child stays as the entry for skill 0, one
 * clone is created for each further skill config, and the panel widens by skillItemWidth per clone
 * so all entries fit.
 */
using UnityEngine;
using UnityEngine.UI;

public class SkillPanel : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {
        RectTransform panelRect = GetComponent<RectTransform>();
        GameObject firstItem = panelRect.GetChild(0).gameObject;
        float panelWidth = panelRect.sizeDelta.x;
        for (int i = 1; i < GameManager.instance.skillConfigs.Length; i++)
        {
            SkillItem.Create(firstItem, i);
            panelWidth += GameManager.instance.skillItemWidth;
        }
        panelRect.sizeDelta = new Vector2(panelWidth, panelRect.sizeDelta.y);
    }
}
