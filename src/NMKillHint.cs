/*
 * Shows a one-line kill message built from a localized template and two names, and hides itself
 * time seconds after each activation, because OnEnable schedules the hide.
 */
using UnityEngine;
using UnityEngine.UI;

public class NMKillHint : MonoBehaviour {

    Text text;

    public float time;

    // Use this for initialization
    void Awake () {
        text = GetComponent<Text>();
	}
	
    void Start()
    {

    }

    void OnEnable()
    {
        Invoke("Hint", time);
    }

	// Update is called once per frame
	void Update () {
		
	}

    public void SetText(string killerName,string killedName)
    {
        text.text = string.Format(Localization.GetText("KillHint"), killerName, killedName);
    }

    public void Hint()
    {
        this.gameObject.SetActive(false);
    }
}
