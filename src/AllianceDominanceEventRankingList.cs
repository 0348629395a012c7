/*
 * Shows the dominance event ranking of alliances under two tabs, one for total points and one for
 * high score. A static PreloadCommand fetches the background, the emblem atlas and the first
 * total-ranking page. Setup then caches the dominance services and snapshots the event status.
 * GetRankingDataList converts the preloaded page. Later tab clicks and scrolling go through
 * UpdateRankingList, which refuses to fetch once the event status differs from the snapshot.
 * Responses are converted to AllianceRankingData and handed to the base class's
 * UpdateRankingListCallback.
 */
using DataModel;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Daughters;
using Sisters;

/// <summary>
/// The list stores the selected award type in nowRankType, so the same value drives requests, tab
/// highlighting and the point label.
/// </summary>
public class AllianceDominanceEventRankingList : RankingListBase {

  // ダイナミックランキングのタブ設定
  private enum TabType {
    Total,
    HighScore,
  }

  private IDominance dominance;
  private IAllianceDominance allianceDominance;

  private DominanceRankingAwardType nowRankType;
  private DominanceEventStatus screenOpenStatus;

  public override int TabNum {
    get {
      // The tab count comes from the number of TabType members, currently two. Adding a member
      // adds a tab, which also needs cases in OnClickTabButton and GetTabTitleKey.
      return System.Enum.GetValues(typeof(TabType)).Length;
    }
  }

  public override string Name {
    get {
      return "DOMINANCE_ALLIANCE_ALL_RANKING_TITLE";
    }
  }

  public override string TopButtonKey {
    get {
      return "DOMINANCE_ALLIANCE_RESULT_RANKING_TITLE_TOP_BUTTON";
    }
  }

  public override string BackgroundBundleName {
    get {
      return "ui-background.unity3d|bg-window-dominance";
    }
  }

  protected override string CellPrefabPath {
    get {
      return "Prefabs/Ranking/Cell/AllianceDominanceRankingCell";
    }
  }

  protected override int RankScrollNum {
    get {
      return Model.Instance.D.Constant.DOMINANCE_RANKING_SCROLL_NUMBER;
    }
  }

  /// <summary>
  /// タブクリック時の呼び出しメソッド
  /// </summary>
  /// <param name="index">タブのインデックス</param>
  public override void OnClickTabButton(int index) {
    // An index outside TabType matches no case, so nowRankType and PointLabelKey keep their
    // previous values, but the list is still reloaded below.
    switch ((TabType)index) {
    case TabType.Total:
      nowRankType = DominanceRankingAwardType.total;
      PointLabelKey = "DOMINANCE_ALLIANCE_TOTAL_RANKING_POINT_TITLE";
      isConvPointTime = false;
      break;
    case TabType.HighScore:
      nowRankType = DominanceRankingAwardType.high_score;
      PointLabelKey = "DOMINANCE_ALLIANCE_HIGHSCORE_RANKING_POINT_TITLE";
      isConvPointTime = false;
      break;
    }

    OnCtrlTabValue(index);

    // リクエストタイプをリロードで処理
    var reqType = RankRequestType.Reflush;

    // 自分の順位を取得出来ていたら自分の順位前後でリクエストする
    var rank = allianceDominance == null ? 0 : allianceDominance.GetRank(nowRankType);
    // A rank of 0 means no own rank is known, including when allianceDominance is null. In that
    // case the list reloads from page 1; otherwise it is requested around the alliance's own
    // position.
    if (rank != 0) {
      reqType = RankRequestType.MyRank;
    }

    // ランキング情報を更新
    UpdateRankingList(reqType);
  }

  /// <summary>
  /// セルクリック時の呼び出しメソッド
  /// </summary>
  /// <param name="rankData">クリックしたセルの情報</param>
  protected override void OnCellClick(RankingData rankData) {
    // アライアンスのランキングの時はアライアンスプロフィールを呼ぶ
    if (rankData is AllianceRankingData) {
      // Only alliance entries open a profile and update LastSelectedID; any other RankingData
      // subtype is ignored.
      OtherAllianceProfile.Show(((AllianceRankingData)rankData).Alliance);
      LastSelectedID = rankData.ID;
    }
  }

  /// <summary>
  /// ダイナミックランキングのタブタイトルを取得
  /// </summary>
  /// <param name="index">タブのインデックス</param>
  /// <returns>タブのタイトル</returns>
  public override string GetTabTitleKey(int index) {
    switch ((TabType)index) {
    case TabType.Total:
      return "DOMINANCE_ALLIANCE_TOTAL_RANKING_TAB";
    case TabType.HighScore:
      return "DOMINANCE_ALLIANCE_HIGH_SCORE_RANKING_TAB";
    default:
      // Unknown indexes get an empty key rather than an exception.
      return string.Empty;
    }
  }

  /// <summary>
  /// ScreenTransition.Showing 開始直後のイベントを受け取るメソッド
  /// </summary>
  public override void OnShowing() {
    base.OnShowing();

    // ランキングの種類毎にタブのラベルの色を変更
    switch (nowRankType) {
    case DominanceRankingAwardType.total:
      OnCtrlTabValue((int)TabType.Total);
      break;
    case DominanceRankingAwardType.high_score:
      OnCtrlTabValue((int)TabType.HighScore);
      break;
    }
  }

  #region Preload
  /// <summary>
  /// Preload処理でインスタンスに格納される値
  /// </summary>
  private static PreloadCommand preloadCommand;

  public static PreloadCommand GetPrelaodCommand() {
    var dominance = Model.Instance.D.DominanceService.Dominance;
    var allianceDominance = Model.Instance.D.DominanceService.AllianceDominance;
    return preloadCommand = new PreloadCommand(dominance, allianceDominance);
  }

  public class PreloadCommand : ILoadingIndicatorCommand {
    /// <summary>
    /// Each asynchronous request increments required before it is issued, and its callback
    /// increments done. isDone is therefore true only when every started request has answered, and
    /// also trivially (0 == 0) before Process runs.
    /// </summary>
    private int required = 0;
    private int done = 0;

    private IDominance dominance;
    private IAllianceDominance allianceDominance;

    public IList<DominanceAllianceRanking> RankingList { get; private set; }

    public bool isDone {
      get {
        return required == done;
      }
    }

    public PreloadCommand(IDominance dominance, IAllianceDominance allianceDominance) {
      this.dominance = dominance;
      this.allianceDominance = allianceDominance;
    }

 
    public void Process() {
      // ReserveIfContains returning true means the asset is already held, so no load is requested
      // or counted.
      if (!ResourceManager.ReserveIfContains("ui-background.unity3d|bg-window-dominance")) {
        ++required;
        ResourceManager.AddLoadRequest<Texture2D>("ui-background.unity3d|bg-window-dominance", PriorityEnum.Asynchronous, LifeTimeEnum.OnLevelChange, delegate(Type type, string name) {
          ++done;
        });
      }

      if (!ResourceManager.ReserveIfContains("Prefabs/Atlas/ui-EmblemAtlas")) {
        ++required;
        ResourceManager.AddLoadRequest<Texture2D>("Prefabs/Atlas/ui-EmblemAtlas", PriorityEnum.Asynchronous, LifeTimeEnum.OnLevelChange, delegate(Type type, string name) {
          ++done;
        });
      }
       // 自分の順位を取得出来ていたら (ランキング情報が取得できていたら) 自分の順位でリクエストする
      var rank = allianceDominance == null ? 0 : allianceDominance.GetRank(DominanceRankingAwardType.total);
      // The ranking request is always counted, whichever of the two branches below issues it.
      ++required;
      // The same rule as in OnClickTabButton, but fixed to the total ranking because the screen
      // opens on the Total tab.
      if (rank == 0) {
        // 自分の順位を取得できていなければ、1 ページから取得する
        dominance.GetAllianceRanking(DominanceRankingAwardType.total, 1, delegate(IList<DominanceAllianceRanking> rankingList) {
          RankingList = rankingList;
          ++done;
        });
      } else {
        // 自分の順位で取得する
        allianceDominance.GetMyAllianceRanking(DominanceRankingAwardType.total, delegate(IList<DominanceAllianceRanking> rankingList) {
          RankingList = rankingList;
          ++done;
        });
      }
    }
  }
  #endregion

  #region RankingListBase オーバーライドメソッド

  /// <summary>
  /// 初回の Setup で呼ばれるメソッド
  /// </summary>
  /// <param name="listView">コンテンツに対応する UIJITContent</param>
  /// <param name="emptyRootTransform">空表示用の親 Transform</param>
  /// <param name="informationValueLabel">情報ラベル</param>
  public override void Setup(UIJITContent listView, Transform emptyRootTransform, UILabel informationValueLabel) {
    base.Setup(listView, emptyRootTransform, informationValueLabel);
    // MyID holds the alliance's ID, not the player's, because rows in this list are alliances.
    MyID = Model.Instance.D.AllianceService.MyAlliance.ID;
    PointLabelKey = "DOMINANCE_ALLIANCE_TOTAL_RANKING_POINT_TITLE";

    // UI 構築
    dominance = Model.Instance.D.DominanceService.Dominance;
    allianceDominance = Model.Instance.D.DominanceService.AllianceDominance;
    // This snapshot is compared on every later fetch, so any status change after opening blocks
    // further requests.
    screenOpenStatus = dominance.EventStatus;
    nowRankType = DominanceRankingAwardType.total;

    SetupListView();
  }

  /// <summary>
  /// ランキング情報を指定回数分取得
  /// </summary>
  /// <param name="reqType">リクエストタイプでの数値の扱い方が変わります</param>
  /// <param name="offset">リクエストするページ数</param>
  /// <param name="isAdd">ランキング情報の更新のみか追加かを指定</param>
  /// <param name="callback">処理終了時に呼ばれるコールバック</param>
  protected override void UpdateRankingList(RankRequestType reqType, int offset = 1, bool isAdd = false, Action callback = null) {
    // イベント終了済みならエラーを出してワールドマップへ遷移する
    if (dominance.EventStatus != screenOpenStatus) {
      // Any difference from the opening status shows the dialog and returns. The caller's callback
      // is not invoked on this path.
      UICommonDialog.Show(
        DMUtility.GetDicMappedString("DOMINANCE_ERROR_EVENT_END_WORLD_MAP_DIALOG_DES"),
        UICommonDialog.ButtonStyle.Positive,
        DMUtility.GetDicMappedString("DOMINANCE_ERROR_EVENT_END_WORLD_MAP_DIALOG_OK"),
        delegate { Utility.MoveTopHome(); },
        true);
      return;
    }

    // 読み込み済みのランキングを指定してるか
    var overNum = 0;
    // A page offset below 1 is turned into a count of already-loaded entries to skip. For example,
    // offset -4 gives overNum 5 and a request for page 1. If overNum reaches RankScrollNum,
    // nothing is fetched and only the callback runs.
    if (offset < 1) {
      overNum = 1 - offset;
      if (overNum >= RankScrollNum) {
        if (callback != null) callback();
        return;
      }
      offset = 1;
    }

    // リロードの処理
    if (reqType == RankRequestType.Reflush) {
      // The indicator is stopped only inside the response delegate, after the list has been
      // updated.
      UISceneManager.StartIndicator(true);
      // ランキング情報取得
      dominance.GetAllianceRanking(nowRankType
      , offset
      , delegate(IList<DominanceAllianceRanking> rankingList) {
        UpdateRankingListCallback(ConvRankingData(rankingList), reqType, overNum, isAdd, callback);
        UISceneManager.StopIndicator();
      });
      // 自分から取得する
    } else {
      // Every request type other than Reflush fetches around the alliance's own rank, and offset
      // is not used on this path.
      UISceneManager.StartIndicator(true);
      // ランキング情報取得
      allianceDominance.GetMyAllianceRanking(nowRankType, delegate(IList<DominanceAllianceRanking> rankingList) {
        UpdateRankingListCallback(ConvRankingData(rankingList), reqType, overNum, isAdd, callback);
        UISceneManager.StopIndicator();
      });
    }
  }

  /// <summary>
  /// 保持しているランキングデータを取得
  /// </summary>
  /// <returns>ランキングデータ</returns>
  protected override IList<RankingData> GetRankingDataList() {
    // This converts the page stored by the preload; it is not a fresh request.
    return ConvRankingData(preloadCommand.RankingList);
  }
  #endregion

  #region プライベートメソッド

  /// <summary>
  /// ランキングデータから RankingData に変換するメソッド
  /// </summary>
  /// <param name="rankingList">ランキングデータの一覧</param>
  /// <returns>RankingData の IList</returns>
  private IList<RankingData> ConvRankingData(IList<DominanceAllianceRanking> rankingList) {
    // Builds one AllianceRankingData per entry, keeping the server order. An empty input gives an
    // empty list.
    var retList = new List<RankingData>();
    foreach (var elm in rankingList) {
      retList.Add(new AllianceRankingData(elm));
    }
    return retList;
  }
  #endregion
}
