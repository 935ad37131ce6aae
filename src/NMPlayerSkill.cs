/*
 * Button logic shared by the bomb, healing, magnet and invincibility skills. For player buttons,
 * each frame it shows either the stored charge count or a coin price, and covers the price when
 * the player cannot afford it. A click uses a charge if one is stored, otherwise tries to pay in
 * coins, then runs the skill and starts the cooldown fill. The enabled cooldown image also acts as
 * the lock: clicks are ignored while it is on, and SkillStop turns it off through OnCdEnd.
 */
using UnityEngine;
using UnityEngine.UI;

public class NMPlayerSkill : NMSkill
{
    public GameObject coin;
    public GameObject cover;
    public GameObject count;
    public Text countText;
    public Text costText;

    public TweenFillAmount cdObj;

    public int cost;

    Image cdObjRenderer;

    protected override void OnStart()
    {
        if (isPlayer)
        {
            // Only player buttons get the cooldown image, and OnClick and OnCdEnd both read it.
            cdObjRenderer = cdObj.GetComponent<Image>();
        }
    }

    public override void OnClick()
    {
        if (cdObjRenderer.enabled || NMBaseController.GetInstance().gameOvered )
            return;
        // The player snake may not exist yet when the button starts, so it is looked up lazily
        // here and in OnUpdate.
        if (snake == null)
            snake = NMBaseController.GetInstance().player;
        if (snake != null)
        {
            if (CanUse())
            {
                EzAnalytics.LogEvent("UseProp", "Name", this.name, 0);
                OnSkill();
                cdObjRenderer.enabled = true;
                cdObj.time = cd;
                cdObj.Play();
            }
        }
    }

    protected override void OnUpdate()
    {
        if (isPlayer)
        {
            if(costText != null)
            {
                costText.text = cost.ToString();
            }

            if (snake == null)
                snake = NMBaseController.GetInstance().player;
            // During cooldown every indicator is hidden, leaving only the fill animation visible.
            if (snake != null && !cdObjRenderer.enabled)
            {
                countText.text = GetCount().ToString();
                SetUi();
            }
            else
            {
                coin.SetActive(false);
                count.SetActive(false);
                cover.SetActive(false);
            }
        }

    }

    void SetUi()
    {

        if (GetCount() > 0)
        {
            coin.SetActive(false);
            cover.SetActive(false);
            count.SetActive(true);
        }
        else
        {
            count.SetActive(false);
            coin.SetActive(true);
            // The cover marks a price the player cannot afford right now.
            if (GameManager.instance.playerCoins >= cost)
            {
                cover.SetActive(false);
            }
            else
            {
                cover.SetActive(true);
            }
        }
    }

    bool CanUse()
    {
        bool result = GetCount() > 0;
        if (!result)
        {
            // UseCoins returns the coins left, or -1 when they are too few.
            result = GameManager.instance.UseCoins(cost) >= 0;
            if (!result)
            {
                GameManager.instance.ShowToast(Localization.GetText("NotEnoughCoins"));
            }
            else
            {
                EzAnalytics.LogEvent("UseProp", "ByCoin", this.name, 0);
            }
        }
        else
        {
            // A stored charge is consumed here, before OnSkill runs.
            SetCount();
        }

        return result;
    }

    /// <summary>
    /// Subclasses return their prop's stored charges, and with the base value of 0 every use falls
    /// back to coins.
    /// </summary>
    protected virtual int GetCount()
    {
        return 0;
    }

    protected virtual void SetCount()
    {
    }

    public override void SkillStop()
    {
        if (isPlayer)
        {
            OnCdEnd();
        }
        base.SkillStop();
    }

    public void OnCdEnd()
    {
        cdObj.GetComponent<Image>().fillAmount = 1;
        cdObjRenderer.enabled = false;
        SetUi();
    }
}
