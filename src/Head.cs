/*
 * Steers and moves a snake's head. Each frame, OnUpdate moves angle toward targetAngle by at most
 * snake.maxTurnAngle. Each physics step, OnFixedUpdate turns that heading into a Rigidbody2D
 * velocity at snake.moveSpeed. Turn and Reset set the target, and Reset picks the starting heading
 * from the spawn quadrant. Trigger contacts decide death, kill credit or injury, and the
 * visibility callbacks toggle the boss direction indicator when the snake is a Boss.
 */
using UnityEngine;

public class Head : Body
{
    public GameObject magnetObj;
    public GameObject invincibleObj;
    public float angle;
    public float targetAngle;
    public float scale;

    /// <summary>
    /// Cached in Awake. The velocity property reads and writes the rigidbody through it.
    /// </summary>
    protected Rigidbody2D body2D;

    #region Velocity
    public Vector2 velocity
    {
        get { return body2D.velocity; }
        set
        {
            body2D.velocity = value;
            // Keeps the rigidbody facing its motion; a velocity of (0, 1) sets rotation to 90
            // degrees.
            body2D.rotation = GameUtil.Angle(value);
        }
    }
    #endregion

    public float turnAngle
    {
        // DeltaAngle gives the shortest signed difference. With angle 170 and target -170 the
        // result is +20, not -340.
        get { return Mathf.DeltaAngle(angle, targetAngle); }
    }

    public static Head Create(Sprite sprite, Sprite shadowSprite)
    {
        var obj = Instantiate(GameManager.instance.headPrefab);
        var head = obj.GetComponent<Head>();
        head.sprite = sprite;
        return head;
    }

    protected override void Awake()
    {
        base.Awake();

        body2D = GetComponent<Rigidbody2D>();
    }

    protected override void OnStart()
    {
        base.OnStart();

        index = 0;
        scale = 0;
    }

    protected override void OnUpdate()
    {
        base.OnUpdate();

        // Clamping limits the turn per frame. With maxTurnAngle 5 and turnAngle 20, the head turns
        // 5 now and reaches the target after four frames.
        var deltaAngle = Mathf.Clamp(turnAngle, -snake.maxTurnAngle, snake.maxTurnAngle);
        angle = GameUtil.NormalizeAngle(angle + deltaAngle);
    }

    protected override void OnFixedUpdate()
    {
        base.OnFixedUpdate();

        // Converts the heading in degrees to a unit vector, so speed equals snake.moveSpeed at
        // every angle.
        var direction = new Vector2(Mathf.Cos(angle * Mathf.Deg2Rad), Mathf.Sin(angle * Mathf.Deg2Rad));
        velocity = direction * snake.moveSpeed;
    }

    #region Action
    public void StartMagnet()
    {
        // The guard makes repeated starts or stops do nothing, so magnetObj only toggles on a real
        // change.
        if (isMagneting == false)
        {
            isMagneting = true;
            magnetObj.SetActive(true);
        }
    }

    public void StopMagnet()
    {
        if (isMagneting == true)
        {
            isMagneting = false;
            magnetObj.SetActive(false);
        }
    }

    public override void StartInvincible()
    {
        if (isInvincible == false)
        {
            isInvincible = true;
            invincibleObj.SetActive(true);

            // While invincible, the head sits on the controller's sneakLayer; StopInvincible puts
            // it back on the snake's own layer.
            gameObject.layer = NMBaseController.GetInstance().sneakLayer;
        }
    }

    public override void StopInvincible()
    {
        if (isInvincible == true)
        {
            isInvincible = false;
            invincibleObj.SetActive(false);

            gameObject.layer = snake.gameObject.layer;
        }
    }

    public bool IsInvincible()
    {
        return isInvincible;
    }
    #endregion

    #region Collision
    private void OnTriggerEnter2D(Collider2D other)
    {
        if (NMBaseController.GetInstance().IsBorder(other.gameObject))
        {
            snake.Die();
        }
        else if (NMBaseController.GetInstance().IsBoom(other.gameObject))
        {
            var boom = other.transform.parent.GetComponent<NMBoom>();
            // A bomb with no owner, or one owned by this snake, kills the snake itself; otherwise
            // the bomb's owner is credited with the kill.
            if (snake == boom.owner || boom.owner == null)
            {
                snake.Die();
            }
            else
            {
                boom.owner.Kill(snake);
            }
        }
        else if (!snake.isPlayer || !GameManager.instance.invincible) // not invincible
        {
            var body = other.GetComponent<Body>();
            // Ignores colliders without a Body, segments of dead snakes and this snake's own
            // segments.
            if (body != null && body.snake.alive && body.snake != snake)
            {
                snake.Injured(body.snake);
            }
        }
    }
    #endregion

    /// <summary>
    /// Turn amount specified
    /// </summary>
    /// <param name="deltaAngle"></param>
    public void Turn(float deltaAngle)
    {
        // The new target is measured from the current heading, not from the previous target.
        targetAngle = GameUtil.NormalizeAngle(angle + deltaAngle);
    }

    /// <summary>
    /// Reset to a random position
    /// </summary>
    public void Reset()
    {
        Reset(GameManager.instance.RandomPosition());
    }

    /// <summary>
    /// Reset to specified position
    /// </summary>
    /// <param name="position"></param>
    public void Reset(Vector2 position)
    {
        scale = 0;
        transform.position = position;
        // The heading is drawn to point from the spawn quadrant back toward the origin. A spawn at
        // (10, 5) gets -180 to -90, which is down and left. The integer Random.Range excludes its
        // upper bound, and only a spawn exactly at the origin reaches the final random branch.
        if (transform.position.x > 0 && transform.position.y >= 0)
        {
            angle = targetAngle = Random.Range(-180, -90);
        }
        else if (transform.position.x <= 0 && transform.position.y > 0)
        {
            angle = targetAngle = Random.Range(-90, 0);
        }
        else if (transform.position.x < 0 && transform.position.y <= 0)
        {
            angle = targetAngle = Random.Range(0, 90);
        }
        else if (transform.position.x >= 0 && transform.position.y < 0)
        {
            angle = targetAngle = Random.Range(90, 180);
        }
        else
        {
            angle = targetAngle = Random.Range(-180, 180);
        }
    }

    #region GameEvent
    /// <summary>
    /// The boss indicator is hidden while the head is on screen and shown when it leaves the
    /// screen. OnDestroy hides it again.
    /// </summary>
    void OnBecameVisible()
    {
        if (snake is Boss && GameController.GetInstance().bossDirection != null)
        {
            GameController.GetInstance().bossDirection.gameObject.SetActive(false);
        }
    }

    void OnBecameInvisible()
    {
        if (snake is Boss && GameController.GetInstance().bossDirection != null)
        {
            GameController.GetInstance().bossDirection.gameObject.SetActive(true);
        }
    }

    void OnDestroy()
    {
        if (snake is Boss && GameController.GetInstance().bossDirection != null)
        {
            GameController.GetInstance().bossDirection.gameObject.SetActive(false);
        }
    }
    #endregion
}
