using UnityEngine;

public class ScoreNumberText : MonoBehaviour {

		private NumberText score;
		// Use this for initialization
		void Awake () {
				score = GetComponent<NumberText>();
		}
	
		void OnEnable () {
				score.Reset(0);
				if (NMBaseController.GetInstance().player != null) {
						score.Tween(NMBaseController.GetInstance().player.score);
				}
		}
	
		// Update is called once per frame
		void Update () {
	
		}
}
