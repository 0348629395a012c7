/*
 * Lists arena rewards by class for the reward list view on top of RewardListBase. Setup reads the
 * arena classes from the arena battle service, drops the beginner class and stores the rest sorted
 * by ClassType from high to low. GetRewardDataList then wraps each class in an
 * ArenaRewardDataList, and IsMyJudge picks out the entry whose class equals the player's current
 * arena class. The nested PreloadCommand, handed out by GetPrelaodCommand, loads the same
 * background texture that BackgroundBundleName names.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using Sisters;
using DataModel;

/// <summary>
/// アリーナの称号で使うリストビュー
/// </summary>
public class ArenaRewardList : RewardListBase
{
  /// <summary>クラスごとの報酬リスト</summary>
  private IList<IArenaClass> arenaClassList = null;

  /// <summary>
  /// このランキングでローディングインジケーター表示時に必要なプリロードのための命令を返す
  /// </summary>
  /// <returns></returns>
  private static PreloadCommand preloadCommand;
  /// <summary>
  /// Each call builds a new command and also keeps it in the static preloadCommand field, replacing
  /// the previous one.
  /// </summary>
  public static PreloadCommand GetPrelaodCommand ()
  {
    return preloadCommand = new PreloadCommand();
  }

  /// <summary>
  /// インスタンス化
  /// </summary>
  public ArenaRewardList()
  {
  }

  /// <summary>
  ///  背景のバンドル名
  /// </summary>
  public override string BackgroundBundleName
  {
    get
    {
      // This is the same key that PreloadCommand.Process reserves or loads.
      return "ui-background.unity3d|bg-window-arena";
    }
  }

  /// <summary>追加するセルのPrefabパス</summary>
  protected override string CellPrefabPath
  {
    get
    {
      return "Prefabs/Reward/RewardCellBase";
    }
  }

  /// <summary>目的の見やすい文字列を定義</summary>
  public override string Name
  {
    get
    {
      return "ARENA_REWARD_TITLE";
    }
  }

  /// <summary>
  /// 準備開始！
  /// </summary>
  /// <param name="listView"></param>
  public override void Setup(UIJITContent listView)
  {
    IArenaBattleService service = Model.Instance.D.ArenaBattleService;
    IList<IArenaClass> selectedList = service.GetArenaClass();

    // 処理を短くするために初心者以外を降順で取得する
    this.arenaClassList = selectedList.Where(a => a.ClassType != ArenaClassType.beginner)
                                      .OrderByDescending(a => a.ClassType).ToList();
    // arenaClassList is assigned before base.Setup runs; GetRewardDataList reads it, and until
    // Setup has run it is null.
    base.Setup(listView);
  }

  /// <summary>
  /// 対象が自分かどうか判定する
  /// </summary>
  /// <param name="rewardDataList">リストデータ</param>
  /// <returns>自身が一致すればtrue</returns>
  protected override bool IsMyJudge(IRewardDataList rewardDataList)
  {
    // The player's current class is read fresh on every call, not cached.
    ArenaClassType myClassType = Model.Instance.D.ArenaBattleService.ArenaInfo.ArenaClassType;

    // The cast requires an IArenaRewardDataList, which is what ConvRewardData produces; a row of
    // any other type throws InvalidCastException.
    return ((IArenaRewardDataList)rewardDataList).ClassType == myClassType;
  }

  /// <summary>
  /// 報酬情報のデータを変換して返す
  /// </summary>
  /// <returns></returns>
  protected override IList<IRewardDataList> GetRewardDataList()
  {
    return this.ConvRewardData(this.arenaClassList);
  }

  /// <summary>
  /// 変換メソッド
  /// </summary>
  /// <param name="rewardList"></param>
  /// <returns></returns>
  private IList<IRewardDataList> ConvRewardData(IList<IArenaClass> rewardList)
  {
    List<IRewardDataList> retList = new List<IRewardDataList>();

    // Input order is kept, so the high-to-low class order from Setup carries into the reward rows;
    // an empty input yields an empty list.
    foreach (IArenaClass arenaReward in rewardList)
    {
      retList.Add(new ArenaRewardDataList(arenaReward));
    }

    return retList;
  }

  /// <summary>
  /// 専用のプリロード命令を作るクラス
  /// </summary>
  public class PreloadCommand : ILoadingIndicatorCommand
  {
    /// <summary>求められたプリロード数</summary>
    private int required = 0;
    /// <summary>完了したプリロード数</summary>
    private int done = 0;

    /// <summary>
    /// 求められたプリロードがすべて完了しているかどうか
    /// </summary>
    public bool isDone
    {
      get
      {
        // Done once every requested load has called back; when nothing was requested, 0 equals 0
        // and the command counts as done at once.
        return this.required == this.done;
      }
    }

    /// <summary>
    /// 処理
    /// </summary>
    public void Process()
    {
      // ReserveIfContains returning true means the texture is already held, so nothing is
      // requested and nothing is counted.
      if(!ResourceManager.ReserveIfContains ("ui-background.unity3d|bg-window-arena", null))
      {
        // required is raised before the request is made, so isDone cannot read true between
        // issuing the load and its callback.
        ++this.required;
        ResourceManager.AddLoadRequest<Texture2D>(
          "ui-background.unity3d|bg-window-arena",
          Daughters.PriorityEnum.Asynchronous,
          Daughters.LifeTimeEnum.OnLevelChange,
          (type, name) =>
          {
            // Each finished load raises done; when it reaches required, isDone turns true.
            ++this.done;
          });
      }
    }
  }
}
