/*
 * AI of the classic match. Every frame it probes ahead of the head: near the border it turns to
 * the world centre, near another snake's body it backs away unless its skill handles it, and
 * evadeTriesLimit evasions within evadeTimeLimit make a defendable (smart) snake defend for
 * defendTimeLimit, unless its skill answers the near body. Every scanInterval its radar looks for
 * food away from the border and it steers to the best piece, or now and then picks a new heading
 * to roam. The skill hears every step through its hooks.
 */
using UnityEngine;

/// <summary>
/// Its timers compare against elapseTime, which adds deltaTime only while the snake has a head.
/// Time with no head therefore does not count toward any limit.
/// </summary>
public class AIController : SnakeController
{
    /// <summary>
    /// 是否会防卫
    /// </summary>
    public bool defendable;

    private float elapseTime;
    /// <summary>
    /// float.MinValue makes elapseTime - scanTime exceed any scanInterval, so the first update with
    /// a head scans at once. Reset sets it again for the same reason.
    /// </summary>
    private float scanTime = float.MinValue;
    private float evadeTime;
    private int evadeTries;
    private bool evading;
    private float defendTime;
    private bool defending;
    private Food foodTarget;
    private Collider2D[] blockC2Ds = new Collider2D[10];
    private Collider2D[] foodC2Ds = new Collider2D[10];
    private Collider2D[] borderC2Ds = new Collider2D[1];

    protected override void OnUpdate()
    {
        if (snake.head == null)
        {
            return;
        }
        elapseTime += Time.deltaTime;

        // A defence lasts defendTimeLimit seconds after it began, measured in elapseTime.
        if (defending && elapseTime - defendTime >= GameManager.instance.defendTimeLimit)
        {
            defending = false;
        }

        // While Probe is steering, the food target is dropped and no scan runs in that frame.
        if (Probe())
        {
            foodTarget = null;
            return;
        }

        if (elapseTime - scanTime > GameManager.instance.scanInterval)
        {
            scanTime = elapseTime;
            ScanFood();
        }

        // A target that was deactivated or has an eater is dropped before the snake steers to it.
        if (foodTarget != null && (!foodTarget.gameObject.activeSelf || foodTarget.eater != null))
        {
            foodTarget = null;
        }
        if (foodTarget != null)
        {
            snake.targetAngle = snake.AngleOf(foodTarget.transform);
            skill.OnScanFood(foodTarget);
        }
    }

    /// <summary>
    /// 探测前方的边界和蛇身，需要回避时返回true
    /// </summary>
    private bool Probe()
    {
        // The probe reaches further for bigger snakes and in proportion to speed. With
        // probeDistance 2, probeDistanceScale 1, scale 1 and double the base moveSpeed, reach is
        // (2 + 1) × 2 = 6.
        float reach = (GameManager.instance.probeDistance + GameManager.instance.probeDistanceScale * snake.scale) * snake.moveSpeed / GameManager.instance.moveSpeed;
        float width = GameManager.instance.probeScale * snake.radius * snake.scale;
        Vector2 direction = new Vector2(Mathf.Cos(snake.angle * Mathf.Deg2Rad), Mathf.Sin(snake.angle * Mathf.Deg2Rad));
        bool border = false;
        // The circle is centred half the reach ahead, with a radius of half the reach plus half
        // the width, so it spans from the head to the reach ahead. Only the first 10 hits fit in
        // the buffer.
        int count = Mathf.Min(snake.FindBlocks(snake.position + direction * reach * 0.5f, reach * 0.5f + width * 0.5f, blockC2Ds), blockC2Ds.Length);
        Body body = null;
        float deltaSnake = float.MaxValue;
        for (int i = 0; i < count; i++)
        {
            Collider2D c = blockC2Ds[i];
            if (NMBaseController.GetInstance().IsBorder(c.gameObject))
            {
                border = true;
                continue;
            }
            Body b = c.GetComponent<Body>();
            if (b == null)
            {
                continue;
            }
            // The nearest body is chosen by distance from the snake's own position. Every head
            // found is also passed to the skill.
            float distance = Vector2.Distance(snake.position, b.position);
            if (distance < deltaSnake)
            {
                body = b;
                deltaSnake = distance;
            }
            if (b is Head)
            {
                skill.OnScanHead(b as Head);
            }
        }

        // A border hit outranks everything else: the snake turns toward the world centre and the
        // evasion run ends.
        if (border)
        {
            evading = false;
            snake.ForwardTo(Vector2.zero);
            skill.OnEvadeForBorder(reach);
            return true;
        }
        if (defending && (body == null || !skill.OnEvadeForSnake(deltaSnake)))
        {
            skill.OnDefend();
            return true;
        }
        // When there is no body, the snake is sneaking, or the skill answers the body, the snake
        // does not back away. Probe still returns true when the skill answered a body, so no food
        // scan runs that frame.
        if (body == null || snake.IsSneaking() || skill.OnEvadeForSnake(deltaSnake))
        {
            evading = false;
            return body != null && !snake.IsSneaking();
        }
        // Only the start of a new evasion counts as a try. The counting window restarts when more
        // than evadeTimeLimit has passed since it began. With evadeTriesLimit 3, the third new
        // evasion in a window makes a defendable snake defend. A snake that cannot defend keeps
        // backing away.
        if (!evading)
        {
            if (elapseTime - evadeTime > GameManager.instance.evadeTimeLimit)
            {
                evadeTime = elapseTime;
                evadeTries = 0;
            }
            if (++evadeTries >= GameManager.instance.evadeTriesLimit && defendable)
            {
                evadeTries = 0;
                defending = true;
                defendTime = elapseTime;
                skill.OnDefend();
                return true;
            }
        }
        evading = true;
        // Backs away from the nearest body found.
        snake.BackwardTo(body.position);
        return true;
    }

    /// <summary>
    /// 雷达扫描食物，优先前方的和尸体
    /// </summary>
    private void ScanFood()
    {
        skill.OnReScan();
        foodTarget = null;
        // The radar scales with the snake's radius and scale. The border check per food uses the
        // probe reach without the speed factor used in Probe.
        float radar = GameManager.instance.radarScale * snake.radius * snake.scale;
        float reach = GameManager.instance.probeDistance + GameManager.instance.probeDistanceScale * snake.scale;
        int count = Mathf.Min(NMBaseController.GetInstance().FindFoods(snake.position, radar, foodC2Ds), foodC2Ds.Length);
        float best = float.MaxValue;
        for (int i = 0; i < count; i++)
        {
            Food food = foodC2Ds[i].GetComponent<Food>();
            Vector2 position = food.transform.position;
            // Skips puzzle pieces, food that is already being eaten, food within reach of a
            // border, and food whose box with the snake overlaps the border layer.
            if (food is Puzzle || food.eater != null || snake.FindBorders(position, reach, borderC2Ds) > 0
                || Physics2D.OverlapArea(snake.position, position, NMBaseController.GetInstance().borderLayerMask) != null)
            {
                continue;
            }
            // Lower scores are better. Food with an owner gets the radar length taken off, and
            // food more than 90° off the heading gets it added. With radar 10, owned food 12 away
            // and behind the snake scores 12 − 10 + 10 = 12.
            float distance = Vector2.Distance(position, snake.position);
            if (food.owner != null)
            {
                distance -= radar;
            }
            if (Mathf.Abs(snake.AngleTo(food.transform)) > 90)
            {
                distance += radar;
            }
            if (distance < best)
            {
                best = distance;
                foodTarget = food;
            }
        }
        // With no target, there is a 1-in-4 chance each scan of heading to a random position.
        if (foodTarget == null && Random.Range(0, 4) == 0)
        {
            snake.ForwardTo(GameManager.instance.RandomPosition());
        }
    }

    /// <summary>
    /// Reset keeps elapseTime, evadeTime and defendTime, so a window that is still open goes on
    /// counting from its old start.
    /// </summary>
    public override void Reset()
    {
        foodTarget = null;
        defending = false;
        evading = false;
        evadeTries = 0;
        scanTime = float.MinValue;
    }
}
