/*
 * Rocks the object between 5 and -5 degrees, one leg every 0.1 s. iTween fires oncomplete on each
 * ping-pong leg, so after shakeCount legs the object is stopped, levelled and shaken again after
 * intervalTime. Enabling the object restarts the shake.
 */
using UnityEngine;

public class ShakeCase : MonoBehaviour {
	private int count = 0;
	public int shakeCount = 6;
	public float intervalTime = 5f;
	public ShakeCase ()	{	}
	// Use this for initialization
	void Start () {
	}
	
	void OnEnable() {
		Shake();
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	public void Shake() {
		transform.eulerAngles = new Vector3(0, 0, 5);
		iTween.RotateTo(gameObject, iTween.Hash("rotation", new Vector3(0, 0, -5), "time", 0.1f, "islocal", true, "easetype", iTween.EaseType.easeInOutSine, "looptype", iTween.LoopType.pingPong, "oncomplete", "OnComplete"));
	}
	
	public void OnComplete() {
		if (++count == shakeCount) {
			count = 0;
			iTween.Stop(gameObject);
			transform.eulerAngles = new Vector3(0, 0, 0);
			Invoke("Shake", intervalTime);
		}
	}
}
