/*
 * Terms screen with four tabs; each tab looks up its text by key plus dicKeySuffix, splits it with
 * SplitLongTextIntoChunks at newlines using TextChunkSize, and shows the chunks through a
 * just-in-time list whose protocol spawns one label cell per chunk. The mode passed to Show
 * decides whether the agree and disagree buttons appear and whether a back button is offered.
 * OnEnable and OnDisable reset isInit, so the next activation sets the suffix and loads the terms
 * tab. Agreeing in Startup authenticates and moves to the battle tutorial; in Changed it goes
 * home.
 */
using System.Collections.Generic;
using Daughters;
using UnityEngine;

public class TermsCtrl : UISceneNode
{
	private const int TextChunkSize = 1000;

	[SerializeField] private UITab tabTerms;
	[SerializeField] private UITab tabPrivacy;
	[SerializeField] private UITab tabTrade1;
	[SerializeField] private UITab tabTrade2;
	[SerializeField] private GameObject buttons;
	[SerializeField] private GameObject longBgTab;
	[SerializeField] private GameObject shortBgTab;
	[SerializeField] private UISmartGrid grid;
	[SerializeField] private UIPanelMod panel;
	[SerializeField] private UIJITContent jitContent;

	public enum Mode
	{
		Startup,
		Changed,
		HelpPage,
	}

	/// <summary>
	/// Show overwrites this before the screen is used.
	/// </summary>
	private Mode mode = Mode.HelpPage;
	private bool isInit = false;
	private string dicKeySuffix;
	private System.Action onTransferred;

	public static void Show(Mode mode = Mode.HelpPage, Transition transition = null, System.Action onTransferred = null)
	{
		UISceneManager.Instance.AddScreen("Prefabs/Terms/TermsUI", transition, CategoryEnum.Opening, (go) =>
		{
			var script = go.GetComponent<TermsCtrl>();
			script.mode = mode;
			script.onTransferred = onTransferred;
			switch (mode)
			{
				case Mode.Startup:
				case Mode.Changed:
					script.buttons.SetActive(true);
					break;
				case Mode.HelpPage:
					script.buttons.SetActive(false);
					break;
				default:
					break;
			}
		});
	}
	
	protected override void OnActive()
	{
		base.OnActive();
		// The suffix must be set before any tab text is looked up, so it is set here ahead of
		// loading the first tab.
		if (isInit == false)
		{
			SetDicKeySuffix();
			OnTermsClicked();
		}
	}

	public override UISceneAttributes Attributes
	{
		get
		{
			switch (mode)
			{
				case Mode.Startup:
				case Mode.Changed:
					return UISceneAttributes.WeakHeader | UISceneAttributes.WeakFrame;

				default:
					return UISceneAttributes.ButtonBack | UISceneAttributes.WeakHeader | UISceneAttributes.WeakFrame;
			}
		}
	}

	public override string Name { get { return "TERMS_OF_USE_MAIN_TITLE"; } }

	public override void OnBackKey()
	{
		// While the agree buttons are shown, the back key does not close the screen but shows the
		// disagree dialog.
		if (buttons.activeSelf)
		{
			OnDisagreeClicked();
		}
		else
		{
			base.OnBackKey();
		}
	}
	
	void OnEnable()
	{
		tabTrade1.gameObject.SetActive(true);
		tabTrade2.gameObject.SetActive(true);
		
		longBgTab.SetActive(true);
		shortBgTab.SetActive(false);

		grid.Reposition();
		tabTerms.SetDefault(false);
		isInit = false;
	}

	void OnDisable()
	{
		jitContent.Empty();
		isInit = false;
	}

	private void SetupJitContent(IList<string> list)
	{
		if (isInit == false)
		{
			isInit = true;
		}
		// Cells use the panel's view width so each label wraps to the visible area.
		jitContent.proto = new TermsTextListProtocol(list, jitContent.gameObject, (int)panel.GetViewSize().x);
		jitContent.Populate(0, 0, 0);
	}

	private void SetDicKeySuffix()
	{
		dicKeySuffix = "_GP";
	}

	public class TermsTextListProtocol : JITContentProtocol
	{
		private IList<string> textList;
		private GameObject listRoot;
		private int clipWidth;

		public TermsTextListProtocol(IList<string> list, GameObject parent, int width)
		{
			textList = list;
			listRoot = parent;
			clipWidth = width;
		}

		public override int Len { get { return textList.Count; } }

		public override UIWidget CellAt(int index)
		{
			// Out-of-range indices return null instead of spawning a cell.
			if (index > (textList.Count - 1) || index < 0)
				return null;
 
			GameObject obj = ResourceManager.Spawn("Prefabs/Terms/TermsTextCell", listRoot.transform, CategoryEnum.Opening, true);
			UILabel label = obj.GetComponent<UILabel>();
			label.width = clipWidth;
			label.text = textList[index];
			return label;
		}

		public override void Retire(UIWidget cell)
		{
			ResourceManager.Unspawn(cell.gameObject);
		}
	}

	public void OnTermsClicked()
	{
		SetupJitContent(DMUtility.SplitLongTextIntoChunks(DMUtility.GetDicMappedString("TERMS_OF_USE_MAIN_TAB_1_DES" + dicKeySuffix), TextChunkSize, '\n'));
	}

	public void OnPrivacyClicked()
	{
		SetupJitContent(DMUtility.SplitLongTextIntoChunks(DMUtility.GetDicMappedString("TERMS_OF_USE_MAIN_TAB_2_DES" + dicKeySuffix), TextChunkSize, '\n'));
	}

	public void OnTrade1Clicked()
	{
		SetupJitContent(DMUtility.SplitLongTextIntoChunks(DMUtility.GetDicMappedString("TERMS_OF_USE_MAIN_TAB_3_DES" + dicKeySuffix), TextChunkSize, '\n'));
	}

	public void OnTrade2Clicked()
	{
		SetupJitContent(DMUtility.SplitLongTextIntoChunks(DMUtility.GetDicMappedString("TERMS_OF_USE_MAIN_TAB_4_DES" + dicKeySuffix), TextChunkSize, '\n'));
	}

	public void OnAgreeClicked()
	{
		switch (mode)
		{
			case Mode.Startup:
				// GotoNext and onTransferred are handed to the authentication call.
				SocialServiceManager.PlatformGameService.Authenticate(GotoNext, onTransferred, true);
				break;
			case Mode.Changed:
				Game.Instance.ChangeScene(SceneName.Home, true);
				break;
			default:
				break;
		}
	}

	public void GotoNext()
	{
		// Loads the battle background, sets it as the loading screen image, marks the battle
		// tutorial as started and switches to the battle scene.
		LoadTextureHelper.Load("ui-background.unity3d|bg-window-war", () =>
		{
			LoadingScreen.BackgroundImage = ResourceManager.Get<Texture2D>("ui-background.unity3d|bg-window-war", CategoryEnum.Battle);
			Model.Instance.TutorialModel.Progress = TutorialModel.ProgressEnum.BattleTutorial;
			Game.Instance.ChangeScene(SceneName.Battle, true);
			return;
		});
	}

	public void OnDisagreeClicked()
	{
		// The dialog has no action, so the screen stays open until the player agrees.
		UICommonDialog.Show(DMUtility.GetDicMappedString("START_UP_TERMS_OF_USE_CONFIRM"), UICommonDialog.ButtonStyle.Positive,
		                    DMUtility.GetDicMappedString("START_UP_TERMS_OF_USE_OK"), null);
	}
}
