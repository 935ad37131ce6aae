/*
 * Shows a promo image. Tapping blank space cancels the panel only when the promo is not forced,
 * and Download opens the promo and then closes the panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class PromoPanel : Panel
{
	override protected void OnStart ()
	{
		base.OnStart();
		GetComponentInChildren<WebImage> ().Load (GameManager.instance.promoImage);

        cancelByClickBlank = !EzRemoteConfig.promoForce;
    }

	public void Download()
	{
        OnClick("Download");
		GameManager.instance.GotoPromo ();
		Close ();
	}
}
