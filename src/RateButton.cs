/*
 * Home screen rate button that logs the click and opens rating without callbacks.
 */
using UnityEngine;
using UnityEngine.UI;

public class RateButton : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        GetComponent<Button>().onClick.AddListener(delegate {
			EzAnalytics.LogEvent("Home", "Rate");
            GameManager.instance.GotoRate(null, null);
        });
    }
}
