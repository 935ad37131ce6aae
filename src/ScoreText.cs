using UnityEngine;
using UnityEngine.UI;

public class ScoreText : MonoBehaviour {

		Text text;
		// Use this for initialization
		void Start () {
				text = GetComponent<Text>();
		}
	
		// Update is called once per frame
		void Update () {
				text.text = NMBaseController.GetInstance().player.score.ToString();
		}
}
