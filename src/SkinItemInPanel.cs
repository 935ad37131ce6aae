/*
 * Renders one entry of a horizontal skin carousel. Create clones the template entry under the same
 * parent and gives it a config index. Start draws that skin's sprites once. Update redraws the
 * lock cover every frame and scales the entry by its distance from the screen's horizontal centre.
 */
#define NEW_RELEASE
#define __DEBUG__
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SkinItemInPanel : MonoBehaviour {
    private int index;
    private Transform skinTransform;
    private Transform randomTransform;
    private GameObject cover;

    /// <summary>
    /// The clone keeps the template's parent, so it joins the same layout; the template itself
    /// never passes through here and keeps index 0.
    /// </summary>
    public static SkinItemInPanel Create(GameObject firstItem, int index) {
        GameObject go = GameObject.Instantiate(firstItem);
        go.transform.SetParent(firstItem.transform.parent, false);
        SkinItemInPanel item = go.GetComponent<SkinItemInPanel>();
        item.index = index;
        return item;
    }

    void Start() {
        Transform panelTransform = transform.Find("Panel");
        skinTransform = panelTransform.Find("Skin");
        randomTransform = panelTransform.Find("Random");
        cover = panelTransform.Find("Cover").gameObject;  

        // Renames this GameObject to the skin's config name, which Update reads for the unlock
        // check.
        name = GameManager.instance.skinConfigs[index].name;
        Skin skin = GameManager.instance.skins[name];
        if (skin.IsRandom()) {
            skinTransform.gameObject.SetActive(false);
            randomTransform.gameObject.SetActive(true);
        } else {
            skinTransform.gameObject.SetActive(true);
            randomTransform.gameObject.SetActive(false);
            // The last child takes the head, and the remaining children, walked backwards, take
            // body segments 0, 1, 2 and so on.
            int i = skinTransform.childCount - 1;
            Image head = skinTransform.GetChild(i--).GetComponent<Image>();
            head.sprite = skin.headSprite;
            head.SetNativeSize();
            head.transform.localScale = head.transform.localScale.ScaleXY(0.5f, 0.5f);
            int j = 0;
            while (i >= 0) {
                Image img = skinTransform.GetChild(i).GetComponent<Image>();
                img.sprite = skin.GetBodySprite(j, skinTransform.childCount - 1);
                img.SetNativeSize();
                img.transform.localScale = img.transform.localScale.ScaleXY(0.5f, 0.5f);
                --i;
                ++j;
            }
        }
    }

    void Update() {
        cover.SetActive(!GameManager.instance.IsSkinUnlocked(name));
        float offsetX = Mathf.Abs(Screen.width / 2 - transform.position.x);
        // Scale is 1.35 at the centre and 1.0 at 150 scaled units away; offset 75 at lossyScale 1
        // gives 1.175, floored at 0.8.
        float scale = 1f + 0.35f * (1f - offsetX / (150f * transform.lossyScale.x));
        scale = scale < 0.8f ? 0.8f : scale;
        if (!GameManager.instance.activityOpen) {
            // While the activity is closed, the peak is 1.5 and the floor 1.
            scale = 1f + 0.5f * (1f - offsetX / (150f * transform.lossyScale.x));
            scale = scale < 1f ? 1f : scale;
        }
        this.transform.localScale = transform.localScale.NewXY(scale, scale);
    }
}
