using UnityEngine;
using UnityEngine.UI;

public class KillsText : MonoBehaviour
{
    private Text text;

    // Use this for initialization
    void Start()
    {
        text = GetComponent<Text>();
    }

    // Update is called once per frame
    void Update()
    {
        text.text = NMBaseController.GetInstance().player.kills.ToString();
    }
}
