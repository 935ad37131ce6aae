/*
 * Each time the object is enabled, counts the NumberText up from zero to the player's kills. If
 * there is no player, the count stays at zero.
 */
using UnityEngine;
using UnityEngine.UI;

public class KillsNumberText : MonoBehaviour
{
    private NumberText kills;

    void Awake()
    {
        kills = GetComponent<NumberText>();
    }

    void OnEnable()
    {
        kills.Reset(0);
        if (NMBaseController.GetInstance().player != null)
        {
            kills.Tween(NMBaseController.GetInstance().player.kills);
        }
    }

    // Update is called once per frame
    void Update()
    {

    }
}
