/*
 * Decides, when the button starts, whether a cage opening is free or paid for by an ad. While
 * openCageCount is below maxFreeOpenCageCount, it uses up one free opening and shows
 * imageSprite[0]; otherwise it shows imageSprite[1].
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class CageOpenButton : MonoBehaviour {
	public UnityEngine.Events.UnityEvent openAction;
	public UnityEngine.Events.UnityEvent closeAction;
	public Sprite[] imageSprite;
	
	private Image image;
	// Use this for initialization
	void Start () {
		image = transform.Find("Image").GetComponent<Image>();
		if (GameManager.instance.openCageCount < GameManager.instance.maxFreeOpenCageCount) {
			// The count rises when the button appears, not when it is clicked, so merely showing
			// the button uses up a free opening.
			GameManager.instance.openCageCount++;
			image.sprite = imageSprite[0];
		}
		else {
			image.sprite = imageSprite[1];
			EzAnalytics.LogEvent("Ads", "Lottery", "Show");
		}
			
        gameObject.GetComponent<Button>().onClick.AddListener(delegate
        {
			// The shown sprite decides the path. A rewarded video invokes openAction when it
			// succeeds and closeAction when it is canceled.
			if (image.sprite == imageSprite[0]) {
				openAction.Invoke();
			}
			else {
				EzAnalytics.LogEvent("Ads", "Lottery", "Click");
				EzAds.ShowRewardedVideo(() => {
					openAction.Invoke();
					EzAnalytics.LogEvent("Ads", "Lottery", "Rewarded");
				}, () => {
					closeAction.Invoke();
					EzAnalytics.LogEvent("Ads", "Lottery", "Canceled");
				});
			}
        });
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
