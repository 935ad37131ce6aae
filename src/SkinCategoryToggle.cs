/*
 * Keeps one category title selected: Start selects the first and deselects the rest, and
 * OnTitleClick moves the selection to the clicked index.
 */
using UnityEngine;

public class SkinCategoryToggle : MonoBehaviour
{
    public SkinCategoryTitle[] titles;
    private SkinCategoryTitle current;
    // Use this for initialization
    void Start()
    {
        current = titles[0];
        current.selected = true;
        for (int i = 0; i < titles.Length; i++)
        {
            if(i != 0)
            {
                titles[i].selected = false;
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// index must lie within titles; a click on the current title changes nothing, and otherwise
    /// the old title is deselected before the new one.
    /// </summary>
    public void OnTitleClick(int index)
    {
        if (titles[index] != current)
        {
            current.selected = false;
            current = titles[index];
            current.selected = true;
        }
    }
}
