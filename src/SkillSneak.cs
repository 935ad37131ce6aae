/*
 * Sneak skill tied to the snake's sneaking state that costs one body weight per consume tick. It
 * also handles evasion near borders and other snakes.
 */
using UnityEngine;

public class SkillSneak : Skill
{
    public override bool IsActivated()
    {
        return snake.IsSneaking();
    }

    protected override void OnActivate()
    {
        snake.StartSneak();
        if (snake.isPlayer)
        {
            GameManager.instance.PlaySound(4);
        }
    }

    protected override void OnDeactivate()
    {
        snake.StopSneak();
    }

    protected override void OnConsume()
    {
        snake.Shrink(snake.bodyWeight);
    }

    /// <summary>
    /// Near a border, an active sneak is stopped directly through OnDeactivate and the evasion is
    /// reported as handled; an inactive skill returns false.
    /// </summary>
    public override bool OnEvadeForBorder(float distance)
    {
        if (!IsActivated())
        {
            return false;
        }
        OnDeactivate();
        return true;
    }

    public override bool OnEvadeForSnake(float distance)
    {
        if (IsActivated())
        {
            return true;
        }
        else
        {
            // A nearby snake starts a sneak only within safeDistance and when the skill is
            // activatable; a sneak that is already active counts as evading.
            if (distance > GameManager.instance.safeDistance || !IsActivatable())
            {
                return false;
            }
            OnActivate();
            return true;
        }
    }

    /// <summary>
    /// Overridden with an empty body, so defending with this skill does not turn the snake.
    /// </summary>
    public override void OnDefend()
    {
    }
}
