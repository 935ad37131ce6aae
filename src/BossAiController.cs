/*
 * Boss steering loop. At set intervals it scans nearby colliders, turns toward the world centre
 * near the border, and lets the skill react to close snakes or backs away from them. Enough
 * consecutive blocked scans switch it to defending, where it fires on a fixed interval; otherwise
 * it picks random headings and fires periodically. Steering decisions freeze its timers for
 * decisionInterval.
 */
using UnityEngine;

public class BossAiController : SnakeController
{
    /// <summary>
    /// 边界扫描半径
    /// </summary>
    public float scanBorderRadius = 1.5f;
    /// <summary>
    /// 决策时间间隔
    /// </summary>
    public float decisionInterval = 0.02f;
    /// <summary>
    /// 扫描阻碍物间隔时间
    /// </summary>
    public float scanBlockInterval = 0.2f;
    /// <summary>
    /// 随机间隔时间
    /// </summary>
    public float randomInterval = 0.5f;
    /// <summary>
    /// 防卫次数
    /// </summary>
    public int defendTimes = 4;
    /// <summary>
    /// 技能使用间隔
    /// </summary>
    public float skillInterval = 3;
    /// <summary>
    /// 回避技能使用间隔
    /// </summary>
    public float skillIntervalEvade = 1;
    /// <summary>
    /// 防卫技能使用间隔
    /// </summary>
    public float skillIntervalDefend = 1;

    /// <summary>
    /// Game time that stops advancing while decisioning, so every interval here is measured in
    /// unpaused time.
    /// </summary>
    private float elapseTime;
    private float elapseRealTime;
    private float skillTime;
    private bool decisioning;
    /// <summary>
    /// Starting at float.MinValue makes the first difference huge, so the first scan and the first
    /// random heading happen at once.
    /// </summary>
    private float scanBorderTime = float.MinValue;
    private float randomTime = float.MinValue;

    private int evadeSnake;//记录回避snake次数
    private bool defending;//防卫

    /// <summary>
    /// Fixed buffer for FindBlocks, so at most 10 colliders are examined per scan.
    /// </summary>
    private Collider2D[] blockC2Ds = new Collider2D[10];

    private void Start()
    {
        
    }

    void Update()
    {
        elapseRealTime += Time.deltaTime;

        if (decisioning)
        {
            return;
        }

        elapseTime += Time.deltaTime;

        //防卫状态，开始技能
        if (defending && elapseTime - skillTime > skillIntervalDefend)
        {
            skillTime = elapseTime;
            Fire();
        }

        if (elapseTime - scanBorderTime > scanBlockInterval)
        {
            scanBorderTime = elapseTime;

            if(ScanBlock())
            {
                //防卫状态
                if(defending)
                {
                    return;
                }

                // Counts consecutive blocked scans, because any clear scan resets it. With
                // defendTimes 4, the fourth blocked scan in a row calls OnDefend.
                evadeSnake++;
                if(evadeSnake == defendTimes)
                {
                    //使用防卫技能
                    skill.OnDefend();
                    defending = true;
                }
                // Returning here skips random steering and periodic firing in this frame.
                return;
            }

            evadeSnake = 0;
            defending = false;
        }

        if(!defending)
        {
            //Ai逻辑,随机方向
            if (elapseTime - randomTime > randomInterval)
            {
                randomTime = elapseTime;
                snake.ForwardTo(GameManager.instance.RandomPosition());
            }

            //随机发射火箭弹
            if (elapseTime - skillTime > skillInterval)
            {
                skillTime = elapseTime;
                Fire();
            }
        }
    }

    /// <summary>
    /// Returns true when any collider lies within scanBorderRadius. While defending it only reports
    /// this; otherwise it finds the nearest border and the nearest other collider, then steers.
    /// </summary>
    public bool ScanBlock()
    {
        int length = snake.FindBlocks(snake.position, scanBorderRadius, blockC2Ds);
        if (length == 0)
        {
            return false;
        }

        //防卫中
        if (defending)
        {
            return true;
        }

        length = Mathf.Min(length, blockC2Ds.Length);
        Collider2D blockC2D;
        float minDistanceOfBorder = float.MaxValue;
        float minDistanceOfSnake = float.MaxValue;
        GameObject minGODistanceOfBorder = null;
        GameObject minGODistanceOfSnake = null;

        for (int j = 0; j < length; j++)
        {
            blockC2D = blockC2Ds[j];

            if (NMBaseController.GetInstance().IsBorder(blockC2D.gameObject))
            {
                // The same value for every border collider: a radius of 50 with the boss 48.8 from
                // the origin gives 1.2.
                float distance = DistanceOfBorder();
                if (distance < minDistanceOfBorder)
                {
                    minGODistanceOfBorder = blockC2D.gameObject;
                    minDistanceOfBorder = distance;
                }
            }
            else
            {
                float distance = DistanceOfSnake(blockC2D.transform);
                if (distance < minDistanceOfSnake)
                {
                    minGODistanceOfSnake = blockC2D.gameObject;
                    minDistanceOfSnake = distance;
                }
            }
        }

        //决策使用技能
        if (minGODistanceOfBorder != null && minGODistanceOfSnake != null)
        {
            // While sneaking, or when the border is closer, escaping the border wins over reacting
            // to a snake.
            if (snake.IsSneaking() || minDistanceOfBorder < minDistanceOfSnake)
            {
                EvadeForBorder();
            }
            else
            {
                // The skill reacts first. If it declines, the boss backs away from the body and
                // returns without the decision pause.
                if(!skill.OnEvadeForSnake(minDistanceOfSnake))
                {
                    return EvadeForSnake(minGODistanceOfSnake.GetComponent<Body>());
                }
            }
        }
        else
        {
            if (minGODistanceOfBorder != null)
            {
                EvadeForBorder();
                skill.OnEvadeForBorder(minDistanceOfBorder);
            }
            else if (minGODistanceOfSnake != null)
            {
                if (!snake.IsSneaking())
                {
                    if (!skill.OnEvadeForSnake(minDistanceOfSnake))
                    {
                        return EvadeForSnake(minGODistanceOfSnake.GetComponent<Body>());
                    }
                }
            }
        }

        // Reached after a border evasion, after the skill handled a snake, or when a sneaking boss
        // ignored a lone snake; holds the new heading briefly.
        Decision();
        return true;
    }

    private float DistanceOfBorder()
    {
        return GameManager.instance.NM_worldRadius - Vector2.Distance(snake.position, Vector2.zero);
    }

    private float DistanceOfSnake(Transform snakeBody)
    {
        return Vector2.Distance(snake.position, snakeBody.position);
    }

    private void EvadeForBorder()
    {
        snake.ForwardTo(Vector3.zero);
    }

    private bool EvadeForSnake(Body body)
    {
        snake.BackwardTo(body.position);
        return true;
    }

    private void Decision()
    {
        // While decisioning, Update returns early, so no scans, headings or shots happen until
        // DoResetDecision runs.
        decisioning = true;
        ResetDecision();
    }

    private void ResetDecision()
    {
        // Invoke finds the method by name, so DoResetDecision must keep that name.
        Invoke("DoResetDecision", decisionInterval);
    }

    public void DoResetDecision()
    {
        decisioning = false;
    }

    private void Fire()
    {
        // Activate followed at once by Deactivate fires the skill as a single shot.
        skill.Activate();
        skill.Deactivate();
    }

}
