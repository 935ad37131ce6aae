using UnityEngine;
using UnityEngine.UI;

public class ActivityRankItem : MonoBehaviour 
{
	public Text rankText;
	public Text nameText;
	public Text lengthText;
	
	public ActivityRankItem()
	{

	}

	public int rank {
		set { 
			rankText.text = value + "";
		}
	}

	public string userName{
		set{
			nameText.text = value;
		}
	}

	public string length{
		set{
			lengthText.text = value +"";
		}
	}

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
