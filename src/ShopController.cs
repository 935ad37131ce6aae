using UnityEngine;

public class ShopController : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        GoogleAnalyticsV4.instance.LogScreen("Shop");
    }

    // Update is called once per frame
    void Update()
    {
        Panel.CheckBackButton(delegate () {
            GameManager.instance.LoadScene("Home");
        });
    }
}
