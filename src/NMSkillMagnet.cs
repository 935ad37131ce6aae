/*
 * Magnet skill that turns on the snake's magnet and turns it off after time seconds, the same
 * value used as the cooldown. Its charges come from propMagnet.
 */
using UnityEngine;
using UnityEngine.UI;

public class NMSkillMagnet : NMPlayerSkill
{
    public float time = 5;

    public override void OnSkill()
    {
        snake.StartMagnet();
        if (isPlayer)
        {
            GameManager.instance.PlaySound(14);
        }
        base.OnSkill();
    }

    public override void SkillStop()
    {
        snake.StopMagnet();
        base.SkillStop();
    }

    protected override int GetCount()
    {
        return snake.propMagnet;
    }

    protected override void SetCount()
    {
        snake.propMagnet--;
    }

    protected override float GetCD()
    {
        return time;
    }

}
