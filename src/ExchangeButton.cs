using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class ExchangeButton : MonoBehaviour {

	// Use this for initialization
	void Start () {
		GetComponent<Button>().onClick.AddListener(() => {
			Panel.Open("ExchangePanel", null, null);
		});
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
