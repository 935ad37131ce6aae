/*
 * Turns a UI button into a purchase trigger for the product at productIndex. GameManager's success
 * and failure callbacks are forwarded to UnityEvents assigned in the inspector.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.Purchasing;

public class IAPPurchaseButton : MonoBehaviour
{
    // UnityEvent must be declared like this to show up in the inspector
    [System.Serializable]
    public class PurchaseSucceededEvent : UnityEvent<Product> { }

    [System.Serializable]
    public class PurchaseFailededEvent : UnityEvent<Product, PurchaseFailureReason> { }

    public int productIndex;

    public PurchaseSucceededEvent onPurchaseSucceeded;
    public PurchaseFailededEvent onPurchaseFailed;

    private Button button;

    // Use this for initialization
    void Start()
    {
        button = GetComponent<Button>();
        button.onClick.AddListener(Purchase);
    }

    void Purchase()
    {
        // The button is disabled while the purchase runs. Only the failure path enables it again,
        // so after a success it stays non-interactable.
        button.interactable = false;
        GameManager.instance.PurchaseProduct(productIndex, OnPurchaseSucceeded, OnPurchaseFailed);
    }

    void OnPurchaseSucceeded(Product product)
    {
        if (onPurchaseSucceeded != null)
        {
            onPurchaseSucceeded.Invoke(product);
        }
    }

    void OnPurchaseFailed(Product product, PurchaseFailureReason reason)
    {
        // Re-enabled before the event fires, so the button can be used again to retry.
        button.interactable = true;
        if (onPurchaseFailed != null)
        {
            onPurchaseFailed.Invoke(product, reason);
        }
    }
}
