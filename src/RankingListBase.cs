/*
 * Base controller that feeds a ranking list to a UIJITContent list view. Subclasses supply the
 * initial rows, the cell prefab, the page size and the request that fetches more data. The base
 * keeps the rows, the window of ranking offsets they cover, the last selection and the empty-list
 * notice. Setup must run first, because it stores the view and loads RankingList, which Len,
 * CellAt and the lifecycle hooks read. Pull-to-refresh asks UpdateRankingList for the page before
 * or after the window, and UpdateRankingListCallback merges a fetched page, recomputes the offsets
 * and repositions the view.
 */
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// ランキングリストビュー
/// </summary>
public abstract class RankingListBase : JITContentProtocol
{
  /// <summary>
  /// ランキングリクエストの種類
  /// </summary>
  protected enum RankRequestType
  {
    Reflush,           // 再取得
    MyRank             // 自分の順位
  }

  /// <summary>ポイントを時間表記に変換するかどうか</summary>
  protected bool isConvPointTime;

  /// <summary>データの開始位置（リストデータから先頭取得する時につかう）</summary>
  private int offsetStart = -1;

  /// <summary>データの終了位置（リストデータから最後取得する時につかう）</summary>
  private int offsetEnd = -1;

  /// <summary>
  /// ランキングリストインスタンス
  /// </summary>
  protected RankingListBase()
  {
  }

  /// <summary>
  ///  JITContentProtocol 必須メソッド
  /// </summary>
  public override int Len
  {
    get
    {
      // The JIT view uses this count to bound CellAt; read before Setup, it throws because
      // RankingList is still null.
      return this.RankingList.Count;
    }
  }

  /// <summary>タブの数</summary>
  public virtual int TabNum
  {
    get
    {
      // Zero means the list has no tabs, and RankingScreen then hides the tab panel and moves the
      // list area up.
      return 0;
    }
  }
  
  /// <summary>タイトル（シーンの変わるタイミングで呼び出されるので、そのつもりで記述してください）</summary>
  public virtual string Name
  {
    get;
    set;
  }

  /// <summary>上ボタンのWord番号（nullの場合、表示しない）</summary>
  public virtual string TopButtonKey
  { 
    get
    {
      // RankingScreen tests the top and sub button keys with IsNullOrEmpty, so this empty default
      // hides the button.
      return string.Empty;
    }
  }

  /// <summary>サブボタンのWord番号（nullの場合、表示しない）</summary>
  public virtual string SubButtonKey
  {
    get
    {
      return string.Empty;
    }
  }

  /// <summary>プルリフレッシュを使用するかどうか</summary>
  public virtual bool IsPullRefresh
  {
    get
    {
      // When false, RankingScreen clears the pull handler, so pulling the list does nothing.
      return true;
    }
  }

  /// <summary>倒した数などの情報領域を表示するかどうか</summary>
  public virtual bool IsInformationArea
  {
    get
    {
      return false;
    }
  }

  /// <summary>背景のバンドル名</summary>
  public abstract string BackgroundBundleName
  {
    get;
  }

  /// <summary>自身のID</summary>
  protected long MyID
  {
    get;
    set;
  }

  /// <summary>前回選択したIDを保持</summary>
  protected long LastSelectedID
  {
    get;
    set;
  }

  /// <summary>ランキング要素リスト</summary>
  protected IList<RankingData> RankingList
  {
    get;
    private set;
  }

  /// <summary>JITリストビュー</summary>
  protected UIJITContent ListView
  {
    get;
    private set;
  }

  /// <summary>JITリストの基番Transform</summary>
  protected UnityEngine.Transform ListTransform
  {
    get;
    private set;
  }

  /// <summary>倒した数などの情報領域のラベル</summary>
  protected UILabel InformationValueLabel
  {
    get;
    private set;
  }

  /// <summary>リストが空の時に表示するWordの番号（nullの場合、表示しない）</summary>
  protected virtual string ListEmptyKey
  {
    get
    {
      return string.Empty;
    }
  }


  /// <summary>ポイントのラベル部品につけるキー（Prefab名でよし）</summary>
  protected virtual string PointLabelKey
  {
    get;
    set;
  }

  /// <summary>リストの初期セットアップで自身をセットし、位置合わせをする設定にするか</summary>
  protected virtual bool IsSetupListMyCell
  {
    get
    {
      return true;
    }
  }

  /// <summary>追加するセルのPrefabパス</summary>
  protected abstract string CellPrefabPath
  {
    get;
  }

  /// <summary>一度のスクロールで取得する件数</summary>
  protected abstract int RankScrollNum
  {
    get;
  }

  /// <summary>タブ名のWord番号を取得する</summary>
  public abstract string GetTabTitleKey(int index);

  /// <summary>初期表示するランキング要素リストを取得する</summary>
  protected abstract IList<RankingData> GetRankingDataList();

  /// <summary>上ボタン押したとき（データの再取得がデフォ）</summary>
  public virtual void OnClickTopButton()
  {
    // The defaults passed are offset 1 and isAdd false, so UpdateRankingListCallback takes the
    // full-reload path and resets the window to start at 1.
    this.UpdateRankingList(RankRequestType.Reflush);
  }

  /// <summary>サブボタン押したとき</summary>
  public virtual void OnClickSubButton()
  {
  }

  /// <summary>タブ押したとき</summary>
  public virtual void OnClickTabButton(int index)
  {
  }

  /// <summary>セル押したとき</summary>
  protected virtual void OnCellClick(RankingData rankData)
  {
  }

  /// <summary>
  /// OnShowing のトリガー
  /// </summary>
  public virtual void OnShowing()
  {
    // Scrolls back to the last selected row if it is still loaded, then shows the empty notice
    // when there are no rows.
    this.LastSelectedCellShow();

    if (this.Len == 0)
    {
      this.ShowEmptyNotification();
    }
  }

  /// <summary>
  /// OnActive のトリガー
  /// </summary>
  public virtual void OnActive()
  {
  }

  /// <summary>
  /// OnHiding のトリガー
  /// </summary>
  public virtual void OnHiding()
  {
    // The notice is unspawned, not just hidden, so the next show spawns a new one.
    this.HideEmptyNotification();
  }

  /// <summary>
  /// セットアップ
  /// </summary>
  /// <param name="listView">JITリストビュー</param>
  /// <param name="emptyRootTransform">空の通知を表示する基準</param>
  /// <param name="informationValueLabel">情報領域のラベル</param>
  public virtual void Setup(UIJITContent listView, UnityEngine.Transform emptyRootTransform, UILabel informationValueLabel = null)
  {
    this.ListView = listView;
    // The empty notice is later spawned under this rect's transform and aligned to it; if the
    // transform has no UIRect, GetComponent returns null.
    this.emptyRoot = emptyRootTransform.GetComponent<UIRect>();
    this.ListTransform = listView.transform;
    this.InformationValueLabel = informationValueLabel;
    // Once RankingList is set here, Len, CellAt and the offset window become usable.
    this.RankingList = this.GetRankingDataList();
    // -1 means no row has been selected yet.
    this.LastSelectedID = -1;

    if (this.RankingList.Count > 0)
    {
      // The window comes from the first and last rows' Offset values. For example, rows at offsets
      // 21 to 40 give offsetStart 21 and offsetEnd 40, which pull-to-refresh uses to ask for the
      // neighbouring pages.
      this.offsetStart = this.RankingList[0].Offset;
      this.offsetEnd = this.RankingList[this.RankingList.Count - 1].Offset;
    }
    else
    {
      // An empty list counts as a window at rank 1, so a backward pull is refused and a forward
      // pull asks from offset 2.
      this.offsetStart = 1;
      this.offsetEnd = 1;
    }
  }

  /// <summary>
  /// リストビューに自身を登録して表示する
  /// </summary>
  public virtual void SetupListView()
  {
    // Setting proto makes the view call back into Len, CellAt and Retire on this object.
    this.ListView.proto = this;

    int popIndex = 0;

    // With IsSetupListMyCell, the first row whose ID equals MyID becomes the starting position;
    // otherwise, or when no row matches, the view starts at row 0.
    if (this.IsSetupListMyCell)
    {
      for (int i = 0; i < this.RankingList.Count; i++)
      {
        if (this.MyID == this.RankingList[i].ID)
        {
          popIndex = i;
          break;
        }
      }
    }

    if (this.RankingList.Count > 0)
    {
      // An empty list skips Populate and leaves the view blank.
      this.ListView.Populate(popIndex, 0f, 0f);
    }
  }

  /// <summary>
  /// タブの切り替えコールバックを登録する
  /// </summary>
  public void SetTabValueCtrlDelegate(Action<int, bool, bool> ctrlTabValueDelegate)
  {
    // Only one delegate is kept, and a later call replaces it; OnCtrlTabValue forwards through it.
    this.onCtrlTabValue = ctrlTabValueDelegate;
  }

  /// <summary>
  /// 要素としてのリストビューを取得
  /// </summary>
  /// <param name="index">リストの何番目か</param>
  /// <returns>セルのリストビュー</returns>
  /// <remarks>
  ///   JITContentProtocol 必須メソッド
  /// </remarks>
  public override UIWidget CellAt(int index)
  {
    // An out-of-range index or a null row yields null instead of a cell.
    if (index < 0 || this.RankingList.Count <= index || this.RankingList[index] == null)
    {
      return null;
    }

    // Every row spawns the same RankingCell prefab under the list's transform; CellPrefabPath is
    // handed on to the cell's Setup.
    UnityEngine.GameObject cellObject = ResourceManager.Spawn("Prefabs/Ranking/Cell/RankingCell", this.ListTransform);

    // スコープを抜けても保持しようとするのでコピーが必要
    RankingData rankInfo = this.RankingList[index];

    RankingCell cell = cellObject.GetComponent<RankingCell>();
    // The third argument marks the player's own row. The click lambda captures rankInfo, so each
    // cell reports its own row to OnCellClick.
    cell.Setup(
      rankInfo,
      this.CellPrefabPath,
      this.MyID == rankInfo.ID,
      this.PointLabelKey,
      this.isConvPointTime,
      () =>
      {
        this.OnCellClick(rankInfo);
      });
    return cellObject.GetComponent<UIWidget>();
  }

  /// <summary>
  /// 要素としてのリストビュー（持ち物返却）
  /// </summary>
  /// <param name="cell">要素のリストビュー</param>
  public override void Retire(UIWidget cell)
  {
    // Cleanup runs only when the widget has a RankingCell; the object is unspawned either way.
    RankingCell comp = cell.GetComponent<RankingCell>();
    if (comp != null)
    {
      // IconUnitの後始末やリソースの開放などなど
      cell.GetComponent<RankingCell>().Cleanup();
    }

    ResourceManager.Unspawn(cell.gameObject);
  }

  /// <summary>
  /// リストコントローラーとして保持している物の後始末関数
  /// </summary>
  public void Destroy()
  {
    // The empty notice is returned to ResourceManager if one exists, and the last selection is
    // cleared.
    if (this.emptyNotification != null)
    {
      ResourceManager.Unspawn(this.emptyNotification.gameObject);
    }

    this.LastSelectedID = -1;
  }

  /// <summary>
  /// プルリフレッシュのイベントハンドラ
  /// </summary>
  /// <param name="dir">プルする時の方向</param>
  /// <returns>何らかの処理を実行すればtrue しなければfalse</returns>
  public bool OnPullToRefresh(UIPullToRefresh.Direction dir, Action callback)
  {
    // The direction is stored because UpdateRankingListCallback reads it later to choose between
    // prepending and appending.
    this.pullDirection = dir;

    if (this.pullDirection == UIPullToRefresh.Direction.Back)
    {
      // 戻る時
      if (this.offsetStart <= 1)
      {
        // An offsetStart of 1 or less means rank 1 is already loaded; returning false reports that
        // no request was started.
        return false;
      }

      // レスポンスで戻す時に何番目から持っていくかを決める
      int start = this.offsetStart - RankScrollNum;
      // Asks for a page ending just before the window: offsetStart 41 with RankScrollNum 20 gives
      // start 21. Near the top, start can fall below 1 (offsetStart 11 gives -9), and
      // UpdateRankingListCallback then drops overNum rows from the end of the returned page.
      this.UpdateRankingList(RankRequestType.Reflush, start, true, callback);
    }
    else
    {
      // 進む時
      this.UpdateRankingList(RankRequestType.Reflush, this.offsetEnd + 1, true, callback);
    }

    // Both directions start a request, so true is returned; completion is reported later through
    // callback.
    return true;
  }


  /// <summary>赤いモヤの表示/非表示のコールバック</summary>
  private Action<int, bool, bool> onCtrlTabValue = null;

  /// <summary>引っ張り方向</summary>
  private UIPullToRefresh.Direction pullDirection;

  /// <summary>
  /// リフレッシュのため再取得した時のラップインコールバック関数
  /// </summary>
  /// <param name="rankingList">取得したランキング要素リスト</param>
  /// <param name="reqType">リクエストの種類</param>
  /// <param name="overNum">余分に取得した件数</param>
  /// <param name="isAdd">プルリフレッシュによる追加かどうか</param>
  /// <param name="callback">完了時のコールバック</param>
  protected virtual void UpdateRankingListCallback(IList<RankingData> rankingList, RankRequestType reqType, int overNum, bool isAdd = false, Action callback = null)
  {
    // With isAdd false this is a full reload: the fetched rows replace RankingList and the view is
    // emptied before it is repopulated.
    if (!isAdd)
    {
      // 最初にもらったとき
      this.RankingList = rankingList;
      this.ListView.Empty();

      int popIndex = 0;

      // A MyRank page can start anywhere, so the window comes from the rows' own Offset values and
      // the view scrolls to the player's row. Any other request is treated as starting at rank 1,
      // giving offsetStart 1 and offsetEnd equal to the row count.
      if (reqType == RankRequestType.MyRank)
      {
        for (int i = 0; i < this.RankingList.Count; i++)
        {
          if (this.MyID == this.RankingList[i].ID)
          {
            popIndex = i;
            break;
          }
        }

        if (this.RankingList.Count > 0)
        {
          this.offsetStart = this.RankingList[0].Offset;
          this.offsetEnd = this.RankingList[this.RankingList.Count - 1].Offset;
        }
        else
        {
          this.offsetStart = 1;
          this.offsetEnd = 1;
        }
      }
      else
      {
        this.offsetStart = 1;
        this.offsetEnd = this.RankingList.Count;
      }

      // An empty result skips Populate.
      if (this.RankingList.Count > 0)
      {
        this.ListView.Populate(popIndex, 0f, 0f);
      }
    }
    else
    {
      // プルリフレッシュしたとき

      int popIdx = 0;
      // Backward pulls prepend rows. popIdx starts at the number of rows received, so after
      // insertion it points at the row that was first before the pull.
      if (this.pullDirection == UIPullToRefresh.Direction.Back)
      {
        //戻る時
        popIdx = rankingList.Count;

        // If the page came back shorter than RankScrollNum, overNum is reduced by the shortfall:
        // RankScrollNum 20, 12 rows and overNum 10 leave overNum at 2.
        if (rankingList.Count < this.RankScrollNum)
        {
          // 余分なデータを消す
          overNum -= (this.RankScrollNum - rankingList.Count);
        }

        // The loop walks from the last row to the first. The first overNum rows it meets (the
        // page's tail) are dropped, and popIdx drops with them. The rest are inserted at index 0
        // one by one, which keeps their order. With 20 rows and overNum 5, 15 rows are inserted
        // and popIdx ends at 15.
        for (int i = rankingList.Count - 1; i >= 0; i--)
        {
          if (overNum > 0)
          {
            overNum--;
            popIdx--;
          }
          else
          {
            this.RankingList.Insert(0, rankingList[i]);
          }
        }
      }
      else
      {
        // 進む時
        popIdx = this.RankingList.Count - 1;

        // Forward pulls append. popIdx was set to the last row held before the pull, so the view
        // stays where the user was.
        foreach (RankingData data in rankingList)
        {
          this.RankingList.Add(data);
        }
      }

      // The window is recomputed from the merged rows, and the view is repositioned only when rows
      // exist.
      if (this.RankingList.Count > 0)
      {
        this.offsetStart = this.RankingList[0].Offset;
        this.offsetEnd = this.RankingList[this.RankingList.Count - 1].Offset;
        this.ListView.Populate(popIdx, 0f, 0f);
      }
      else
      {
        // Same rank-1 fallback as in Setup when nothing is left.
        this.offsetStart = 1;
        this.offsetEnd = 1;
      }
    }

    // After either path, the empty notice follows the final row count.
    if (Len > 0)
    {
      this.HideEmptyNotification();
    }
    else
    {
      this.ShowEmptyNotification();
    }

    // callback runs last, once rows, offsets and notice are settled; RankingScreen passes one that
    // tells UIPullToRefresh the list was refreshed.
    if (callback != null)
    {
      callback();
    }
  }

  /// <summary>
  /// タブの切り替えコールバック
  /// </summary>
  protected void OnCtrlTabValue(int index, bool isValue = true, bool isEnabled = true)
  {
    // Does nothing until SetTabValueCtrlDelegate has been called.
    if (this.onCtrlTabValue != null)
    {
      this.onCtrlTabValue(index, isValue, isEnabled);
    }
  }

  /// <summary>
  /// 最後に選択したセルが表示位置からポップされた時は戻す
  /// </summary>
  protected void LastSelectedCellShow()
  {
    // 最後に開いたカード詳細のIDが入ってたら戻す
    for (int i = 0; i < this.RankingList.Count; i++)
    {
      // Only the first matching row is scrolled to. With LastSelectedID at -1, nothing matches
      // unless a row's ID is -1, and the view is left as is.
      if (this.RankingList[i].ID == this.LastSelectedID)
      {
        this.ListView.Populate(i, 0f, 0f);
        break;
      }
    }
  }

  /// <summary>
  /// リストのデータは存在しないよってことを表示するための通知を作成する
  /// </summary>
  protected void ShowEmptyNotification()
  {
    // A null or empty ListEmptyKey turns the notice off for this list.
    if (string.IsNullOrEmpty(this.ListEmptyKey))
    {
      return;
    }

    // The notice is spawned on first need and reused until HideEmptyNotification unspawns it.
    if (this.emptyNotification == null)
    {
      this.emptyNotification = ResourceManager.Spawn(
            "Prefabs/Common/UI/EmptyListNotification",
            this.emptyRoot.transform,
            Daughters.CategoryEnum.PreBattle,
            false).GetComponent<EmptyListNotification>();
    }

    // The notice is positioned against emptyRoot and shows the text for ListEmptyKey.
    this.emptyNotification.AdjustPositionAndDepth(this.emptyRoot, this.ListEmptyKey, false);
    this.emptyNotification.gameObject.SetActive(true);
  }

  /// <summary>
  /// 空の通知を隠す
  /// </summary>
  protected void HideEmptyNotification()
  {
    if (this.emptyNotification != null)
    {
      // Clearing the field makes the next ShowEmptyNotification spawn a new notice.
      ResourceManager.Unspawn(this.emptyNotification.gameObject);
      this.emptyNotification = null;
    }
  }

  /// <summary>From EmptyListNotification</summary>
  private UIRect emptyRoot;

  /// <summary>From EmptyListNotification</summary>
  private EmptyListNotification emptyNotification;

  /// <summary>タブの切り替わるタイミングでデータ更新を求められた時に呼ばれるメソッド</summary>
  protected abstract void UpdateRankingList(RankRequestType reqType, int offset = 1, bool isAdd = false, Action callback = null);
}
