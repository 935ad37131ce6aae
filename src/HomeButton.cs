using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class HomeButton : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        gameObject.GetComponent<Button>().onClick.AddListener(() => { GameManager.instance.LoadScene("Home"); });
    }

    // Update is called once per frame
    void Update()
    {

    }
}
