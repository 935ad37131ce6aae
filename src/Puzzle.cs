/*
 * A puzzle piece of a puzzle skin, dropped where a boss died. It lies among the foods but only the
 * player can pick it up (Snake.Eat counts it); another snake that reaches for it lets it go.
 */
using UnityEngine;

public class Puzzle : Food
{
    public string skinName;

    void Start()
    {
        Sprite sprite;
        if (skinName != null && GameManager.instance.skinSprites.TryGetValue(skinName + "_puzzle", out sprite))
        {
            GetComponent<SpriteRenderer>().sprite = sprite;
        }
    }

    protected override void Update()
    {
        if (eater != null && (!eater.isPlayer || !eater.alive))
        {
            eater = null;
            gameObject.layer = NMBaseController.GetInstance().foodLayer;
        }
        base.Update();
    }

    public override void DestroyItem()
    {
        NMBaseController.GetInstance().RecycleFood(this);
    }
}
