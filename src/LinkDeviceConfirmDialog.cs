/// <summary>
/// Strong dialog that shows a player's id, name and level for confirmation before linking a device,
/// and reports the choice through the two callbacks given to Show. Show queues the prefab on the
/// scene manager; once the prefab is created, it fills the labels and stores the callbacks. Confirm
/// and cancel each remove the screen first and then invoke their callback, and the back key counts
/// as cancel.
/// </summary>
public class LinkDeviceConfirmDialog : UISceneNode
{
	[UnityEngine.SerializeField]
	private UILabel playerIdLabel;
	[UnityEngine.SerializeField]
	private UILabel playerNameLabel;
	[UnityEngine.SerializeField]
	private UILabel playerLevelLabel;
	private System.Action onComplete;
	private System.Action onCancel;

	public override UISceneAttributes Attributes
	{
		get
		{
			return UISceneAttributes.StrongDialog;
		}
	}

	public override void OnBackKey()
	{
		this.OnCancel();
	}

	public static void Show(int id, string name, int level, System.Action onComplete, System.Action onCancel)
	{
		UISceneManager.Instance.AddScreen("Prefabs/Common/UI/LinkDeviceConfirmDialog", new TransitionDialog(), Daughters.CategoryEnum.Common, delegate(UnityEngine.GameObject go)
		{
			LinkDeviceConfirmDialog dialog = go.GetComponent<LinkDeviceConfirmDialog>();
			dialog.Setup(id, name, level);
			dialog.onComplete = onComplete;
			dialog.onCancel = onCancel;
		}, false, false);
	}

	private void Setup(int id, string name, int level)
	{
		this.playerIdLabel.text = id.ToString();
		this.playerNameLabel.text = name;
		this.playerLevelLabel.text = level.ToString();
	}

	public void OnComplete()
	{
		UISceneManager.Instance.RemoveScreen(false);
		if (this.onComplete != null)
		{
			this.onComplete();
		}
	}

	public void OnCancel()
	{
		UISceneManager.Instance.RemoveScreen(false);
		if (this.onCancel != null)
		{
			this.onCancel();
		}
	}
}
