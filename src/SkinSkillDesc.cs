/*
 * Shows a pooled tooltip listing a skin's skills. Create reuses an instance from a static stack
 * shared by all tooltips, or instantiates the prefab under the Canvas. It then places the tooltip
 * up and left of the given point and assigns the skin. The skin setter recolours the background
 * and label by level and writes the text, and Recycle hides the instance and pushes it back.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SkinSkillDesc : MonoBehaviour {
    static Stack<SkinSkillDesc> itemPool;
    Skin _skin;

    public static SkinSkillDesc Create(Vector3 position, Skin skin) {
        SkinSkillDesc item = GetItem();
        if (item == null) {
            GameObject itemObj = GameObject.Instantiate<GameObject>(GameManager.instance.skinSkillDescPrefab);
            item = itemObj.GetComponent<SkinSkillDesc>();
            item.transform.SetParent(GameObject.Find("Canvas").transform, false);
        } else {
            item.gameObject.SetActive(true);
        }
        // The 5-unit offset each way is multiplied by the tooltip's world scale, so it follows
        // canvas scaling.
        item.transform.position = position + new Vector3(-5f * item.transform.lossyScale.x, 5f * item.transform.lossyScale.y, 0);
        item.skin = skin;
        return item;
    }

    static SkinSkillDesc GetItem() {
        if (itemPool == null || itemPool.Count == 0) {
            return null;
        }
        return itemPool.Pop();
    }

    public Skin skin {
        get {
            return _skin;
        }
        set {
            _skin = value;
            // _skin.level indexes both colour arrays directly.
            bgImage.color = GameManager.instance.skinLevelColors[_skin.level];
            text.color = GameManager.instance.skinLevelLabelColors[_skin.level];
            string s = string.Empty;
            // Each set bit in skillType adds one localized line, in the order speed, eat fast,
            // body consume, max length; with none of these bits set the label stays empty.
            if ((skin.skillType & (int)SkillType.SPEED) > 0) {
                if (!string.IsNullOrEmpty(s)) {
                    s += "\n";
                }
                s += Localization.GetText("SkinSkill0");
            }
            if ((skin.skillType & (int)SkillType.EAT_FAST) > 0) {
                if (!string.IsNullOrEmpty(s)) {
                    s += "\n";
                }
                s += Localization.GetText("SkinSkill1");
            }
            if ((skin.skillType & (int)SkillType.BODY_CONSUME) > 0) {
                if (!string.IsNullOrEmpty(s)) {
                    s += "\n";
                }
                s += Localization.GetText("SkinSkill2");
            }
            if ((skin.skillType & (int)SkillType.MAXLENGTH) > 0) {
                if (!string.IsNullOrEmpty(s)) {
                    s += "\n";
                }
                s += Localization.GetText("SkinSkill3");
            }
            text.text = s;
        }
    }

    Image bgImage;
    Text text;

    /// <summary>
    /// The skin setter writes to these cached components, so it depends on Awake having run first.
    /// </summary>
    void Awake() {
        bgImage = GetComponent<Image>();
        text = this.transform.Find("Text").GetComponent<Text>();
    }

    void Start() {
        
    }

    void Update() {
        
    }

    public void Recycle() {
        gameObject.SetActive(false);
        // The pool is created on the first recycle, so GetItem returns null until then.
        if (itemPool == null) {
            itemPool = new Stack<SkinSkillDesc>();
        }
        itemPool.Push(this);
    }
}
