/*
 * Drives the game-over skin picker, a scroll view that snaps to one skin and shows the button for
 * that skin's state. Start finds the sibling buttons and content, then Init clones an entry per
 * skin config and scrolls to the player's skin. Update waits for scrolling to settle, maps the
 * scrollbar value to a skin and eases toward it unless dragging. It also swaps the action buttons.
 * Replay and Unlock act on the snapped skin, and the drag callbacks toggle the flag that hides the
 * buttons.
 */
#define NEW_RELEASE
#define __DEBUG__
using System.IO;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SkinPanelInGameOver : MonoBehaviour {
    public Text skinCostText;
    public Text skinPieceText;
    private GameObject replayButton;
    private GameObject unlockButton;
    private GameObject unlockPieceButton;
    private ScrollRect scrollRect;
    private Scrollbar scrollbar;
    private RectTransform content;
    private float step;
    private bool dragging;
    private float selectedValue;
    private int selectedIndex;
    private GameManager.SkinConfig selectedSkin;
    private GameManager.SkinConfig lastSelectedSkin;
    private GameObject directionObj;
    private float lastScrollValue;
    /// <summary>
    /// Reading this also stores the current value, so it should be read once per frame; the result
    /// is scrollbar change per second.
    /// </summary>
    private float scrollVelocity {
        get {
            float result = Mathf.Abs(scrollbar.value - lastScrollValue) / Time.deltaTime;
            lastScrollValue = scrollbar.value;
            return result;
        }
    }

    void Start() {
        directionObj = transform.parent.Find("Direction").gameObject;
        replayButton = transform.parent.Find("Replay").gameObject;
        unlockButton = transform.parent.Find("Unlock").gameObject;
        // UnlockPiece is optional, and every later use checks it for null.
        if (transform.parent.Find("UnlockPiece") != null) {
            unlockPieceButton = transform.parent.Find("UnlockPiece").gameObject;
        }
        scrollRect = GetComponent<ScrollRect>();
        scrollbar = scrollRect.horizontalScrollbar;
        // This is half the gap between neighbouring entries in scrollbar units. With 5 configs,
        // step is 0.125 and entry k sits at 2*step*k, so 0, 0.25, 0.5, 0.75, 1.
        step = 0.5f / (GameManager.instance.skinConfigs.Length -1);
        content = transform.Find("Viewport/Content").GetComponent<RectTransform>();
        Init();
    }

    public void Init() {
        HorizontalLayoutGroup layoutGroup = content.GetComponent<HorizontalLayoutGroup>();
        GameObject firstItem = content.GetChild(0).gameObject;
        float itemWidth = firstItem.GetComponent<RectTransform>().sizeDelta.x;
        float contentWidth = content.sizeDelta.x;
        // Starts at 1 because child 0 is the existing template; the content widens by one entry
        // plus spacing per clone.
        for(int i = 1; i < GameManager.instance.skinConfigs.Length; i++) {
            SkinItemInPanel.Create(firstItem, i);
            contentWidth += itemWidth + layoutGroup.spacing;
            GameManager.SkinConfig skinConfig = GameManager.instance.skinConfigs[i];
            if (skinConfig.name == GameManager.instance.playerSkinName) {
                selectedValue = step * i * 2f;
                selectedIndex = i;
                selectedSkin = skinConfig;
                lastSelectedSkin = skinConfig;
            }
        }
        content.sizeDelta = content.sizeDelta.NewX(contentWidth);
        scrollbar.value = selectedValue;
        lastScrollValue = scrollbar.value;
    }

    void Update() {
        // Selection and snapping wait while the bar still moves faster than 0.01 per second.
        if (scrollVelocity > 0.01f) {
            return;
        }
        // i is twice the entry index. Entry k owns values from step*(2k-1) up to step*(2k+1), so
        // with step 0.125 a value of 0.3 selects entry 1.
        for(int i = 0; i < GameManager.instance.skinConfigs.Length * 2; i += 2) {
            if (scrollbar.value >= step * (i - 1) && scrollbar.value < step * (i + 1)) {
                selectedValue = step * i;
                selectedIndex = i / 2;
                selectedSkin = GameManager.instance.skinConfigs[selectedIndex];
                // Texts refresh only when the snapped skin changes, and piece progress is written
                // only for type 3 skins.
                if (lastSelectedSkin != selectedSkin) {
                    lastSelectedSkin = selectedSkin;
                    skinCostText.text = selectedSkin.cost.ToString();
                    if (selectedSkin.type == 3) {
                        skinPieceText.text = GameManager.instance.PuzzleCount(selectedSkin.name) + "/" + selectedSkin.piece;
                    }
                }
                if (!dragging) {
                    // Each frame closes 5*deltaTime of the remaining gap; the direction hint
                    // returns once within 0.002 of the target.
                    scrollbar.value = Mathf.Lerp(scrollbar.value, selectedValue, Time.deltaTime * 5f);
                    if (Mathf.Abs(scrollbar.value - selectedValue) < 0.002f) {
                        directionObj.SetActive(true);
                    }
                }
            }
        }
        // At most one action button shows, and none while dragging: replay for owned skins, piece
        // unlock for type 3 skins during the activity, coin unlock otherwise.
        if (GameManager.instance.IsSkinUnlocked(selectedSkin.name)) {
            replayButton.SetActive(!dragging);
            unlockButton.SetActive(false);
            if (unlockPieceButton != null) {
                unlockPieceButton.SetActive(false);
            }
        } else {
            if (GameManager.instance.activityOpen && selectedSkin.type == 3) {
                unlockButton.SetActive(false);
                if (unlockPieceButton != null) {
                    unlockPieceButton.SetActive(!dragging);
                }
            } else {
                unlockButton.SetActive(!dragging);
                if (unlockPieceButton != null) {
                    unlockPieceButton.SetActive(false);
                }
            }
            replayButton.SetActive(false);
        }
    }

    public void Replay() {
        EzAnalytics.LogEvent("GameOverPanel", "Use", "Skin_" + selectedSkin.name, 0L);
        GameManager.instance.SelectSkin(selectedSkin.name);
    }

    public void Unlock() {
        // When BuySkin returns false, the fallback follows the same split as Update: type 3 skins
        // during the activity open the piece panel, and all others open the coin panel.
        if (GameManager.instance.BuySkin(selectedSkin.name)) {
            EzAnalytics.LogEvent("GameOverPanel", "Buy", "Skin_" + selectedSkin.name, 0L);
        } else {   
            if (GameManager.instance.activityOpen && selectedSkin.type == 3) {
                Panel.Open("NotEnoughPiece", null);
            } else {
                Debug.Log("Not enough coins");
                EzAnalytics.LogEvent("GameOverPanel", "Earn", "Skin_" + selectedSkin.name, 0L);
                GameManager.instance.OpenNotEnoughCoin();
            }  
        }
    }

    /// <summary>
    /// Hides the hint and all buttons at once; Update keeps the buttons hidden until OnEndDrag
    /// clears dragging.
    /// </summary>
    public void OnBeginDrag() {
        dragging = true;
        directionObj.SetActive(false);
        replayButton.SetActive(false);
        unlockButton.SetActive(false);
        if (unlockPieceButton != null) {
            unlockPieceButton.SetActive(false);
        }
    }

    public void OnEndDrag() {
        dragging = false;
    }
}
