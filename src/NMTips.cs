/*
 * Shows one random tip at start, and because Random.Range with integer bounds excludes the upper
 * bound, the key is one of Tips1 to Tips11.
 */
using UnityEngine;
using UnityEngine.UI;

public class NMTips : MonoBehaviour {
    Text text;
	// Use this for initialization
	void Start () {
        text = GetComponent<Text>();
        text.text = Localization.GetText("Tips") + "：" + Localization.GetText("Tips" + UnityEngine.Random.Range(1, 12));
    }
	
	// Update is called once per frame
	void Update () {
		
	}
}
