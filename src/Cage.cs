/*
 * Plays the cage-opening effect. It shows the Balllight child and shakes the cage with a fast
 * looping move while scaling it to 1.2 over 1.5 seconds. It then stops every tween on the object
 * and raises closeAction. The prize panel opens at the start, with a 2 second delay before the
 * draw plays.
 */
using UnityEngine;
using UnityEngine.Events;

public class Cage : MonoBehaviour {
	private GameObject balllight;
	public UnityEngine.Events.UnityEvent closeAction;
	void Start () {
		balllight = transform.Find("Balllight").gameObject;
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	public void Play() {
		balllight.SetActive(true);
		var moveAmount = new Vector3(-5, 0, 0);
		moveAmount.Scale(transform.lossyScale);

		iTween.MoveBy(gameObject, iTween.Hash("amount", moveAmount,"time",0.05,"delay",0,"space",Space.Self, "looptype", iTween.LoopType.pingPong));
		iTween.ScaleTo(gameObject, iTween.Hash("scale", new Vector3(1.2f, 1.2f, 1.2f), "time", 1.5f, "delay", 0, "oncomplete", "OnTweenComplete"));
		
		OpenPrizePanel();
	}
	
	public void OnTweenComplete() {
		iTween.Stop(gameObject);
		
		closeAction.Invoke();
	}
	
	public void OpenPrizePanel() {
		// The countdown is lowered before Panel.Open, so the draw already sees this opening
		// counted.
		GameManager.instance.skinCountdown--;
		 var prizePanel = Panel.Open("PrizePanel", (string action) => {
			 if (action == "Cancel") {
				 NMBaseController.GetInstance().DoGameOver();
			 }
		 }, null) as PrizePanel;
		 prizePanel.delayTime = 2f;
	}
}
