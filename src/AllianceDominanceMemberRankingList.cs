/*
 * Shows how each member of the player's alliance contributed to the dominance event, with tabs for
 * total and high-score points. The whole member ranking arrives in one response. ConvRankingData
 * turns it into a mixed list: a total-points header, a main-member bar, the main members, and
 * optionally a sub-member bar followed by the sub members. CellAt is overridden so header rows
 * spawn their own prefabs while member rows use the shared RankingCell. A preload command supplies
 * the first response, and later tab changes refetch through UpdateRankingList, which stops once
 * the event status changes.
 */
using DataModel;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Daughters;
using Sisters;

public class AllianceDominanceMemberRankingList : RankingListBase {

  // ダイナミックランキングのタブ設定
  private enum TabType {
    Total,
    HighScore,
  }

  private IDominance dominance;
  private IAllianceDominance allianceDominance;

  private DominanceRankingAwardType nowRankType;
  private DominanceEventStatus screenOpenStatus;

  /// <summary>
  /// Written by ConvRankingData and read by CellAt for the total header, so it always reflects the
  /// most recent conversion.
  /// </summary>
  private int totalPoint;

  public override int TabNum {
    get {
      return System.Enum.GetValues(typeof(TabType)).Length;
    }
  }

  public override string Name {
    get {
      return "DOMINANCE_ALLIANCE_MEMBER_STATUS_TITLE";
    }
  }

  // プルリフレッシュの有効化
  public override bool IsPullRefresh {
    get {
      // Pull-to-refresh is turned off for this list.
      return false;
    }
  }

  public override bool IsInformationArea {
    get {
      return true;
    }
  }

  public override string BackgroundBundleName {
    get {
      return "ui-background.unity3d|bg-window-dominance";
    }
  }

  protected override string CellPrefabPath {
    get {
      return "Prefabs/Ranking/Cell/PersonDominanceRankingCell";
    }
  }

  protected override int RankScrollNum {
    get {
      // The skip limit used by the offset check in UpdateRankingList comes from the alliance
      // service's MaxScoutSearchCount rather than a dominance constant.
      return Model.Instance.D.AllianceService.MaxScoutSearchCount;
    }
  }

  protected override bool IsSetupListMyCell {
    get {
      return false;
    }
  }

  /// <summary>
  /// タブクリック時の呼び出しメソッド
  /// </summary>
  /// <param name="index">タブのインデックス</param>
  public override void OnClickTabButton(int index) {
    switch ((TabType)index) {
    case TabType.Total:
      nowRankType = DominanceRankingAwardType.total;
      PointLabelKey = "DOMINANCE_ALLIANCE_SOLO_TOTAL_POINT_GET";
      isConvPointTime = false;
      break;
    case TabType.HighScore:
      nowRankType = DominanceRankingAwardType.high_score;
      PointLabelKey = "DOMINANCE_ALLIANCE_SOLO_HIGHSCORE_GET";
      isConvPointTime = false;
      break;
    }

    // Both tabs reload with Reflush because the member ranking is always sent in full; there is no
    // own-rank paging as in the alliance list.
    OnCtrlTabValue(index);

    // ランキング情報を更新
    UpdateRankingList(RankRequestType.Reflush);
  }

  /// <summary>
  /// セルクリック時の呼び出しメソッド
  /// </summary>
  /// <param name="rankData">クリックしたセルの情報</param>
  protected override void OnCellClick(RankingData rankData) {
    // The ID is narrowed to int for the profile screen. LastSelectedID is set only when the
    // profile's callback fires, not at the moment of the tap.
    Profile.Show((int)rankData.ID, false, Profile.Mode.NORMAL, (updatePerson) => {
      LastSelectedID = rankData.ID;
    });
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
      return "DOMINANCE_ALLIANCE_HIGH SCORE_RANKING_TAB";
    default:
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
    // Stores the command statically so GetRankingDataList can later read its RankingInfo.
    return preloadCommand = new PreloadCommand(dominance, allianceDominance);
  }

  public class PreloadCommand : ILoadingIndicatorCommand {
    private int required = 0;
    private int done = 0;

    private IDominance dominance;
    private IAllianceDominance allianceDominance;

    public DominanceMemberRankingInfo RankingInfo { get; private set; }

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
      if (!ResourceManager.ReserveIfContains("ui-background.unity3d|bg-window-dominance")) {
        ++required;
        ResourceManager.AddLoadRequest<Texture2D>("ui-background.unity3d|bg-window-dominance", PriorityEnum.Asynchronous, LifeTimeEnum.OnLevelChange, delegate(Type type, string name) {
          ++done;
        });
      }

      // The member ranking request is always counted. The background is counted only when it is
      // not already held.
      ++required;
      allianceDominance.GetMemberRanking(DominanceRankingAwardType.total, delegate(DominanceMemberRankingInfo rankingInfo) {
        RankingInfo = rankingInfo;
        ++done;
      });
    }
  }
  #endregion

  #region 初期化メソッド

  /// <summary>
  /// 初回の Setup で呼ばれるメソッド
  /// </summary>
  public override void Setup(UIJITContent listView, Transform emptyRootTransform, UILabel informationValueLabel) {
    base.Setup(listView, emptyRootTransform, informationValueLabel);
    // MyID is the player's ID, which CellAt compares against each member row to mark the player's
    // own cell.
    MyID = Model.Instance.D.PlayerService.ID;
    PointLabelKey = "DOMINANCE_ALLIANCE_SOLO_TOTAL_POINT_GET";

    // UI 構築
    dominance = Model.Instance.D.DominanceService.Dominance;
    allianceDominance = Model.Instance.D.DominanceService.AllianceDominance;
    screenOpenStatus = dominance.EventStatus;
    nowRankType = DominanceRankingAwardType.total;
    
    var myAlliance = Model.Instance.D.AllianceService.MyAlliance;
    // Shows the alliance's member count against its capacity, for example "18 / 30".
    InformationValueLabel.text = string.Format("{0} / {1}", myAlliance.MemberCount, myAlliance.MaxMember);

    SetupListView();
  }
  #endregion

  #region RankingListBase 実装メソッド

  /// <summary>
  /// 指定したインデックスのリストセルを取得
  /// </summary>
  /// <param name="index">取得したい要素番号</param>
  /// <returns>取得したUIWidget</returns>
  public override UIWidget CellAt(int index) {
    // Returns null for indexes out of range and for null entries.
    if (index < 0 || RankingList.Count <= index || RankingList[index] == null) { return null; }
    // インデックスの順位情報を取得
    var rankInfo = RankingList[index];
    GameObject instance = null;
    // 見出し要素の時は全獲得ポイント表示と区切りを出す
    if (rankInfo is AllianceMemberRankingTitle) {
      var game = (AllianceMemberRankingTitle)rankInfo;
      instance = ResourceManager.Spawn(game.PrefabName, ListTransform, CategoryEnum.PreBattle);
      switch (game.NowTitleType) {
      case AllianceMemberRankingTitle.TitleType.Total:
        instance.GetComponent<AllianceDominanceTotalPointCell>().Setup(nowRankType, totalPoint);
        break;
      case AllianceMemberRankingTitle.TitleType.Main:
        instance.GetComponent<AllianceDominanceCategoryBar>().Setup(true);
        break;
      case AllianceMemberRankingTitle.TitleType.Sub:
        instance.GetComponent<AllianceDominanceCategoryBar>().Setup(false);
        break;
      }
    } else {
      // Member rows all use the generic RankingCell, with the dominance cell prefab path passed
      // in. A row is flagged as the player's own when its ID equals MyID.
      instance = ResourceManager.Spawn("Prefabs/Ranking/Cell/RankingCell", ListTransform, CategoryEnum.PreBattle);
      // 取得した順位情報に情報を詰めていく
      var rankingCell = instance.GetComponent<RankingCell>();
      rankingCell.Setup(rankInfo, CellPrefabPath, MyID == rankInfo.ID, PointLabelKey, isConvPointTime, delegate { OnCellClick(rankInfo); });
    }

    // Both branches return the UIWidget on the spawned root object.
    return instance.GetComponent<UIWidget>();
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
    // Same skip calculation as the alliance list. The clamped offset is not sent, because
    // GetMemberRanking takes no page.
    if (offset < 1) {
      overNum = 1 - offset;
      if (overNum >= RankScrollNum) {
        if (callback != null) callback();
        return;
      }
      offset = 1;
    }

    // メンバーは全件送ってくるのでそのまま更新
    UISceneManager.StartIndicator(true);
    // The whole ranking for the selected type replaces or extends the list according to isAdd, and
    // reqType is passed through unchanged.
    allianceDominance.GetMemberRanking(nowRankType, delegate(DominanceMemberRankingInfo rankingInfo) {
      UpdateRankingListCallback(ConvRankingData(rankingInfo), reqType, overNum, isAdd, callback);
      UISceneManager.StopIndicator();
    });
  }

  /// <summary>
  /// 保持しているランキングデータを取得
  /// </summary>
  /// <returns>ランキングデータ</returns>
  protected override IList<RankingData> GetRankingDataList() {
    return ConvRankingData(preloadCommand.RankingInfo);
  }
  #endregion

  #region プライベートメソッド
  /// <summary>
  /// ランキングデータから RankingData に変換するメソッド
  /// </summary>
  /// <param name="rankingInfo">ランキングデータの一覧</param>
  /// <returns>RankingData の IList</returns>
  private IList<RankingData> ConvRankingData(DominanceMemberRankingInfo rankingInfo) {
    var retList = new List<RankingData>();
    // ランキングデータから、メンバーランキング一覧の要素を生成
    retList.Add(new AllianceMemberRankingTitle((int)rankingInfo.award_type, 0, AllianceMemberRankingTitle.TitleType.Total, "Prefabs/Dominance/AllianceDominanceTotalPointCell"));

    //累積ポイントをクラス変数に格納
    totalPoint = rankingInfo.total_point;

    retList.Add(new AllianceMemberRankingTitle((int)rankingInfo.award_type, 0, AllianceMemberRankingTitle.TitleType.Main, "Prefabs/Dominance/AllianceDominanceCategoryBar"));
    foreach (var elm in rankingInfo.main_members) {
      // Each row keeps the server's rank. The boolean marks main membership, and both groups
      // receive the same sub_point_coefficient.
      retList.Add(new AllianceMemberRankingData(elm, (int)rankingInfo.award_type, elm.rank, true, rankingInfo.sub_point_coefficient));
    }

    // The Sub bar is added only when there is at least one sub member, so an empty sub group
    // leaves no header.
    if (rankingInfo.sub_members.Count > 0) {
      retList.Add(new AllianceMemberRankingTitle((int)rankingInfo.award_type, 0, AllianceMemberRankingTitle.TitleType.Sub, "Prefabs/Dominance/AllianceDominanceCategoryBar"));
      foreach (var elm in rankingInfo.sub_members) {
        retList.Add(new AllianceMemberRankingData(elm, (int)rankingInfo.award_type, elm.rank, false, rankingInfo.sub_point_coefficient));
      }
    }

    return retList;
  }
  #endregion
}
