using UnityEngine;
using UnityEngine.UI;

public class ReviveTitle : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
		gameObject.SetActive (Localization.GetLanguage () == "EN");
	}

	// Update is called once per frame
	void Update ()
	{
	
	}
}
