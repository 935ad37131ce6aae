/*
 * Fills one skin category at start: for each skin that GameManager lists under this item's level,
 * it clones the SkinItem prefab under parent and assigns the skin, whose setter draws the tile.
 */
using UnityEngine;
using System.Collections.Generic;

public class SkinCategoryItem : MonoBehaviour
{

    // Use this for initialization
    public int level;
    public Transform parent;
    public SkinItem skinItemObj;
    void Start()
    {
        List<Skin> skins = GameManager.instance.levelSkins[level];
        foreach (Skin skin in skins)
        {
            SkinItem item = Instantiate(skinItemObj);
            item.transform.SetParent(parent, false);
            item.skin = skin;
        }
    }

    // Update is called once per frame
    void Update()
    {

    }
}
