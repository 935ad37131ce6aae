/*
 * Shows the survivor count from the game controller, refreshed every frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class NMSurvival : MonoBehaviour {
    Text text;
	// Use this for initialization
	void Start () {
        text = GetComponent<Text>();
	}
	
	// Update is called once per frame
	void Update () {
        text.text = NMGameController.GetInstance().snakeAlive + "";
	}
}
