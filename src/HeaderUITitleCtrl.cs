/// <summary>
/// Slides a title header in and out with a position tween whenever its Status changes, and can swap
/// the title text with an animation. Setting Status raises onStatusChanged, which Awake subscribes
/// to OnStatusChanged. Showing slides the header down from one panel height above its rest
/// position, Hiding plays the slide in reverse, and Hidden deactivates the object.
/// OnTweenPosFinished moves Showing to Active and Hiding to Hidden; when a text change is pending,
/// it writes the new text and slides the header back in instead. OnEnable creates the tween and
/// OnDisable destroys it.
/// </summary>
public class HeaderUITitleCtrl : UnityEngine.MonoBehaviour, IStateBase, IState<BasicUIState, HeaderUITitleCtrl>
{
	public float ShowHeaderDuration = 0.3f;
	private BasicUIState status;
	private TweenPosition tweenPos;
	private UIPanel panel;
	[UnityEngine.SerializeField]
	private UILabel label;
	private string labelText;
	private bool changingText;
	private UnityEngine.Vector3 posFrom;
	private UnityEngine.Vector3 posTo;
	private UISceneNode parentNode;
	private UISprite background;

	public event System.Action<HeaderUITitleCtrl> onStatusChanged;

	public BasicUIState Status
	{
		get
		{
			return this.status;
		}
		set
		{
			// Setting an unchanged value raises no event, so listeners never replay the same
			// transition.
			if (value == this.status)
			{
				return;
			}
			this.status = value;
			if (this.onStatusChanged != null)
			{
				this.onStatusChanged(this);
			}
		}
	}

	/// <summary>
	/// The text goes through the dictionary lookup unless isNonLocalize is set. An animated change
	/// while Active first hides the header and applies the text once the slide-out finishes; in any
	/// other state the header is shown directly with the text. Without animation, the text and
	/// Active state are set at once with no tween.
	/// </summary>
	public void ChangeLabel(string text, bool animate, bool isNonLocalize = false)
	{
		this.labelText = ((!isNonLocalize) ? DMUtility.GetDicMappedString(text) : text);
		if (animate)
		{
			if (this.status == BasicUIState.Active)
			{
				this.Status = BasicUIState.Hiding;
				this.changingText = true;
			}
			else
			{
				// Activating first lets OnEnable create the tween; OnStatusChanged does nothing
				// while tweenPos is null.
				base.gameObject.SetActive(true);
				this.label.text = this.labelText;
				this.Status = BasicUIState.Showing;
			}
		}
		else
		{
			this.label.text = this.labelText;
			this.Status = BasicUIState.Active;
			if (!base.gameObject.activeSelf)
			{
				base.gameObject.SetActive(true);
			}
		}
		// Follows the parent scene node so the label and background are redrawn when the parent
		// starts showing.
		this.parentNode = base.transform.parent.GetComponent<UISceneNode>();
		if (this.parentNode != null)
		{
			this.parentNode.onStatusChanged += new System.Action<UISceneNode>(this.OnStateChanged);
		}
		if (this.background == null)
		{
			this.background = this.label.transform.parent.GetComponent<UISprite>();
		}
	}

	private void Awake()
	{
		this.panel = base.GetComponent<UIPanel>();
		this.onStatusChanged += new System.Action<HeaderUITitleCtrl>(this.OnStatusChanged);
	}

	/// <summary>
	/// Positions are captured each time the object is enabled. For example, resting at y 0 with a
	/// panel height of 100, the header slides from y 100 to y 0.
	/// </summary>
	private void OnEnable()
	{
		this.posFrom = base.transform.localPosition;
		this.posFrom.y += this.panel.height;
		this.posTo = base.transform.localPosition;
		this.tweenPos = base.gameObject.AddComponent<TweenPosition>();
		this.tweenPos.AddOnFinished(new EventDelegate.Callback(this.OnTweenPosFinished));
		this.tweenPos.enabled = false;
	}

	private void OnDisable()
	{
		UnityEngine.Object.Destroy(this.tweenPos);
		this.tweenPos = null;
		if (this.parentNode != null)
		{
			this.parentNode.onStatusChanged -= new System.Action<UISceneNode>(this.OnStateChanged);
		}
	}

	private void OnStatusChanged(HeaderUITitleCtrl obj)
	{
		if (this.tweenPos != null)
		{
			switch (obj.status)
			{
			case BasicUIState.Showing:
				base.gameObject.SetActive(true);
				this.tweenPos.Play(this.posFrom, this.posTo, this.ShowHeaderDuration);
				break;
			case BasicUIState.Hiding:
				// Runs the last slide backwards, from the rest position toward the raised one.
				this.tweenPos.PlayReverse();
				break;
			case BasicUIState.Hidden:
				base.gameObject.SetActive(false);
				break;
			}
		}
	}

	private void OnTweenPosFinished()
	{
		if (this.changingText)
		{
			this.changingText = false;
			this.label.text = this.labelText;
			this.Status = BasicUIState.Showing;
		}
		else if (this.status == BasicUIState.Showing)
		{
			this.Status = BasicUIState.Active;
		}
		else if (this.status == BasicUIState.Hiding)
		{
			this.Status = BasicUIState.Hidden;
		}
	}

	private void OnStateChanged(UISceneNode node)
	{
		switch (node.Status)
		{
		case BasicUIState.Showing:
			this.label.MarkAsChanged();
			this.background.MarkAsChanged();
			break;
		}
	}
}
