/*
 * Healing skill that adds length to the snake and spawns a healing effect that follows its head.
 * It has no GetCD override, so the cooldown is zero and SkillStop follows almost at once.
 */
using UnityEngine;
using UnityEngine.UI;

public class NMSkillTreatment : NMPlayerSkill
{
    public int treatmentValue = 10;
    public override void OnSkill()
    {
        snake.length += treatmentValue;
        NMGameController.GetInstance().CreateTreatment(snake.head.gameObject);
        if (isPlayer)
        {
            GameManager.instance.PlaySound(13);
        }
        base.OnSkill();
    }

    protected override int GetCount()
    {
        return snake.propTreatment;
    }

    protected override void SetCount()
    {
        snake.propTreatment--;
    }
}
