/*
 * Fades this object and its children to transparent over half a second, after a one-second delay.
 */
using UnityEngine;

public class CageInnerPanel : MonoBehaviour {
	public CageInnerPanel ()	{	}
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	public void Play() {
		iTween.FadeTo(gameObject, iTween.Hash("alpha", 0, "time", 0.5f, "delay", 1.0f, "includechildren", true));
	}
}
