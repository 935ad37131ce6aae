/*
 * Base behaviour for a snake's skill. The public Activate, Deactivate and Cancel calls run the
 * protected OnActivate, OnDeactivate and OnCancel hooks only when IsActivated and IsActivatable
 * allow it. Subclasses override IsActivated to report their own active state; the base returns
 * false, so the base class never activates or consumes. While the skill is active, Update charges
 * the snake through Consume at a fixed interval before OnUpdate runs. Awake reads that interval
 * from GameManager before calling OnAwake, so a subclass can overwrite it there.
 */
using UnityEngine;

public class Skill : MonoBehaviour
{
    protected Snake snake;

    protected float consumeInterval;

    private float consumeTime;

    void Awake()
    {
        snake = GetComponent<Snake>();
        consumeInterval = GameManager.instance.skillConsumeInterval;
        consumeTime = 0;
        OnAwake();
    }

    void Start()
    {
        OnStart();
    }

    void Update()
    {
        if (IsActivated())
        {
            Consume();
        }
        OnUpdate();
    }

    protected virtual void OnAwake()
    {

    }

    protected virtual void OnStart()
    {

    }

    protected virtual void OnUpdate()
    {

    }



    public virtual bool IsActivatable()
    {
        // A skill can only start while the snake is longer than the starting length.
        return snake.length > GameManager.instance.initLength;
    }

    public virtual bool IsActivated()
    {
        return false;
    }

    public virtual void Activate()
    {
        if (!IsActivated() && IsActivatable())
        {
            OnActivate();
        }
    }

    public virtual void Deactivate()
    {
        if (IsActivated())
        {
            OnDeactivate();
        }
    }

    public virtual void Cancel()
    {
        if (IsActivated())
        {
            OnCancel();
        }
    }

    protected virtual void OnActivate()
    {

    }

    protected virtual void OnDeactivate()
    {

    }

    /// <summary>
    /// By default, cancelling is the same as a normal deactivation; subclasses override this when
    /// the two must differ.
    /// </summary>
    protected virtual void OnCancel()
    {
        OnDeactivate();
    }

    /// <summary>
    /// Accumulates frame time and fires OnConsume at most once per frame, keeping the remainder.
    /// For example, with an interval of 0.5, an accumulated 0.6 fires once and leaves 0.1.
    /// </summary>
    protected virtual void Consume()
    {
        consumeTime += Time.deltaTime;
        if (consumeTime > consumeInterval)
        {
            OnConsume();
            consumeTime -= consumeInterval;
        }
    }

    protected virtual void OnConsume()
    {
        snake.Shrink(snake.scale);
    }

    public virtual void OnExhausted()
    {
        Deactivate();
    }

    public virtual bool OnEvadeForBorder(float distance)
    {
        return false;
    }

    public virtual bool OnEvadeForSnake(float distance)
    {
        return false;
    }

    public virtual void OnReScan()
    {
        Deactivate();
    }

    public virtual void OnScanHead(Head head)
    {

    }

    public virtual void OnScanFood(Food food)
    {

    }

    /// <summary>
    /// Turns 90 degrees toward the side the snake is already turning; a turnAngle of zero turns
    /// -90.
    /// </summary>
    public virtual void OnDefend() {
        if (snake.turnAngle > 0) {
            snake.Turn(90);
        } else {
            snake.Turn(-90);
        }
    }
}
