/// <summary>
/// Shows a header message that fades in while its typewriter label types, stays for TextLifeTime
/// seconds after typing ends, then fades out and deactivates its object. ShowMessage stores the
/// text and either activates the object, whose OnEnable starts the fade-in, or restarts the fade-in
/// directly when the object is already active. A state enum links the callbacks: Tween sets
/// Showing, the typewriter's finish sets TypingFinished and records the time, Update starts the
/// fade-out as Hidding, and the alpha tween's finish deactivates only from Hidding.
/// </summary>
public class HeaderMsg : UnityEngine.MonoBehaviour
{
	private enum State
	{
		Deactivated,
		Showing,
		TypingFinished,
		Hidding
	}

	public float TextLifeTime = 3f;
	private TweenAlpha m_tweenAlpha;
	private UILabel m_label;
	private UIRoot m_root;
	private UIWidget m_sprite;
	private UILabelTypewriter m_typewriter;
	private HeaderMsg.State m_state;
	/// <summary>
	/// Holds the Time.time at which typing finished, not a running duration.
	/// </summary>
	private float m_elapsed;
	private string m_msg;

	private void OnEnable()
	{
		if (!string.IsNullOrEmpty(this.m_msg))
		{
			this.Tween();
		}
	}

	/// <summary>
	/// Wires the tween and typewriter callbacks, then deactivates the object so the header starts
	/// hidden. On first activation OnEnable runs before Start while m_msg is still null, so no
	/// tween is tried before these components exist.
	/// </summary>
	private void Start()
	{
		this.m_tweenAlpha = (base.gameObject.AddComponent("TweenAlpha") as TweenAlpha);
		this.m_tweenAlpha.onFinished.Clear();
		this.m_tweenAlpha.onFinished.Add(new EventDelegate(new EventDelegate.Callback(this.OnTweenAlphaFinished)));
		this.m_root = base.transform.root.GetComponent<UIRoot>();
		this.m_label = base.GetComponentInChildren<UILabel>();
		this.m_typewriter = this.m_label.GetComponent<UILabelTypewriter>();
		this.m_sprite = base.GetComponent<UIWidget>();
		this.m_typewriter.onFinished.Clear();
		this.m_typewriter.onFinished.Add(new EventDelegate(new EventDelegate.Callback(this.OnTypingFinished)));
		base.gameObject.SetActive(false);
	}

	private void Tween()
	{
		UISprite component = this.m_sprite.rightAnchor.target.GetComponent<UISprite>();
		this.m_label.text = this.m_msg;
		// A message that arrives mid-fade resumes from the current alpha instead of jumping to
		// transparent; only from Deactivated does the fade-in start at 0.
		if (this.m_state != HeaderMsg.State.Deactivated)
		{
			this.m_tweenAlpha.from = this.m_tweenAlpha.value;
		}
		else
		{
			this.m_tweenAlpha.from = 0f;
		}
		this.m_tweenAlpha.ResetToBeginning();
		this.m_tweenAlpha.to = 1f;
		this.m_tweenAlpha.duration = 1f;
		this.m_tweenAlpha.PlayForward();
		this.m_state = HeaderMsg.State.Showing;
	}

	private void OnTypingFinished()
	{
		this.m_elapsed = UnityEngine.Time.time;
		this.m_state = HeaderMsg.State.TypingFinished;
	}

	private void Update()
	{
		if (this.m_state != HeaderMsg.State.TypingFinished)
		{
			return;
		}
		float sinceTyped = UnityEngine.Time.time - this.m_elapsed;
		// For example, with TextLifeTime 3 and typing finished at time 10, the fade-out starts on
		// the first frame after time 13.
		if (sinceTyped > this.TextLifeTime)
		{
			this.m_tweenAlpha.to = 0f;
			this.m_tweenAlpha.from = this.m_tweenAlpha.value;
			this.m_tweenAlpha.ResetToBeginning();
			this.m_tweenAlpha.PlayForward();
			this.m_state = HeaderMsg.State.Hidding;
		}
	}

	private void OnTweenAlphaFinished()
	{
		// The fade-in's completion also raises this callback, but only a finished fade-out
		// deactivates the header.
		if (this.m_state == HeaderMsg.State.Hidding)
		{
			this.m_state = HeaderMsg.State.Deactivated;
			base.gameObject.SetActive(false);
		}
	}

	public void ShowMessage(string msg)
	{
		this.m_msg = msg;
		if (!base.gameObject.activeSelf)
		{
			base.gameObject.SetActive(true);
		}
		else
		{
			this.Tween();
		}
	}
}
