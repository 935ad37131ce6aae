/// <summary>
/// Rush skill whose active state is the snake's own rushing state; activating starts the rush and
/// plays sound 3 for the player. Scanning food that has an owner triggers a rush.
/// </summary>
public class SkillRush : Skill
{
    public override bool IsActivated()
    {
        return snake.IsRushing();
    }

    protected override void OnActivate()
    {
        snake.StartRush();
        if (snake.isPlayer)
        {
            GameManager.instance.PlaySound(3);
        }
    }

    protected override void OnDeactivate()
    {
        snake.StopRush();
    }

    public override void OnScanFood(Food food)
    {
        if (food.owner != null)
        {
            Activate();
        }
    }
}
