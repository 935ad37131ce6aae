/*
 * Shop tile for one skin. Awake caches the tile's child images and texts by fixed paths and wires
 * the click handler. The skin setter colors the tile and rebuilds its preview from the skin's
 * sprites, and Update shows the price, cover or selected overlay from GameManager's unlock and
 * selection state. Puzzle skins (type 3) use puzzle colors and show collected pieces instead of a
 * level label. The setter uses fields that Awake fills, so skin must be assigned after Awake,
 * which Instantiate ensures.
 */
using UnityEngine;
using UnityEngine.UI;

public class SkinItem : MonoBehaviour
{
    Transform skinTransform;
    GameObject marker;
    GameObject selected;
    Image bgImage;
    Image labelBgImage;
    Image coinBgImage;
    Image pieceBgImage;
    Image descBgImage;
    Image dotImage;

    Text labelText;
    Text coinText;
    Text pieceText;

    SkinSkillDesc skinSkillDesc;

    private Skin _skin;
    public Skin skin
    {
        get
        {
            return _skin;
        }
        set
        {
            // Assigning a skin redraws the tile at once; value must not be null.
            _skin = value;
            this.descBgImage.gameObject.SetActive(value.skillType > 0);
            // Type 3 skins get the puzzle background sprite, the puzzle colors and a pieces
            // counter such as "2/5" when two of five pieces are collected; other skins are colored
            // by level and labeled with the localized level text.
            if (value.type == 3)
            {
                bgImage.sprite = GameManager.instance.skinPuzzleSprite;
                descBgImage.color =
                labelBgImage.color =
                pieceBgImage.color =
                coinBgImage.color = GameManager.instance.skinPuzzleColor;
                pieceText.color =
                coinText.color =
                dotImage.color =
                labelText.color = GameManager.instance.skinPuzzleTextColor;
                pieceText.text = GameManager.instance.PuzzleCount(skin.name) + "/" + value.piece;
            }
            else
            {
                descBgImage.color =
                this.bgImage.color =
                this.coinBgImage.color =
                this.pieceBgImage.color =
                this.labelBgImage.color = GameManager.instance.skinLevelColors[value.level];
                labelText.color =
                dotImage.color =
                coinText.color =
                pieceText.color = GameManager.instance.skinLevelLabelColors[value.level];
                this.labelText.text = Localization.GetText(GameManager.instance.skinLevelLabelTexts[value.level]);
            }
            this.coinText.text = value.cost.ToString();
            // The last child of Skin is the head image and the earlier children are body segments,
            // filled backward so body index 0 sits next to the head. For example, with 5 children
            // the head is child 4, and children 3, 2, 1 and 0 get body indices 0 to 3 with a count
            // of 4.
            int i = skinTransform.childCount - 1;
            Image headImage = skinTransform.GetChild(i--).GetComponent<Image>();
            headImage.sprite = value.headSprite;
            headImage.SetNativeSize();
            headImage.transform.localScale = headImage.transform.localScale.ScaleXY(0.5f, 0.5f);
            int bodyIndex = 0;
            while (i >= 0)
            {
                    Image bodyImage = skinTransform.GetChild(i).GetComponent<Image>();
                    bodyImage.sprite = value.GetBodySprite(bodyIndex, skinTransform.childCount - 1);
                    bodyImage.SetNativeSize();
                    bodyImage.transform.localScale = bodyImage.transform.localScale.ScaleXY(0.5f, 0.5f);
                i--;
                bodyIndex++;
            }
        }
    }

    void Awake()
    {
        skinTransform = transform.Find("Skin");
        selected = transform.Find("Selected").gameObject;
        marker = transform.Find("Cover").gameObject;
        bgImage = GetComponent<Image>();
        labelBgImage = transform.Find("Labelbg").GetComponent<Image>();
        coinBgImage = transform.Find("Coin").GetComponent<Image>();
        pieceBgImage = transform.Find("Piece").GetComponent<Image>();
        descBgImage = transform.Find("DescBg").GetComponent<Image>();
        dotImage = this.descBgImage.transform.Find("Dot").GetComponent<Image>();
        labelText = labelBgImage.transform.Find("Text").GetComponent<Text>();
        coinText = transform.Find("Coin/Cost").GetComponent<Text>();
        pieceText = transform.Find("Piece/Text").GetComponent<Text>();
        // The handler reads skin at click time, so it acts on whichever skin was assigned last.
        GetComponent<Button>().onClick.AddListener(() =>
        {
            if (GameManager.instance.IsSkinUnlocked(skin.name))
            {
                EzAnalytics.LogEvent("Shop", "Select", "Skin_" + skin.name, 0);
                GameManager.instance.SelectSkin(skin.name);
            }
            else if (GameManager.instance.BuySkin(skin.name))
            {
                EzAnalytics.LogEvent("Shop", "Buy", "Skin_" + skin.name, 0);
            } else
            {
                // If a puzzle skin cannot be bought while the event is open, the not-enough-pieces
                // panel opens instead of the coin panel.
                if (GameManager.instance.activityOpen && skin.type == 3)
                {
                    Panel.Open("NotEnoughPiece");
                }
                else
                {
                    Debug.Log("Not enough coins");
                    EzAnalytics.LogEvent("Shop", "Earn", "Skin_" + skin.name, 0);
                    GameManager.instance.OpenNotEnoughCoin();
                }
            }
        });
    }

    void Update()
    {
        if (!GameManager.instance.IsSkinUnlocked(skin.name))
        {
            
            // A locked puzzle skin shows the piece counter while the event is open and the coin
            // price otherwise.
            if(GameManager.instance.activityOpen && skin.type == 3)
            {
                this.pieceBgImage.gameObject.SetActive(true);
                this.coinBgImage.gameObject.SetActive(false);
            }else
            {
                this.coinBgImage.gameObject.SetActive(true);
                this.pieceBgImage.gameObject.SetActive(false);
            }
            
            
            marker.SetActive(true);
            selected.SetActive(false);
        }
        else if (GameManager.instance.IsSkinSelected(skin.name))
        {
            this.coinBgImage.gameObject.SetActive(false);
            this.pieceBgImage.gameObject.SetActive(false);
            marker.SetActive(false);
            selected.SetActive(true);
        }
        else
        {
            this.coinBgImage.gameObject.SetActive(false);
            this.pieceBgImage.gameObject.SetActive(false);
            marker.SetActive(false);
            selected.SetActive(false);
        }
    }

    /// <summary>
    /// OnDescUp recycles the description stored here, so each up call expects an earlier down; the
    /// description is placed at the badge's position.
    /// </summary>
    public void OnDescDown()
    {
        skinSkillDesc = SkinSkillDesc.Create(descBgImage.transform.position, skin);
    }

    public void OnDescUp()
    {
        skinSkillDesc.Recycle();
    }
}
