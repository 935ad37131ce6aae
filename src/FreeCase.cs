/*
 * Runs a timed free case: Update shows a minutes:seconds countdown until the stored next-free time
 * passes, then switches to the openable look. A click while openable counts a cage open, shows the
 * prize panel and sets the next free time freeCaseTime minutes ahead.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class FreeCase : MonoBehaviour {

	private GameObject timePanel;
	private Text timer;
	private Transform stars;
	private Transform popHint;
	private ShakeCase shakeCase;
	private Image image;

	private Text openHint;

	private bool canOpen;

	private bool caseShake;

	// Use this for initialization
	void Start () {
		timePanel = transform.Find("TimePanel").gameObject;
		timer = transform.Find("TimePanel/Timer").GetComponent<Text>();
		stars = transform.Find("Stars");
		popHint = transform.Find("PopBg");
		openHint = transform.Find("OpenHint").GetComponent<Text>();
		shakeCase = transform.Find("Case").GetComponent<ShakeCase>();
		image = GetComponent<Image>();

		GetComponent<Button>().onClick.AddListener(() => {
			if (canOpen) {
				GameManager.instance.openCageCount++;
				var panel = Panel.Open("PrizePanel", null, "OverlayCanvas") as PrizePanel;
				panel.delayTime = 1;
				EzAnalytics.LogEvent("OpenCage", "Time", string.Empty, 0);
				GameManager.instance.nextFreeTime = DateTime.Now.AddMinutes(GameManager.instance.freeCaseTime).ToBinary();
				canOpen = false;
				stars.gameObject.SetActive(false);
				shakeCase.gameObject.SetActive(false);
				popHint.gameObject.SetActive(true);
				openHint.gameObject.SetActive(false);

				timePanel.SetActive(true);
				// The frame is opaque during the countdown; Update makes it transparent once the
				// case is ready.
				image.color = image.color.NewA(1);
			}
		});
	}

	// Update is called once per frame
	void Update () {
		// Once openable, the time is not rechecked until a click clears canOpen.
		if (canOpen) {
			return;
		}

		if (GameManager.instance.nextFreeTime < DateTime.Now.ToBinary()) {
			canOpen = true;
			stars.gameObject.SetActive(true);
			shakeCase.gameObject.SetActive(true);
			popHint.gameObject.SetActive(false);
			openHint.gameObject.SetActive(true);
			timePanel.SetActive(false);
			image.color = image.color.NewA(0);
		} else {
			var timeSpan = DateTime.FromBinary(GameManager.instance.nextFreeTime) - DateTime.Now;
			// Hours are not shown, so a wait of 1h05m30s reads 05:30.
			timer.text = string.Format("{0:00}:{1:00}", timeSpan.Minutes, timeSpan.Seconds);
		}
	}
}
