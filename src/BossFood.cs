/*
 * Boss-dropped food with a random food color. ChangeLayer moves it onto the food layer, and
 * DestroyItem destroys the object.
 */
using UnityEngine;

public class BossFood : Food
{
    void Awake()
    {
        GetComponent<SpriteRenderer>().color = GameManager.instance.RandomFoodColor();
    }

    public void ChangeLayer()
    {
        gameObject.layer = NMBaseController.GetInstance().foodLayer;
    }

    public override void DestroyItem()
    {
        Destroy(gameObject);
    }
}
