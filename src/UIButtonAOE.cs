/*
 * Wraps a UIButtonEvent and an optional UIButtonAnimation. Init runs from Awake or from the first
 * member that needs references, whichever comes first. It fills unassigned references from this
 * object and its children and subscribes to the event's state changes. Brightness changes and
 * button state changes both end in a LoadCommand call that gives the animation the current bright
 * value together with a button state.
 */
using UnityEngine;

[RequireComponent(typeof(UIButtonEvent))]
[RequireComponent(typeof(BoxCollider))]
public class UIButtonAOE : MonoBehaviour
{
	/// <summary>
	/// メインラベル参照
	/// </summary>
    public UILabel mainLabel;
	
	/// <summary>
	/// メインラベル参照(UILabelAOE)
	/// </summary>
	public UILabelAOE mainLabelAOE;
	
	/// <summary>
	/// localize関連
	/// </summary>
	public UILocalizeAOE localize;

	/// <summary>
	/// 有効状態のボタンがクリックされたときのイベント
	/// </summary>
	public UIButtonEvent buttonEvent;

	/// <summary>
	/// スケールアニメーション
	/// </summary>
	public UIButtonAnimation buttonAnimation;

	/// <summary>
	/// Guards Init so that its onStateChange subscription is added once per instance, even though
	/// several members call Init on first use.
	/// </summary>
	private bool initDone = false;

	/// <summary>
	/// 有効なボタンがクリックされた場合の効果音
	/// </summary>
	[HideInInspector, SerializeField]
	private string buttonEnabledSE = "Play_UI_DECIDE";

	/// <summary>
	/// 無効なボタンがクリックされた場合の効果音
	/// </summary>
	[HideInInspector, SerializeField]
	private string buttonDisabledSE = "Play_UI_ALERT";

	public virtual string GetEnabledSoundEffectEvent() { return buttonEnabledSE; }
	public virtual string GetDisabledSoundEffectEvent() { return buttonDisabledSE; }
	public void SetButtonEnabledSE(string se) { buttonEnabledSE = se; }
	public void SetButtonDisabledSE(string se) { buttonDisabledSE = se; }

	/// <summary>
	/// 基準サイズでの表示ON/OFF状態
	/// </summary>
	private bool mBright = true;
	/// <summary>
	/// Setting the same value does nothing. A change animates, unless it is made through
	/// SetBrightnessImmediate.
	/// </summary>
	public bool bright
	{
		get
		{
			return mBright;
		}
		set
		{
			SetBrightness(value, false);
		}
	}

	public void SetBrightnessImmediate(bool value)
	{
		SetBrightness(value, true);
	}

	private void SetBrightness(bool value, bool immediate)
	{
		// Repeated sets of the same value issue no animation command.
		if(value == mBright)
		{
			return;
		}

		mBright = value;

		// Brightness can be set before Awake, so Init runs here to resolve buttonEvent and
		// buttonAnimation before they are used.
		if(!initDone)
		{
			Init();
		}
		
		if (buttonAnimation != null)
		{
			buttonAnimation.LoadCommand(immediate, value, buttonEvent.GetState());
		}
	}

	/// <summary>
	/// ボタン有効状態
	/// </summary>
	public virtual bool isEnabled
	{
		get
		{
			if(!initDone)
			{
				Init();
			}

			// With no UIButtonEvent resolved, the button reads as disabled and writes are ignored.
			if(buttonEvent == null)
			{
				return false;
			}
			return buttonEvent.isEnabled;
		}
		set
		{
			if(!initDone)
			{
				Init();
			}

			if(buttonEvent == null)
			{
				return;
			}
			buttonEvent.isEnabled = value;
		}
	}

	/// <summary>
	/// 初期化
	/// </summary>
	/// <description>
	/// 参照を確実に解決したいときに利用する
	/// </description>
	public void EnsureInit()
	{
		if(!initDone)
		{
			Init();
		}
	}

    void Awake()
	{
		if(!initDone)
		{
			Init();
		}
    }

	/// <summary>
	/// mBright is reset directly instead of through SetBrightness, so going inactive issues no
	/// animation command.
	/// </summary>
	protected virtual void OnDisable()
	{
		//OnDisable が呼ばれてインスタンスが非アクティブになるたびに
		//ボタンのサイズは基準サイズに戻す
		mBright = true;
	}

	/// <summary>
	/// 初期化
	/// </summary>
    private void Init()
	{
		//各プロパティを設定する
        if (buttonEvent == null)
        {
			buttonEvent = GetComponent<UIButtonEvent>();
        }

        // Gives the event a back reference to this button and listens for its state changes.
        // initDone keeps this from running twice.
        if (buttonEvent != null)
        {
            buttonEvent.buttonRef = this;
        	buttonEvent.onStateChange += OnStateChange;
        }

		if(buttonAnimation == null)
		{
			buttonAnimation = GetComponent<UIButtonAnimation>();
		}

		if(buttonAnimation != null)
		{
			buttonAnimation.Init();
		}

		// When no label is assigned, the first UILabel found on this object or its children
		// becomes the main label. The AOE label and localize components are then looked up on that
		// label.
		if(mainLabel == null)
		{
			mainLabel = GetComponentInChildren<UILabel>();
		}

		if(mainLabel != null)
		{
			if(mainLabelAOE == null)
			{
				mainLabelAOE = mainLabel.GetComponent<UILabelAOE>();
			}

			if(localize == null)
			{
				localize = mainLabel.GetComponent<UILocalizeAOE>();
			}
		}
		
		//初期化済みにする
		initDone = true;
    }

    /// <summary>
    /// Forwards each state change from the button event to the animation, together with the current
    /// bright value.
    /// </summary>
    void OnStateChange(bool immediate,  UIButtonEvent.State state)
    {
        if(buttonAnimation == null)
		{
			return;
		}

		//表示ON/OFFはbrightで制御されているので、現在のbrightの値をそのまま渡す
		buttonAnimation.LoadCommand(false, bright, state);
    }
}
