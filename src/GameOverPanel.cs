/*
 * Game over screen with replay and share actions. The no-ads button shows only while noAds is
 * false, and it is rechecked on every update so it hides as soon as noAds turns true.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameOverPanel : Panel
{
	private GameObject noAdsButton;

	override protected void OnStart()
	{
		base.OnStart();

		noAdsButton = transform.Find("NoAds").gameObject;
		noAdsButton.SetActive(!GameManager.instance.noAds);
	}

	override protected void OnUpdate()
	{
		base.OnUpdate();

		noAdsButton.SetActive(!GameManager.instance.noAds);
	}

    public void Replay()
    {
        // This method restarts the game itself only when CheckFreeTrial returns false. The panel
        // closes either way.
        if (!GameManager.instance.CheckFreeTrial())
        {
            GameController.GetInstance().Restart();
        }

        Close();
    }

    public void Share()
    {
        OnClick("Share");
        GameManager.instance.ShareApp ();
    }
}
