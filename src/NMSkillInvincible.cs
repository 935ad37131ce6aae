/*
 * Invincibility skill that starts the snake's sneak state and plays a sound for the player. The
 * cooldown timer stops the state after invincibleTime seconds, and each use takes one stored
 * invincibility charge.
 */
using UnityEngine;
using UnityEngine.UI;

public class NMSkillInvincible : NMPlayerSkill
{

    public float invincibleTime = 3;
    
    public override void OnSkill()
    {
        snake.StartSneak();
        if(isPlayer)
        {
            GameManager.instance.PlaySound(4);
        }
        base.OnSkill();
    }

    public override void SkillStop()
    {
        snake.StopSneak();
        base.SkillStop();
    }

    protected override int GetCount()
    {
        return snake.propInvincible;
    }

    protected override void SetCount()
    {
        snake.propInvincible--;
    }

    protected override float GetCD()
    {
        return invincibleTime;
    }

}
