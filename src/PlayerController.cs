/*
 * Drives the player's snake from cross-platform input. The stick sets the target heading, and the
 * Skill button or the Space key keeps the skill active while held.
 */
using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;

public class PlayerController : SnakeController
{
    override protected void OnUpdate()
    {
        base.OnUpdate();

        Vector2 controller = new Vector2(CrossPlatformInputManager.GetAxis("Horizontal"), CrossPlatformInputManager.GetAxis("Vertical"));

        // The heading changes only while the stick is off center, so releasing it keeps the last
        // direction. For example, input (0, 1) gives 90 degrees before normalizing.
        if (controller.magnitude > Mathf.Epsilon)
        {
            snake.targetAngle = GameUtil.NormalizeAngle(Mathf.Atan2(controller.y, controller.x) * Mathf.Rad2Deg);
        }   

        if (CrossPlatformInputManager.GetButtonDown("Skill") || Input.GetKeyDown(KeyCode.Space))
        {
            skill.Activate();
        }
        else if (CrossPlatformInputManager.GetButtonUp("Skill") || Input.GetKeyUp(KeyCode.Space))
        {
            skill.Deactivate();
        }
    }
}
