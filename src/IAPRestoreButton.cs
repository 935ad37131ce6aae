/*
 * Hooks a UI button to GameManager.RestorePurchasedProducts. The outcome is relayed to two
 * UnityEvents set in the inspector, and each one is invoked only when it is assigned.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.Purchasing;

public class IAPRestoreButton : MonoBehaviour
{
    // UnityEvent must be declared like this to show up in the inspector
    [System.Serializable]
    public class RestoreSucceededEvent : UnityEvent { }

    [System.Serializable]
    public class RestoreFailededEvent : UnityEvent { }

    public RestoreSucceededEvent onRestoreSucceeded;
    public RestoreFailededEvent onRestoreFailed;

    // Use this for initialization
    void Start()
    {
        var button = GetComponent<Button>();
        button.onClick.AddListener(Restore);
    }

    void Restore()
    {
        // The button stays interactable here, so every tap starts another restore request.
        GameManager.instance.RestorePurchasedProducts(OnRestoreSucceeded, OnRestoreFailed);
    }

    void OnRestoreSucceeded()
    {
        if (onRestoreSucceeded != null)
        {
            onRestoreSucceeded.Invoke();
        }
    }

    void OnRestoreFailed()
    {
        if (onRestoreFailed != null)
        {
            onRestoreFailed.Invoke();
        }
    }
}
