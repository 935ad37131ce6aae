/*
 * Button that loads the scene named in its sceneName field through GameManager.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayButton : MonoBehaviour
{
    public string sceneName;

    // Use this for initialization
    void Start()
    {
        GetComponent<Button>().onClick.AddListener(delegate
        {
            GameManager.instance.LoadScene(sceneName);
        });
    }
}
