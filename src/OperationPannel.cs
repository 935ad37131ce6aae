/*
 * Mirrors the operation panel, skill button and joystick with a 180 degree Y rotation when
 * GameManager does not report left-handed operation. Otherwise it restores the identity rotation.
 * OnUpdate runs once from Awake and can be called again to reapply the layout.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class OperationPannel : MonoBehaviour
{
    private RectTransform panelTransform;
    private RectTransform skillTransform;
    private RectTransform handleTransform;

    void Awake()
    {
        panelTransform = GameObject.Find("OperationPanel").GetComponent<RectTransform>();
        skillTransform = GameObject.Find("OperationPanel/SkillButton").GetComponent<RectTransform>();
        handleTransform = GameObject.Find("OperationPanel/MobileJoystick").GetComponent<RectTransform>();

        OnUpdate();
    }

    void Start()
    {

    }

    public void OnUpdate()
    {
        if (GameManager.instance.IsLeftOperation() == false)
        {
            // Rotating the two children as well cancels the flip on their own graphics. They move
            // to the opposite side but still read unmirrored.
            panelTransform.localRotation = Quaternion.Euler(0, 180, 0);
            skillTransform.localRotation = Quaternion.Euler(0, 180, 0);
            handleTransform.localRotation = Quaternion.Euler(0, 180, 0);
        }
        else
        {
            panelTransform.localRotation = Quaternion.identity;
            skillTransform.localRotation = Quaternion.identity;
            handleTransform.localRotation = Quaternion.identity;
        }
    }
}
