/*
 * Upgrade prompt whose texts come from remote config. When the upgrade is forced, Upgrade leaves
 * the panel open and Later quits the app after cancelling. Otherwise both buttons simply dismiss
 * the panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class UpgradePanel : Panel {

	override protected void OnStart()
	{
		base.OnStart();

		transform.Find("InnerPanel/Title").GetComponent<Text>().text = EzRemoteConfig.upgradeTitle;
		transform.Find("InnerPanel/Body").GetComponent<Text>().text = EzRemoteConfig.upgradeBody;
	}

	public void Upgrade()
	{
        OnClick("Upgrade");
		GameManager.instance.GotoUpgrade ();

		if (!EzRemoteConfig.upgradeForce) 
		{
			Close ();
		}
	}

	public void Later()
	{
		Cancel ();
		if (EzRemoteConfig.upgradeForce) 
		{
			Application.Quit ();
		}
	}
}
