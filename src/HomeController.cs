using UnityEngine;

using CalneTo;

public class HomeController : MonoBehaviour
{
	/// <summary>
	/// 活动对象
	/// </summary>
	public GameObject activityObj;
	/// <summary>
	/// 新活动提示灯
	/// </summary>
	public Lamp lamp = null;
	/// <summary>
	/// 留言图标对象
	/// </summary>
	public GameObject message;
	GameObject rewardButton;
	GameObject exchangeButton;

	static HomeController _instance = null;

	public static HomeController GetInstance()
	{
		if (_instance == null)
		{
			_instance = FindObjectOfType<HomeController>();
		}
		return _instance;
	}
	// Use this for initialization
	void Start()
	{
        GoogleAnalyticsV4.instance.LogScreen("Home");

        rewardButton = transform.Find("Reward").gameObject;
		exchangeButton = transform.Find("RightPanel/Exchange").gameObject;
		exchangeButton.SetActive(false);
	}

	// Update is called once per frame
	void Update()
	{
		activityObj.SetActive(GameManager.instance.activityOpen);

		rewardButton.SetActive(!EzRemoteConfig.noAds && EzAds.IsRewardedVideoReady() && GameManager.instance.showFreeCoin);
		if (Application.platform == RuntimePlatform.Android)
		{
			exchangeButton.SetActive(EzRemoteConfig.exchangeOn);
		}

		if (Input.GetKeyDown(KeyCode.Escape))
		{
			EzPrefs.Save();
			Application.Quit();
		}
	}

	/// <summary>
	/// 打开活动窗口
	/// </summary>
	public void OpenActivity()
	{
		Panel.Open("ActivityPanel");
	}

	/// <summary>
	/// 显示活动提示灯
	/// </summary>
	public void ShowActivityHint(string name)
	{
		lamp.text = name;
		lamp.gameObject.SetActive(true);
	}

	/// <summary>
	/// 显示留言图标
	/// </summary>
	public void ShowMessage()
	{
		message.SetActive(true);
	}

	/// <summary>
	/// 隐藏留言图标
	/// </summary>
	public void HideMessage()
	{
		message.SetActive(false);
	}

	/// <summary>
	/// 点击留言图标
	/// </summary>
	public void OnMessageClick()
	{
		Panel.Open("ActivityPiecePanel");
	}
}
