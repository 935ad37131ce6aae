/*
 * Hidden entry button for the survival mode. While the mode is locked, the button is drawn fully
 * transparent and clicks only count up, and the sixth click unlocks the mode in the game manager
 * and loads it. Once unlocked, every click loads the mode directly.
 */
using UnityEngine;
using UnityEngine.UI;

public class NMPlayerButton : MonoBehaviour {

    Image image;
    int count;
    bool show;
    // Use this for initialization
    void Awake() {
        show = GameManager.instance.showNM;
        image = GetComponent<Image>();
        image.color = image.color.NewA(show ? 1 : 0);
    }

    void Start()
    {
        GetComponent<Button>().onClick.AddListener(() => {
            
            if (show)
            {
                GameManager.instance.LoadScene("NMGame");
            }
            else
            {
                count++;
                if (count > 5)
                {
                    GameManager.instance.showNM = true;
                    show = true;
                    GameManager.instance.LoadScene("NMGame");
                }
            }

        });
    }

    // Update is called once per frame
    void Update () {
	}
}
