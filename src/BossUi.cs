/*
 * Moves this object onto the boss's position every frame while a boss exists.
 */
using UnityEngine;

public class BossUi : MonoBehaviour
{
    void Update()
    {
        if(GameController.GetInstance().boss != null)
        {
            transform.position = GameController.GetInstance().boss.position;
        }
    }
}
