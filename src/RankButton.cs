/*
 * Opens the leaderboards through GameManager when the attached button is clicked.
 */
using UnityEngine;
using UnityEngine.UI;

public class RankButton : MonoBehaviour {

	private Image image;
	private Button button;

	// Use this for initialization
	void Start () {
		image = GetComponent<Image> ();
		button = GetComponent<Button> ();

		button.onClick.AddListener (delegate {
			GameManager.ShowLeaderboards();
		});
	}
}
