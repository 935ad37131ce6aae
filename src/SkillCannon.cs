/*
 * Cannon skill. While it is active, a bullet obtained from GameController follows the snake's
 * head. Each consume tick shrinks the snake by one body weight and multiplies the head scale by
 * chargeScale. The skill counts as active while it holds a bullet: deactivating launches the
 * bullet at twice the snake's velocity, and cancelling recycles it. Fire activates at once and
 * deactivates at the end of the frame, and while inactive, OnUpdate scales the head back down
 * frame by frame.
 */
using UnityEngine;
using System.Collections;

public class SkillCannon : Skill
{
    Bullet bullet;

	float fireTime;

    protected override void OnAwake()
    {
        base.OnAwake();
        consumeInterval = GameManager.instance.skillConsumeCannonInterval;
    }

    protected override void OnUpdate()
    {
        base.OnUpdate();
        if (IsActivated())
        {
            bullet.transform.localPosition = snake.head.transform.localPosition;
            bullet.transform.localScale = snake.head.transform.localScale;
            bullet.rotation = snake.head.rotation;
        }
        else
        {
            // Divides a charged head by chargeScale each frame until it reaches the body scale,
            // then sets it to 0, which IsActivatable requires. For example, with scale 1 and
            // chargeScale 1.2, a head at 1.44 becomes 1.2, then 1.0, then 0 on the third frame.
            if (snake.head.scale > snake.scale)
            {
                snake.head.scale /= GameManager.instance.chargeScale;
                snake.head.transform.localScale = new Vector3(snake.head.scale, snake.head.scale, 1);
            }
            else {
                snake.head.scale = 0;
                snake.head.transform.localScale = new Vector3(snake.scale, snake.scale, 1);
            }
        }
    }

    public override bool IsActivated()
    {
        return bullet != null;
    }

    public override bool IsActivatable()
    {
        return base.IsActivatable() && snake.head.scale == 0;
    }

    protected override void OnActivate()
    {
        bullet = GameController.GetInstance().CreateBullet(snake);
        // A nonzero head scale blocks reactivation until OnUpdate brings it back to 0.
        snake.head.scale = snake.scale;
    }

    /// <summary>
    /// Launching copies the snake's layer onto the bullet and gives it twice the snake's velocity;
    /// dropping the reference ends the active state.
    /// </summary>
    protected override void OnDeactivate()
    {
        bullet.gameObject.layer = snake.gameObject.layer;
        bullet.velocity = snake.velocity * 2;
        bullet = null;
        if (snake.isPlayer)
        {
            GameManager.instance.PlaySound(5);
        }
    }

    /// <summary>
    /// Cancelling returns the bullet to GameController instead of launching it.
    /// </summary>
    protected override void OnCancel()
    {
        GameController.GetInstance().RecycleBullet(bullet);
        bullet = null;
    }

    protected override void OnConsume()
    {
        snake.Shrink(snake.bodyWeight);
        snake.head.scale *= GameManager.instance.chargeScale;
        snake.head.transform.localScale = new Vector3(snake.head.scale, snake.head.scale, 1);
    }

    public override void OnScanHead(Head head)
    {
        base.OnScanHead(head);
        Fire();
    }

    public void Fire()
    {
        fireTime = Time.time;
        Activate();
        StartCoroutine(AutoDeactivate());
    }

    /// <summary>
    /// Deactivates at the end of the current frame, which launches the bullet that Fire has just
    /// created.
    /// </summary>
    IEnumerator AutoDeactivate() {
        yield return new WaitForEndOfFrame();
        Deactivate();
    }

    public override void OnDefend()
    {
        base.OnDefend();
        // A defensive turn fires again only after defendFireInterval has passed since the last
        // Fire.
        if (Time.time - fireTime > GameManager.instance.defendFireInterval) {
            Fire();
        }
    }
}
