/*
 * Shop entry for one skill. Create clones a template item under the same parent and sets its
 * index. Start then fills the entry from GameManager.skillConfigs[index], offsets it horizontally
 * by index and wires the click handler. A click selects an unlocked skill and otherwise tries a
 * coin purchase; if that fails, skill 2 starts an in-app purchase and any other skill opens the
 * not-enough-coin panel. Update shows the coin, cover, selected or already-owned overlay each
 * frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class SkillItem : MonoBehaviour
{
    int index;

    GameObject coin;
    GameObject selected;
    GameObject cover;
	GameObject hasOwn;

    Button button;

    /// <summary>
    /// index is set here, before Start reads it; Instantiate runs Awake right away but defers
    /// Start.
    /// </summary>
    public static SkillItem Create(GameObject firstItem, int index)
    {
        GameObject go = Instantiate(firstItem);
        go.transform.SetParent(firstItem.transform.parent, false);
        SkillItem item = go.GetComponent<SkillItem>();
        item.index = index;
        return item;
    }

    // Use this for initialization
    void Start()
    {
        GameManager.SkillConfig config = GameManager.instance.skillConfigs[index];
        gameObject.name = config.name;
        transform.Find("Icon").GetComponent<UnityEngine.UI.Image>().sprite = config.icon;
        transform.Find("Icon/Name").GetComponent<UnityEngine.UI.Text>().text = Localization.GetText("Skill" + index);
        transform.Find("Coin/Cost/Text").GetComponent<UnityEngine.UI.Text>().text = config.cost.ToString();
		transform.Find("HasOwn/Text").GetComponent<UnityEngine.UI.Text>().text = Localization.GetText("ALREADYHAVE");
        // The offset is relative to the template's own position. For example, with a width of 200,
        // index 2 places the item 400 units to the right of the template.
        float posX = transform.localPosition.x + (index * GameManager.instance.skillItemWidth);
        transform.localPosition = new Vector3(posX, transform.localPosition.y, transform.localPosition.z);
        coin = transform.Find("Coin").gameObject;
        selected = transform.Find("Selected").gameObject;
        cover = transform.Find("Cover").gameObject;
		hasOwn = transform.Find("HasOwn").gameObject;
        // The Price child is shown only for skill 2, the skill that can be bought through the
        // in-app purchase below.
        transform.Find("Coin/Price").gameObject.SetActive((index == 2));
        button = GetComponent<UnityEngine.UI.Button>();
        button.onClick.AddListener(() =>
        {
            if (GameManager.instance.IsSkillUnlocked(index))
            {
                EzAnalytics.LogEvent("Shop", "Select", "Skill" + index, 0);
                GameManager.instance.SelectSkill(index);
            }
            else if(GameManager.instance.BuySkill(index))
            {
                EzAnalytics.LogEvent("Shop", "Buy", "Skill" + index, 0);
            } else if(index == 2)
            {
                // The button stays disabled while the purchase runs and is re-enabled only by the
                // second callback, which receives the product and failure reason.
                button.interactable = false;
                GameManager.instance.PurchaseProduct(1, null, (UnityEngine.Purchasing.Product _, UnityEngine.Purchasing.PurchaseFailureReason __) =>
                {
                    button.interactable = true;
                });
            }
            else
            {
                Debug.Log("Not enough coins");
                EzAnalytics.LogEvent("Shop", "Earn", "Skill" + index, 0);
                GameManager.instance.OpenNotEnoughCoin();
            }
        });
    }

    // Update is called once per frame
    void Update()
    {
        // One overlay set per state: a locked skill shows the coin and cover, the selected skill
        // shows Selected, and an owned but unselected skill shows HasOwn.
        if (!GameManager.instance.IsSkillUnlocked(index))
        {
            coin.SetActive(true);
            selected.SetActive(false);
            cover.SetActive(true);
			hasOwn.SetActive(false);
        }
        else if (GameManager.instance.IsSkillSelected(index))
        {
            coin.SetActive(false);
            selected.SetActive(true);
            cover.SetActive(false);
			hasOwn.SetActive(false);
        }
        else
        {
            coin.SetActive(false);
            selected.SetActive(false);
            cover.SetActive(false);
			hasOwn.SetActive(true);
        }
    }
}
