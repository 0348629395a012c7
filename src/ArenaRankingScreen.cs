/*
 * Opens the arena ranking screen. A static entry point runs the list's preload command through the
 * loading indicator, then adds the screen prefab and calls Setup on it. Setup builds the
 * ArenaRankingList controller, which fills the JIT content, supplies the title and top-button key,
 * and handles pull-to-refresh. The screen's lifecycle callbacks and top-button click are forwarded
 * to that controller, so Setup must run before the screen becomes active.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DataModel;
using Sisters;

public class ArenaRankingScreen : UISceneNode {

	[SerializeField]
	private UITextureBackground background;

	[SerializeField]
	private UIJITContent jitContent;

	[SerializeField]
	private UISprite kuForward;
	[SerializeField]
	private UISprite kuBack;

	[SerializeField]
	private GameObject topButton;
	[SerializeField]
	private UILabel topButtonLabel;

	RankingListBase listCtrl;

	IList<GoTween> animList = new List<GoTween>();

	GoTweenConfig kuForwardConfig;
	GoTweenConfig kuBackConfig;

	string titleName;

	#region RankingList

	public override string Name {
		get { return titleName; }
	}

	public override UISceneAttributes Attributes {
		get { return UISceneAttributes.ButtonClose | UISceneAttributes.WeakHeader | UISceneAttributes.WeakFrame; }
	}

	/// <summary>
	/// Maps a ranking list type to the factory for its preload command. Preload looks up
	/// ArenaRankingList here and skips loading when there is no entry.
	/// </summary>
	static IDictionary<Type, Func<ILoadingIndicatorCommand>> preloadFuncs = new Dictionary<Type, Func<ILoadingIndicatorCommand>> {
		// arena ranking
		{ typeof(ArenaRankingList), ArenaRankingList.GetPrelaodCommand },
	};

	#endregion

	#region [shared] event

	public static void ShowArenaRankingList() {
		Preload(SetupListView);
	}
	
	/// <summary>
	/// プリロードして、イベントを発生させます。 内部限定処理ではありません。ランキング系のクラスを継承して作成される場合はこれを使用しても良いです。
	/// </summary>
	/// <param name="onComplete">On complete.</param>
	public static void Preload(Action onComplete) {
		var type = typeof(ArenaRankingList);
		// With no registered preload factory the callback fires at once. Otherwise the loading
		// indicator processes a freshly built command and calls onComplete when it is done.
		if (!preloadFuncs.ContainsKey(type)) {
			onComplete();
		}
		else {
			UISceneManager.Instance.ProcessLoadingIndicatorCommand(preloadFuncs[type](), onComplete);
		}
	}

	static void SetupListView() {
		UISceneManager.Instance.AddScreen("Prefabs/Ranking/ArenaRankingUI", new TransitionBottom(), Daughters.CategoryEnum.PreBattle,
			(go) => {
				go.GetComponent<ArenaRankingScreen>().Setup();
			});
	}

	// create list header button
	public RankingListBase Setup() {
		listCtrl = new ArenaRankingList();
		
		if(listCtrl == null) {
			throw new UnityException("no initialized setting !! [ArenaRankingList#Setup]");
		}

		// Both spinners turn 360 degrees around z every 0.5 seconds, and an iteration count of -1
		// makes the tweens repeat without end.
		kuForwardConfig = new GoTweenConfig().localEulerAngles(new Vector3(0, 0, 360)).setIterations(-1);
		kuBackConfig = new GoTweenConfig().localEulerAngles(new Vector3(0, 0, 360)).setIterations(-1);
		animList.Add(Go.to(kuForward.transform, 0.5f, kuForwardConfig));
		animList.Add(Go.to(kuBack.transform, 0.5f, kuBackConfig));

		background.mainTexture = ResourceManager.Get<Texture2D>("ui-background.unity3d|bg-window-arena", Daughters.CategoryEnum.PreBattle);
		
		listCtrl.Setup(jitContent, this.transform);
		titleName = listCtrl.Name;
		// The top button appears only when the list supplies a dictionary key and has at least one
		// entry. OnClickTopButton ignores clicks while the button is hidden.
		if (!string.IsNullOrEmpty(listCtrl.TopButtonKey) && listCtrl.Len > 0) {
			topButton.SetActive(true);
			topButtonLabel.text = DMUtility.GetDicMappedString(listCtrl.TopButtonKey);
		}
		else {
			topButton.SetActive(false);
		}
		uiPullToRefresh.onPull = OnPullToRefresh;
		return listCtrl;
	}

	public void OnClickTopButton() {
		if (!topButton.activeSelf) {
			return;
		}
		listCtrl.OnClickTopButton();
	}

	#endregion

	#region [Common] Screen event

	/// <summary>
	/// These forwards dereference listCtrl, which exists only after Setup has run.
	/// </summary>
	protected override void OnActive() {
		base.OnActive();
		listCtrl.OnActive();
	}

	protected override void OnShowing() {
		base.OnShowing();
		listCtrl.OnShowing();
	}

	protected override void OnHiding() {
		base.OnHiding();
		listCtrl.OnHiding();
	}

	void OnDisable() {
		jitContent.Empty();
	}

    #endregion

    #region Pull To Refresh

    private bool OnPullToRefresh(UIPullToRefresh.Direction dir)
    {
        // The controller decides whether the pull starts a refresh and returns that answer to the
        // pull component. The callback lets the controller tell the component when the list will
        // refresh.
        return listCtrl.OnPullToRefresh(dir, () =>
        {
            uiPullToRefresh.OnWillRefreshList();
        });
    }

	#endregion

	[SerializeField] private UIPullToRefresh uiPullToRefresh;
}
