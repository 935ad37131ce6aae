/*
 * Bomb skill that spawns a bomb at the snake's position and owned by it. Player use has zero
 * cooldown, so SkillStop runs almost at once, while AI use keeps the component for one second.
 */
using UnityEngine;
using UnityEngine.UI;

public class NMSkillBomb : NMPlayerSkill
{

    public override void OnSkill()
    {    
        NMGameController.GetInstance().CreateBoom(snake);
        base.OnSkill();
    }

    protected override int GetCount()
    {
        return snake.propBomb;
    }

    protected override void SetCount()
    {
        snake.propBomb--;
    }

    protected override float GetCD()
    {
        return isPlayer?0:1;
    }

}
