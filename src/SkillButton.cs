/*
 * Skill button whose image shows the icon of a skill from GameManager's skill configs; GetInstance
 * finds the scene's SkillButton on first use and caches it.
 */
using UnityEngine;

public class SkillButton : MonoBehaviour
{
    private static SkillButton _instance;
    public static SkillButton GetInstance() {
		if (_instance == null) {
			_instance = FindObjectOfType<SkillButton>();
		}
		return _instance;
	}
    void Start()
    {
        UpdateIcon(GameManager.instance.playerSkillId);
    }

    void Update()
    {
    }

    

    public void UpdateIcon(int skillId)
    {
        // The icon is left unchanged when the current controller is an NMGameController.
        if (NMBaseController.GetInstance() as NMGameController)
        {
            return;
        }
        transform.GetComponent<UnityEngine.UI.Image>().sprite = GameManager.instance.skillConfigs[skillId].icon;
    }
}
