/// <summary>
/// Loading screen with a progress bar and rotating tips. Show brings it up through the scene
/// manager with a fade transition. ShowWithRoot first loads the loading atlas materials, then
/// spawns the screen directly and makes it the scene manager's root. Setup resets the progress,
/// picks the background and shows the first tip. After that a new tip appears every
/// TIPS_DISPLAY_TIME seconds or on a tap or the back key, and the availableTap flag blocks overlap
/// while the hint fades out and back in. OnDisable unloads the loading materials and releases a
/// custom background image.
/// </summary>
public class LoadingScreen : UISceneNode
{
	/// <summary>
	/// Optional background that other code sets before showing; it replaces the default texture and
	/// is cleared, with unused assets unloaded, when the screen is disabled.
	/// </summary>
	public static UnityEngine.Texture2D BackgroundImage;
	public static readonly string SceneName = "LoadingScreen";
	private const int QueueCapacity = 6;
	private System.Action onActive;
	/// <summary>
	/// False during the tip fade, so a tap or the timer within those 0.3 plus 0.3 seconds does not
	/// start a second change.
	/// </summary>
	private bool availableTap;
	[UnityEngine.SerializeField]
	private UITextureBackground background;
	[UnityEngine.SerializeField]
	private UnityEngine.BoxCollider tipCollider;
	[UnityEngine.SerializeField]
	private UIProgressBar progressbar;
	[UnityEngine.SerializeField]
	private UILabel labelStatus;
	[UnityEngine.SerializeField]
	private UILabel labelTip;
	[UnityEngine.SerializeField]
	private UIWidget imageTipContainer;
	[UnityEngine.SerializeField]
	private UISprite imageTip;
	[UnityEngine.SerializeField]
	private UILabel imageTipLabel;
	[UnityEngine.SerializeField]
	private UISprite hintContainer;
	private float timeTip;
	[UnityEngine.SerializeField]
	private bool debugMode;
	private System.Collections.Generic.Queue<string> debugMessages = new System.Collections.Generic.Queue<string>(6);
	private float tipDuration;

	public override string Name
	{
		get
		{
			return LoadingScreen.SceneName;
		}
	}

	public override UISceneAttributes Attributes
	{
		get
		{
			return UISceneAttributes.None;
		}
	}

	public static void ShowWithRoot(System.Action<LoadingScreen> onShowCallback)
	{
		AtlasManager.ReplaceAtlasTextureService.Instance.LoadMaterials(Daughters.CategoryEnum.Loading, delegate
		{
			LoadingScreen.SetupWithRoot(onShowCallback);
		});
	}

	public static void Show(System.Action<LoadingScreen> onInitCallback, System.Action onShowCallback)
	{
		UISceneManager.Instance.AddScreen("Prefabs/Common/UI/LoadingScreen", new TransitionFade(), Daughters.CategoryEnum.Loading, delegate(UnityEngine.GameObject go)
		{
			LoadingScreen screen = go.GetComponent<LoadingScreen>();
			screen.onActive = onShowCallback;
			screen.Setup();
			if (onInitCallback != null)
			{
				onInitCallback.Invoke(screen);
			}
		}, false, false);
	}

	public override void OnBackKey()
	{
		this.OnScreenTap();
	}

	public float ProgressMain
	{
		get
		{
			return this.progressbar.value;
		}
		set
		{
			// Writes only when the value differs beyond float tolerance, which avoids redundant
			// bar updates.
			if (!UnityEngine.Mathf.Approximately(value, this.progressbar.value))
			{
				this.progressbar.value = value;
			}
		}
	}

	public void Setup()
	{
		this.tipCollider.enabled = false;
		this.availableTap = true;
		this.background.mainTexture = (LoadingScreen.BackgroundImage ?? LoadTextureHelper.Get("ui-background.unity3d|bg-window-war", base.Category));
		this.ProgressMain = 0f;
		this.timeTip = UnityEngine.Time.time;
		this.tipDuration = Model.Instance.D.Constant.TIPS_DISPLAY_TIME;
		DataModel.TipsInfo nextLoadingHint = Model.Instance.D.MiscServices.GetNextLoadingHint();
		this.SetupTips(nextLoadingHint.Graphic, nextLoadingHint.Text);
	}

	public void DebugAddTip(string str)
	{
	}

	public void DebugClickTip()
	{
	}

	public void OnScreenTap()
	{
		this.UpdateTip();
	}

	/// <summary>
	/// The show callback runs once and is cleared, so a later activation does not repeat it.
	/// </summary>
	protected override void OnActive()
	{
		if (this.onActive != null)
		{
			this.onActive();
			this.onActive = null;
		}
	}

	private static void SetupWithRoot(System.Action<LoadingScreen> onShowCallback)
	{
		UnityEngine.GameObject uiRoot = NGUIToolsAOE.GetUIRoot();
		UnityEngine.GameObject screenObject = ResourceManager.Spawn("Prefabs/Common/UI/LoadingScreen", uiRoot.transform, Daughters.CategoryEnum.Loading, true);
		LoadingScreen screen = screenObject.GetComponent<LoadingScreen>();
		// The old root is reset before this screen replaces it.
		UISceneManager.Instance.ResetRoot();
		UISceneManager.Instance.Root = screen;
		screen.Setup();
		if (onShowCallback != null)
		{
			onShowCallback.Invoke(screen);
		}
	}

	private void OnEnable()
	{
		NGUIToolsAOE.SetUnifiedAnchorsToZero(base.GetComponent<UIPanel>(), base.transform.root);
		this.timeTip = UnityEngine.Time.time;
	}

	private void OnDisable()
	{
		AtlasManager.ReplaceAtlasTextureService.Instance.UnloadMaterials(Daughters.CategoryEnum.Loading);
		this.debugMode = false;
		if (LoadingScreen.BackgroundImage != null)
		{
			this.background.mainTexture = null;
			LoadingScreen.BackgroundImage = null;
			UnityEngine.Resources.UnloadUnusedAssets();
		}
	}

	private void Update()
	{
		// For example, with tipDuration 5 and timeTip 20, UpdateTip is called every frame after
		// time 25, but returns early while a fade is running.
		if (UnityEngine.Time.time - this.timeTip > this.tipDuration)
		{
			this.UpdateTip();
		}
	}

	private void UpdateTip()
	{
		if (!this.availableTap)
		{
			return;
		}
		SoundManager.Instance.PlaySE("Play_UI_READ", null);
		// The timer restarts when a change begins, so a tap also postpones the next automatic
		// change.
		this.timeTip = UnityEngine.Time.time;
		this.availableTap = false;
		UIAnimationUtil.FadeOut(this.hintContainer, 0.3f, 0f, GoEaseType.Linear, delegate
		{
			DataModel.TipsInfo nextLoadingHint = Model.Instance.D.MiscServices.GetNextLoadingHint();
			this.SetupTips(nextLoadingHint.Graphic, nextLoadingHint.Text);
			UIAnimationUtil.FadeIn(this.hintContainer, 0.3f, 0f, GoEaseType.Linear, delegate
			{
				this.availableTap = true;
			});
		});
	}

	private void SetupTips(string hintGraphic, string text)
	{
		// A null or empty graphic counts as none. With a graphic, the image container shows the
		// text beneath the image and the plain label is hidden; without one, the reverse.
		bool hasGraphic = !string.IsNullOrEmpty(hintGraphic);
		if (hasGraphic)
		{
			this.imageTipContainer.alpha = 1f;
			this.imageTip.spriteName = hintGraphic;
			this.labelTip.alpha = 0f;
			this.imageTipLabel.text = text;
		}
		else
		{
			this.imageTipContainer.alpha = 0f;
			this.labelTip.alpha = 1f;
			this.labelTip.text = text;
		}
	}
}
