/*
 * Hosts every ranking list on one shared screen prefab. Static Show methods check preconditions,
 * run the list type's preload through the loading indicator, then add the screen and call
 * Setup<T>. Setup creates the matching RankingListBase subclass and lets it decide the list
 * contents, buttons, tabs and pull-to-refresh. It also lays out the list area, spins the two
 * refresh arrows and routes tab state changes back through CtrlTabValue. Button presses, tab
 * presses, lifecycle hooks and pull events are then forwarded to the stored listCtrl, so Setup
 * must have run before any of them.
 */
using System;
using Battle;
using DataModel;
using UnityEngine;

/// <summary>
/// ランキングシーン
/// </summary>
public class RankingScreen : UISceneNode
{
  /// <summary>ヘッダの高さ</summary>
  const int HeaderHeight = 56;

  /// <summary>タブの領域高さ</summary>
  const int TabAreaHeight = 128;

  /// <summary>タブ一枚の背景幅</summary>
  const int TabBodyWidth = 160;

  /// <summary>タブ一枚の背景高さ</summary>
  const int TabBodyHeight = 56;

  /// <summary>タブ枠の幅</summary>
  const int TabFrameSize = 20;

  /// <summary>Tweenのリスト</summary>
  private System.Collections.Generic.IList<GoTween> animList = new System.Collections.Generic.List<GoTween>();

  /// <summary>背景</summary>
  [SerializeField]
  private UITextureBackground background;

  // 要素を生成するJITコンポーネントの参照
  [SerializeField]
  private UIJITContent jitContent;

  // 逆さ回転矢印のスプライト参照
  [SerializeField]
  private UISprite kuForward;

  // 逆さ回転矢印のスプライト参照
  [SerializeField]
  private UISprite kuBack;

  /// <summary>タブ参照</summary>
  [SerializeField]
  private UITab[] tabList;

  /// <summary>タブ名参照</summary>
  [SerializeField]
  private UILabelAOE[] tabTitleList;

  /// <summary>上ボタン</summary>
  [SerializeField]
  private GameObject topButton;

  /// <summary>下ボタン</summary>
  [SerializeField]
  private GameObject subButton;

  /// <summary>上ボタン名称</summary>
  [SerializeField]
  private UILabel topButtonLabel;

  /// <summary>下ボタン名称</summary>
  [SerializeField]
  private UILabel subButtonLabel;

  /// <summary>倒した数などの情報領域</summary>
  [SerializeField]
  private GameObject informationArea;

  /// <summary>情報領域の数値参照</summary>
  [SerializeField]
  private UILabel informationValueLabel;

  /// <summary>情報領域のグリッド</summary>
  [SerializeField]
  private UISmartGrid informationGrid;

  /// <summary>タブ領域</summary>
  [SerializeField]
  private GameObject tabPanel;

  /// <summary>タブのグリッド</summary>
  [SerializeField]
  private UISmartGrid tabGrid;

  /// <summary>グリッパー用の灰色のFrame</summary>
  [SerializeField]
  private GameObject tabBG;
  
  /// <summary>スクロールエリア</summary>
  [SerializeField]
  private GameObject scollArea;

  /// <summary>PullRefresher コンポーネント</summary>
  [SerializeField]
  private UIPullToRefresh uiPullToRefresh;

  /// <summary>
  /// 処理を委譲したランキングリストクラス
  /// </summary>
  private RankingListBase listCtrl = null;

  /// <summary>回転しているアイコンのトゥイーン設定</summary>
  private GoTweenConfig kuForwardConfig = null;

  /// <summary>回転しているアイコンのトゥイーン設定</summary>
  private GoTweenConfig kuBackConfig = null;

  /// <summary>シーンのタイトル</summary>
  private string titleName;

  /// <summary>
  /// シーンのタイトル
  /// </summary>
  public override string Name
  {
    get
    {
      return this.titleName;
    }
  }

  /// <summary>
  /// 属性。必要に応じてフラグ追加する
  /// </summary>
  public override UISceneAttributes Attributes
  {
    get
    {
      return UISceneAttributes.ButtonClose | UISceneAttributes.WeakHeader | UISceneAttributes.WeakFrame;
    }
  }

  /// <summary>
  /// 支配ランキングリストを開く
  /// </summary>
  public static void ShowDominanceRankingList()
  {
    // While the dominance event is in SUMMARY status, a dialog is shown and the ranking is not
    // opened.
    if (Model.Instance.D.DominanceService.Dominance.EventStatus == DominanceEventStatus.SUMMARY)
    {
      UICommonDialog.Show(DMUtility.GetDicMappedString("DOMINANCE_ERROR_EVENT_TOTALIZATION_BEFORE_DIALOG_DES"), UICommonDialog.ButtonStyle.Positive, 
                          DMUtility.GetDicMappedString("DOMINANCE_ERROR_EVENT_TOTALIZATION_BEFORE_DIALOG_OK"));
      return;
    }

    // The screen is added only from the preload completion callback, after loading has finished.
    Preload<DominanceRankingList>(() => {
      SetupListView<DominanceRankingList>();
    });
  }

  /// <summary>
  /// 同盟支配イベントスコアランキングリストを開く
  /// </summary>
  public static void ShowAllianceDominanceEventRankingList()
  {
    // Same SUMMARY-status guard as ShowDominanceRankingList.
    if (Model.Instance.D.DominanceService.Dominance.EventStatus == DominanceEventStatus.SUMMARY)
    {
      UICommonDialog.Show(DMUtility.GetDicMappedString("DOMINANCE_ERROR_EVENT_TOTALIZATION_BEFORE_DIALOG_DES"), UICommonDialog.ButtonStyle.Positive,
                          DMUtility.GetDicMappedString("DOMINANCE_ERROR_EVENT_TOTALIZATION_BEFORE_DIALOG_OK"));
      return;
    }

    Preload<AllianceDominanceEventRankingList>(() => {
      SetupListView<AllianceDominanceEventRankingList>();
    });
  }

  /// <summary>
  /// 同盟支配メンバースコアランキングリストを開く
  /// </summary>
  public static void ShowAllianceDominanceMemberRankingList()
  {
    // Same SUMMARY-status guard as ShowDominanceRankingList.
    if (Model.Instance.D.DominanceService.Dominance.EventStatus == DominanceEventStatus.SUMMARY)
    {
      UICommonDialog.Show(DMUtility.GetDicMappedString("DOMINANCE_ERROR_EVENT_TOTALIZATION_BEFORE_DIALOG_DES"), UICommonDialog.ButtonStyle.Positive,
                          DMUtility.GetDicMappedString("DOMINANCE_ERROR_EVENT_TOTALIZATION_BEFORE_DIALOG_OK"));
      return;
    }

    Preload<AllianceDominanceMemberRankingList>(() =>
    {
      SetupListView<AllianceDominanceMemberRankingList>();
    });
  }

  /// <summary>
  /// アリーナランキングを開く
  /// </summary>
  public static void ShowArenaRankingList()
  {
    // The arena ranking has no event-status check and goes straight to preload.
    Preload<ArenaRankingList>(() => {
      SetupListView<ArenaRankingList>();
    });
  }

  /// <summary>
  /// ローディングインジケーターに必要なプリロードをさせるマップ
  /// </summary>
  private static System.Collections.Generic.IDictionary<System.Type, System.Func<ILoadingIndicatorCommand>> preloadFuncs
    = new System.Collections.Generic.Dictionary<System.Type, System.Func<ILoadingIndicatorCommand>>
    {
      { typeof(DominanceRankingList), DominanceRankingList.GetPrelaodCommand },
      { typeof(AllianceDominanceEventRankingList), AllianceDominanceEventRankingList.GetPrelaodCommand },
      { typeof(AllianceDominanceMemberRankingList), AllianceDominanceMemberRankingList.GetPrelaodCommand },
      { typeof(ArenaRankingList), ArenaRankingList.GetPrelaodCommand },
    };

  /// <summary>
  /// 必要なプリロードをさせるメソッド
  /// </summary>
  /// <typeparam name="T">ランキングリストの型</typeparam>
  /// <param name="onComplete">完了時のコールバック</param>
  public static void Preload<T> (Action onComplete) where T : RankingListBase
  {
    System.Type type = typeof (T);
    // A type with no entry in preloadFuncs skips the loading indicator, and onComplete runs
    // synchronously, at once.
    if (!preloadFuncs.ContainsKey(type))
    {
      // 対象外だったら何もしない
      onComplete();
      return;
    }

    // The type's factory builds a fresh command on each call; the loading indicator processes it
    // and then calls onComplete.
    UISceneManager.Instance.ProcessLoadingIndicatorCommand(preloadFuncs[type](), onComplete);
  }

  /// <summary>
  /// 各種ランキングの登録とタブの切り替えを行うリストビューファクトリー
  /// </summary>
  /// <typeparam name="T">ランキングリストの型</typeparam>
  private static void SetupListView<T> () where T : RankingListBase
  {
    System.Type type = typeof (T);

    // The screen prefab is added with a bottom transition, and Setup<T> runs in the callback once
    // the screen object exists.
    UISceneManager.Instance.AddScreen(
          "Prefabs/Ranking/RankingScreen",
          new TransitionBottom(),
          Daughters.CategoryEnum.PreBattle,
          screen => {
            RankingScreen rankingScreen = screen.GetComponent<RankingScreen>();
            rankingScreen.Setup<T>();
          });
  }

  /// <summary>
  /// セットアップ
  /// </summary>
  /// <typeparam name="T">ランキングリストの型</typeparam>
  /// <returns>生成したランキングリスト</returns>
  public T Setup<T> () where T : RankingListBase
  {
    System.Type type = typeof(T);

    // Only these four types are handled. Any other T leaves listCtrl as it was, which on a new
    // screen is null, so the exception below is thrown.
    if (type == typeof(DominanceRankingList))
    {
      this.listCtrl = new DominanceRankingList();
    }
    else if (type == typeof(AllianceDominanceEventRankingList))
    {
      this.listCtrl = new AllianceDominanceEventRankingList();
    }
    else if (type == typeof(AllianceDominanceMemberRankingList))
    {
      this.listCtrl = new AllianceDominanceMemberRankingList();
    }
    else if (type == typeof(ArenaRankingList))
    {
      this.listCtrl = new ArenaRankingList();
    }

    if (this.listCtrl == null)
    {
      throw new UnityException("no initialized setting !! [RankingScreen#Setup]");
    }

    // Both arrows turn a full 360 degrees about Z every 0.5 seconds, and -1 iterations makes GoKit
    // repeat the tween indefinitely; the tweens are kept in animList.
    this.kuForwardConfig = new GoTweenConfig()
      .localEulerAngles(new Vector3(0.0f, 0.0f, 360.0f), false)
      .setIterations(-1);
    this.kuBackConfig = new GoTweenConfig()
      .localEulerAngles(new Vector3(0.0f, 0.0f, 360.0f), false)
      .setIterations(-1);
    this.animList.Add(Go.to(this.kuForward.transform, 0.5f, this.kuForwardConfig));
    this.animList.Add(Go.to(this.kuBack.transform, 0.5f, this.kuBackConfig));

    // The background texture is looked up by the bundle name the list controller reports.
    this.background.mainTexture = ResourceManager.Get<Texture2D>(this.listCtrl.BackgroundBundleName, Daughters.CategoryEnum.PreBattle);

    bool isTabList = this.listCtrl.TabNum > 0;

    // Anchors are set from TabNum, a fixed property, so this can run before listCtrl.Setup.
    this.AdjustPositionList(isTabList);

    // this.transform becomes the root for the empty notice. listCtrl.Setup loads RankingList, so
    // the Len, Name and button checks below must come after it.
    this.listCtrl.Setup(this.jitContent, this.transform, this.informationValueLabel);
    this.listCtrl.SetTabValueCtrlDelegate(this.CtrlTabValue);
    this.titleName = this.listCtrl.Name;

    // The top button appears only when there is a key and at least one row.
    if (!string.IsNullOrEmpty(this.listCtrl.TopButtonKey) && this.listCtrl.Len > 0)
    {
      this.topButton.SetActive(true);
      this.topButtonLabel.text = DMUtility.GetDicMappedString(this.listCtrl.TopButtonKey);
    }
    else
    {
      this.topButton.SetActive(false);
    }

    if (!string.IsNullOrEmpty(this.listCtrl.SubButtonKey))
    {
      this.subButton.SetActive(true);
      this.subButtonLabel.text = DMUtility.GetDicMappedString(this.listCtrl.SubButtonKey);
    }
    else
    {
      this.subButton.SetActive(false);
    }

    // タブ
    for (int i = 0; i < this.tabList.Length; i++)
    {
      // Each tab slot asks the list for a title key, and an empty key hides that slot, so a list
      // can show fewer tabs than tabList holds.
      string key = this.listCtrl.GetTabTitleKey(i);

      if (string.IsNullOrEmpty(key))
      {
        this.tabList[i].gameObject.SetActive(false);
      }
      else
      {
        this.tabList[i].gameObject.SetActive(true);
        this.tabTitleList[i].Label.text = DMUtility.GetDicMappedString(key);
      }
    }

    // The panel's visibility follows TabNum, not the keys; the grid is repositioned after tab
    // visibility changes.
    this.tabPanel.SetActive(isTabList);
    this.tabGrid.Reposition();

    if (this.listCtrl.IsPullRefresh)
    {
      // The handler is set or cleared every time, so a list without pull-to-refresh also drops a
      // handler left from earlier.
      this.uiPullToRefresh.onPull = this.OnPullToRefresh;
    }
    else
    {
      this.uiPullToRefresh.onPull = null;
    }

    // The first tab starts selected.
    this.tabList[0].Value = true;

    // The information area shows only for lists that ask for it, and its grid is repositioned
    // afterwards.
    this.informationArea.SetActive(listCtrl.IsInformationArea);
    this.informationGrid.Reposition();

    return this.listCtrl as T;
  }

  /// <summary>
  /// 上ボタンを押下した時の処理　そのまま
  /// </summary>
  public void OnClickTopButton()
  {
    // A press on a hidden button is ignored.
    if (!this.topButton.activeSelf)
    {
      return;
    }

    this.listCtrl.OnClickTopButton();
  }

  /// <summary>
  /// 下ボタンを押下した時の処理　そのまま
  /// </summary>
  public void OnClickSubButton()
  {
    if (!this.subButton.activeSelf)
    {
      return;
    }

    this.listCtrl.OnClickSubButton();
  }

  /// <summary>
  /// 1枚目のタブを押下した
  /// </summary>
  public void OnClickTab1Button()
  {
    // The tab handlers are fixed to indexes 0, 1 and 2, so tabList needs at least three entries.
    if (!this.tabList[0].gameObject.activeSelf)
    {
      return;
    }

    this.listCtrl.OnClickTabButton(0);
  }

  /// <summary>
  /// 2枚目のタブを押下した
  /// </summary>
  public void OnClickTab2Button()
  {
    if (!this.tabList[1].gameObject.activeSelf)
    {
      return;
    }

    this.listCtrl.OnClickTabButton(1);
  }

  /// <summary>
  /// 3枚目のタブを押下した
  /// </summary>
  public void OnClickTab3Button()
  {
    if (!this.tabList[2].gameObject.activeSelf)
    {
      return;
    }

    this.listCtrl.OnClickTabButton(2);
  }

  /// <summary>
  /// OnActive のトリガー
  /// </summary>
  protected override void OnActive()
  {
    base.OnActive();
    // The list controller hears each lifecycle event after the base scene node has handled it.
    this.listCtrl.OnActive();
  }
  /// <summary>
  /// OnShowing のトリガー
  /// </summary>
  protected override void OnShowing()
  {
    base.OnShowing();
    this.listCtrl.OnShowing();
  }

  /// <summary>
  /// OnHiding のトリガー
  /// </summary>
  protected override void OnHiding()
  {
    base.OnHiding();
    this.listCtrl.OnHiding();
  }

  /// <summary>
  /// MonoBehavior のトリガー
  /// </summary>
  private void OnDisable()
  {
    // Disabling the screen empties the JIT view of its cells.
    this.jitContent.Empty();
  }

  /// <summary>
  /// タブの状態を切り替える
  /// </summary>
  /// <param name="index">タブの番号</param>
  /// <param name="isValue">選択状態</param>
  /// <param name="isEnabled">有効かどうか</param>
  private void CtrlTabValue(int index, bool isValue, bool isEnabled)
  {
    // Called through the delegate the list controller received in Setup, so the list can select or
    // disable a tab by index.
    this.tabList[index].Value = isValue;
    this.tabList[index].isEnabled = isEnabled;
  }

  /// <summary>
  /// プルリフレッシュのイベントハンドラ
  /// </summary>
  /// <param name="dir">プルする時の方向</param>
  /// <returns>何らかの処理を実行すればtrue しなければfalse</returns>
  private bool OnPullToRefresh(UIPullToRefresh.Direction dir)
  {
    // The bool from listCtrl says whether a request was started; the completion callback tells
    // uiPullToRefresh the list was refreshed.
    return this.listCtrl.OnPullToRefresh(dir, () =>
    {
      this.uiPullToRefresh.OnWillRefreshList();
    });
  }

  /// <summary>
  /// リストの幅を調整する
  /// </summary>
  /// <param name="isTabList">タブがある見やすい表示にするか</param>
  private void AdjustPositionList(bool isTabList)
  {
    // タブリストの表示切り替え
    Transform target = this.scollArea.transform;
    Transform parent = target.parent;
    // The scroll area is anchored to all four edges of its parent.
    UIRect uiWidget = this.scollArea.GetComponent<UIRect>();

    // The top inset is 0 with tabs and 72 without.
    System.Collections.Generic.List<NGUIToolsAOE.AnchorSetting> objectSetting =
      new System.Collections.Generic.List<NGUIToolsAOE.AnchorSetting>()
      {
        new NGUIToolsAOE.AnchorSetting(parent, NGUIToolsAOE.AnchorSlot.Left, NGUIToolsAOE.AnchorValue.Left, 0),
        new NGUIToolsAOE.AnchorSetting(parent, NGUIToolsAOE.AnchorSlot.Right, NGUIToolsAOE.AnchorValue.Right, 0),
        new NGUIToolsAOE.AnchorSetting(parent, NGUIToolsAOE.AnchorSlot.Top, NGUIToolsAOE.AnchorValue.Top, isTabList ? 0 : 72),
        new NGUIToolsAOE.AnchorSetting(parent, NGUIToolsAOE.AnchorSlot.Bottom, NGUIToolsAOE.AnchorValue.Bottom, 0),
      };

    NGUIToolsAOE.SetAnchors(uiWidget, objectSetting);
    
    if (isTabList)
    {
      // タブリストなら呼ぶ。タブの枠を作る
      target = this.tabBG.transform;
      parent = target.parent;
      // The grey tab frame is centred on its parent: TabBodyWidth per tab plus TabFrameSize wide,
      // and TabBodyHeight tall. With 3 tabs, (160*3+20)/2 = 250 puts the edges at -250 and +250,
      // and 56/2 = 28 gives top -28 and bottom +28.
      objectSetting = new System.Collections.Generic.List<NGUIToolsAOE.AnchorSetting>()
      {
        new NGUIToolsAOE.AnchorSetting(parent, NGUIToolsAOE.AnchorSlot.Left, NGUIToolsAOE.AnchorValue.Center, -(TabBodyWidth * this.listCtrl.TabNum + TabFrameSize) / 2),
        new NGUIToolsAOE.AnchorSetting(parent, NGUIToolsAOE.AnchorSlot.Right, NGUIToolsAOE.AnchorValue.Center, (TabBodyWidth * this.listCtrl.TabNum + TabFrameSize) / 2),
        new NGUIToolsAOE.AnchorSetting(parent, NGUIToolsAOE.AnchorSlot.Top, NGUIToolsAOE.AnchorValue.Center, -(TabBodyHeight / 2)),
        new NGUIToolsAOE.AnchorSetting(parent, NGUIToolsAOE.AnchorSlot.Bottom, NGUIToolsAOE.AnchorValue.Center, (TabBodyHeight / 2)),
      };
      NGUIToolsAOE.SetAnchors(this.tabBG.GetComponent<UIWidget>(), objectSetting);
      // The sprite's height is set to TabBodyHeight to match the anchored span.
      this.tabBG.GetComponent<UISprite>().height = TabBodyHeight;
    }
  }
}
