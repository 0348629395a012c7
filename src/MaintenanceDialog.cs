/// <summary>
/// Strong dialog showing a maintenance window's start and end times, each in local and UTC form.
/// Show queues the prefab, and Setup formats both timestamps through LocalDateTime with two
/// localized format strings. The OK button and the back key both run the stored callback and then
/// remove the screen.
/// </summary>
public class MaintenanceDialog : UISceneNode
{
	private const string TermsFormat = "{0} - {1}";
	private const string UndesidedKey = "MAINTENANCE_TIME_UNDECIDED";
	[UnityEngine.SerializeField]
	private UILabel startTitleLabel;
	[UnityEngine.SerializeField]
	private UILabel startTimeLabel;
	[UnityEngine.SerializeField]
	private UILabel startUtcTimeLabel;
	[UnityEngine.SerializeField]
	private UILabel endTitleLabel;
	[UnityEngine.SerializeField]
	private UILabel endTimeLabel;
	[UnityEngine.SerializeField]
	private UILabel endUtcTimeLabel;
	private System.Action callback;

	public override string Name
	{
		get
		{
			return "MaintenanceDialog";
		}
	}

	public override UISceneAttributes Attributes
	{
		get
		{
			return UISceneAttributes.StrongDialog;
		}
	}

	public static void Show(long startAt, long endAt, System.Action callback)
	{
		UISceneManager.Instance.AddScreen("Prefabs/Common/UI/MaintenanceDialog", new TransitionDialog(), Daughters.CategoryEnum.Common, delegate(UnityEngine.GameObject go)
		{
			go.GetComponent<MaintenanceDialog>().Setup(startAt, endAt, callback);
		}, false, false);
	}

	/// <summary>
	/// Each format string receives the formatted time as its {0} argument; start and end share the
	/// same two formats and differ only in the time passed.
	/// </summary>
	private void Setup(long startAt, long endAt, System.Action callback)
	{
		this.callback = callback;
		string localFormat = DMUtility.GetDicMappedString("MAINTENANCE_TIME_EARLY_USER_LOCALE");
		string utcFormat = DMUtility.GetDicMappedString("MAINTENANCE_TIME_EARLY_UTC");
		LocalDateTime startTime = new LocalDateTime(startAt);
		LocalDateTime endTime = new LocalDateTime(endAt);
		this.startTimeLabel.text = string.Format(localFormat, startTime.ToString());
		this.startUtcTimeLabel.text = string.Format(utcFormat, startTime.ToStringUTC());
		this.endTimeLabel.text = string.Format(localFormat, endTime.ToString());
		this.endUtcTimeLabel.text = string.Format(utcFormat, endTime.ToStringUTC());
	}

	/// <summary>
	/// The callback runs while the dialog is still on the screen stack, and the dialog is removed
	/// afterwards.
	/// </summary>
	public void OnClickOkButton()
	{
		if (this.callback != null)
		{
			this.callback();
		}
		UISceneManager.Instance.RemoveScreen(false);
	}

	public override void OnBackKey()
	{
		this.OnClickOkButton();
	}
}
