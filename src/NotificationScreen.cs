/*
 * Shows a full-screen notice for maintenance, access limitation or a forced update. Each of the
 * three static Show methods loads the same prefab with a fade and calls Setup with its Mode. Setup
 * fills in the headline, body, button label and end-time labels for that mode, and keeps the end
 * time as restartTime. Update then checks the clock every frame and restarts the app once that
 * time has come. The button opens the store during a forced update and the official site
 * otherwise, and the back key quits the app.
 */
using UnityEngine;
using Sisters;


public class NotificationScreen : UISceneNode {
	[SerializeField] UnityEngine.GameObject sleepingSheep;
	[SerializeField] UIButtonAOE buttonAoe;
	[SerializeField] UILabel headline;
	[SerializeField] UILabel mainText;
	[SerializeField] UILabel endTimeLocal;
	[SerializeField] UILabel endTimeUTC;

	private Mode mode;
	/// <summary>
	/// Time at which the app restarts itself; null means no restart is pending.
	/// </summary>
	private long? restartTime;

	private LanguageCode Lang;

	public override string Name { get { return "NotificationScreen"; } }

	public override UISceneAttributes Attributes { get { return base.Attributes; } }

	private string ButtonLabelString
	{
		get
		{
			// Only a forced update points the button at the store; every other mode uses the
			// site-link label.
			return mode == Mode.ForcedUpdate ? StoreLabelString : DMUtility.GetDicMappedString("MAINTENANCE_MAIN_DESCRIPTION_LINK_BUTTON");
		}
	}

	private string StoreLabelString
	{
		get
		{
			return DMUtility.GetDicMappedString("UPDATE_GOOGLE_LINK_GOOGLEPLAY");
		}
	}

	private string HeadlineText
	{
		get
		{
			switch (mode)
			{
			case Mode.Maintenance:
				return DMUtility.GetDicMappedString("MAINTENANCE_NOTICE_TITLE");  // メンテナンスのお知らせ
			case Mode.AccessLimitation:
				return DMUtility.GetDicMappedString("MAINTENANCE_BAN");  // アクセス制限中
			case Mode.ForcedUpdate:
				return DMUtility.GetDicMappedString("UPDATE_GOOGLE_HEADLINE");  // 更新のお知らせ
			default:
				// Any value other than the three named modes gives an empty headline.
				return string.Empty;
			}
		}
	}

	public enum Mode
	{
		Maintenance,
		AccessLimitation,
		ForcedUpdate
	}

	void Update()
	{
		if (restartTime == null)
		{
			return;
		}
		if (restartTime != null && RuntimeClock.Instance.Now >= restartTime.Value)
		{
			RebootController.Execute(true);
			// Clearing restartTime after the reboot call stops it from firing again on later
			// frames.
			restartTime = null;
		}
	}

	public static void ShowMaintenance(string description, long? endAt)
	{
		UISceneManager.Instance.AddScreen("Prefabs/Common/UI/NotificationScreen", new TransitionFade(), Daughters.CategoryEnum.Opening, (go) =>
		{
			var nscreen = go.GetComponent<NotificationScreen>();
			nscreen.Setup(Mode.Maintenance, description, endAt);
		}, true, false);
	}

	public static void ShowAccessLimitation(string description, long? endAt)
	{
		UISceneManager.Instance.AddScreen("Prefabs/Common/UI/NotificationScreen", new TransitionFade(), Daughters.CategoryEnum.Opening, (go) =>
		{
			var nscreen = go.GetComponent<NotificationScreen>();
			nscreen.Setup(Mode.AccessLimitation, description, endAt);
		}, true, false);
	}

	public static void ShowForceUpdate(string description)
	{
		UISceneManager.Instance.AddScreen("Prefabs/Common/UI/NotificationScreen", new TransitionFade(), Daughters.CategoryEnum.Opening, (go) =>
		{
			var nscreen = go.GetComponent<NotificationScreen>();
			// A forced update has no end time, so no restart is scheduled and the time labels stay
			// hidden.
			nscreen.Setup(Mode.ForcedUpdate, description, null);
		}, true, false);
	}

	public void OnButtonClick()
	{
		switch (mode)
		{
		case Mode.ForcedUpdate:
			HandleStoreClick();
			break;
		default:
			HandleOfficialSiteClick();
			break;
		}
	}

	public override void OnBackKey()
	{
		// 戻るボタン押下時にも終了させる。
		Application.Quit();
	}

	private void HandleStoreClick()
	{
		Application.OpenURL(AppConfig.StoreUrl);
	}

	private void HandleOfficialSiteClick()
	{
		Application.OpenURL("http://www.game-official-site.example/");
	}

	private void Setup(Mode mode, string description, long? endAt)
	{
		// Stops the background music when the notice appears.
		SoundManager.Instance.StopBGM(false);
		NGUIToolsAOE.SetUnifiedAnchorsToZero(GetComponent<UIRect>(), transform.root);
		var panel = GetComponent<UIPanel>();
		var collider = GetComponent<BoxCollider>();
		// Makes the collider as big as the panel, so it covers the whole screen.
		collider.size = new Vector3(panel.width, panel.height, 0);

		this.mode = mode;
		Lang = DeviceInfo.Instance.LanguageCode;
		restartTime = endAt;
		switch (mode)
		{
		case Mode.AccessLimitation:
		case Mode.ForcedUpdate:
			// Only Maintenance mode shows the sheep; access limitation and forced update hide it.
			sleepingSheep.SetActive(false);
			break;
		default:
			sleepingSheep.SetActive(true);
			break;
		}
		headline.text = HeadlineText;
		mainText.text = description;
		buttonAoe.mainLabel.text = ButtonLabelString;

		if (endAt != null)
		{
			var localEndAt = new LocalDateTime(endAt.Value);
			endTimeLocal.enabled = true;
			// Each format string fills its placeholder with the same end time, written once in
			// local time and once in UTC.
			endTimeLocal.text = string.Format(DMUtility.GetDicMappedString("MAINTENANCE_TIME_USER_LOCALE"), localEndAt.ToString());
			endTimeUTC.enabled = true;
			endTimeUTC.text = string.Format(DMUtility.GetDicMappedString("MAINTENANCE_TIME_UTC"), localEndAt.ToStringUTC());
		}
		else
		{
			endTimeLocal.enabled = false;
			endTimeUTC.enabled = false;
		}
	}
}
