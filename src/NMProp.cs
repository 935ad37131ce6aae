/*
 * A pickup that reacts only to snake heads: touching one gives that snake a prop through
 * PickupProp and removes the pickup, while other colliders are ignored.
 */
using UnityEngine;
using UnityEngine.UI;

public class NMProp : Food
{
    void Start()
    {
        scale = 1;
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.GetComponent<Head>() == null)
            return;
        Snake snake = collision.gameObject.GetComponent<Head>().snake;
        snake.PickupProp();
        Destroy(this.gameObject);
    }

    public override void DestroyItem()
    {
        Destroy(this.gameObject);
    }

}
