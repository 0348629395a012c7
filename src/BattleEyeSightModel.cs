/*
 * Keeps a per-army fog-of-war grid of eyesight cells and picks movement targets from it. Each
 * frame, Update calls UpdateEyesight for every army registered by Initialize. UpdateEyesight first
 * ticks down the close timers on visible cells, then reopens a diamond of cells around each
 * qualifying hero, weapon and building, then reports changed cells through
 * EyeSightInfo.UpdateCallback and recomputes the open ratio. GetHeaviestWeightPosition scans the
 * blocks around a position and weights each by the unseen cells near it. It skips blocks that
 * other units already claimed, blocks toward visible enemy buildings and cells that
 * SearchInvalidBlocks found unreachable. Initialize must run before Update or any query, because
 * it fills the static EyeSightInfos.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using DataModel;
using BattleModel;
using Sisters;
using Battle;

/// <summary>
/// バトルの視界管理モデル
/// バトルブロック毎属性情報＋更新チェック用ユーティリティ
/// </summary>
public class BattleEyeSightModel : MonoBehaviour
{
    #region struct/enum

    /// <summary>
    /// ブロック情報
    /// </summary>
    public class EyeSightInfo
    {
        /// <summary>ブロックステータス</summary>
        [Flags]
        public enum BlockStatus
        {
            /// <summary>可視ブロック</summary>
            Visible = 1,
            /// <summary>無効ブロック</summary>
            Invalid = 1 << 1,
        }

        /// <summary>
        /// Per-cell state. Status holds BlockStatus bits packed into a byte. CloseCounter is the
        /// seconds left before a visible cell closes. IsUpdate marks a change that UpdateCallback
        /// has not reported yet.
        /// </summary>
        private struct BlockInfo
        {
            /// <summary>ブロックステータス</summary>
            public byte Status;
            /// <summary>
            /// Reset to EyesightCloseTime each time Visible is set true, and decreased by
            /// CloseUpdate only while the cell is visible.
            /// </summary>
            public float CloseCounter;
            /// <summary>
            /// Set by SetBlockStatus only when a bit really changes, and cleared by
            /// CallUpdateCallback once the cell has been reported.
            /// </summary>
            public bool IsUpdate;
        }

        /// <summary>
        /// The counters start at zero to match the default block array, in which no cell has any
        /// bit set. OpenRatio stays 0 until UpdateOpenRatio or SyncEyesightRatio runs.
        /// </summary>
        public EyeSightInfo(int groupId)
        {
            GroupId = groupId;
            VisibleBlockNum = 0;
            InvalidBlockNum = 0;
        }

        /// <summary>
        /// グループID
        /// </summary>
        public int GroupId { get; private set; }

        /// <summary>
        /// プレイヤー所属の部隊か
        /// </summary>
        public bool IsPlayerGroup { get { return GroupId == BattleCondition.MyArmy.GroupID; } }

        /// <summary>
        /// 可視ブロック数
        /// </summary>
        public int VisibleBlockNum { get; private set; }

        /// <summary>
        /// 無効ブロック数
        /// </summary>
        public int InvalidBlockNum { get; private set; }

        /// <summary>
        /// 開放率
        /// </summary>
        public float OpenRatio { get; private set; }

        /// <summary>
        /// Indexed [x, y], with x along EyesightMassWidth and y along EyesightMassHeight. Every
        /// accessor in this class uses that order.
        /// </summary>
        private BlockInfo[,] block = new BlockInfo[BattleMapModel.EyesightMassWidth, BattleMapModel.EyesightMassHeight];

        /// <summary>
        /// Full cell count. UpdateOpenRatio subtracts the invalid cells from it to get the
        /// denominator of the ratio.
        /// </summary>
        int MaxBlockNum = BattleMapModel.EyesightMassWidth * BattleMapModel.EyesightMassHeight;

        /// <summary>
        /// Read once, when each EyeSightInfo is constructed, by converting the per-million constant
        /// with Permillion.ToRate. Every cell that opens gets this many seconds on its close timer.
        /// </summary>
        float EyesightCloseTime = (float)DataModel.Permillion.ToRate(Model.Instance.D.Constant.BATTLE_FIELD_OF_VIEW_CLOSE_UP_TIME);

        /// <summary>
        /// 視界更新時のイベント
        /// </summary>
        /// <param name="int">X座標</param>
        /// <param name="int">Y座標</param>
        /// <param name="bool">視界ステータス(true:表示,false:非表示)</param>
        public event Action<int, int, bool> UpdateCallback;

        /// <summary>
        /// 視界を広げる
        /// </summary>
        /// <param name="range">広げる範囲</param>
        /// <param name="row">書き換える起点となるブロック列</param>
        /// <param name="col">書き換える起点となるブロック行</param>
        /// <returns>変更の有無</returns>
        public bool SetArroundCell(int range, int row, int col)
        {
            // Opens every cell within Manhattan distance range of (row, col), where row is the x
            // index and col the y index. For example, range 2 at (5,5) opens y 3..7 at x 5, y 4..6
            // at x 4 and 6, and only y 5 at x 3 and 7, which is 13 cells. The method returns true
            // if any cell changed state. Cells that were already visible still get their close
            // timer refreshed through SetBlockStatus, even though they do not count as a change.
            var isUpdate = false;
            var width = BattleMapModel.EyesightMassWidth;
            var height = BattleMapModel.EyesightMassHeight;

            // Clamping keeps the x span inside the grid, so a diamond centred near an edge is cut
            // off at that edge and not wrapped.
            var maxRow = Mathf.Clamp(row + range, 0, width - 1);
            var minRow = Mathf.Clamp(row - range, 0, width - 1);
            for (int c = maxRow; c >= minRow; c--)
            {
                // r is this column's distance from the centre. The y half-span shrinks by r, which
                // is what gives the diamond its shape.
                int r = Mathf.Abs(c - row);

                // The y bounds are clamped independently, so near the top or bottom edge only the
                // part of the column inside the grid is visited.
                int maxCol = Mathf.Clamp(col + range - r, 0, height - 1);
                int minCol = Mathf.Clamp(col - range + r, 0, height - 1);
                for (int d = maxCol; d >= minCol; d--)
                {
                    //自身を書き換える
                    if (UpdateCell(c, d, true))
                    {
                        isUpdate = true;
                    }
                }
            }
            return isUpdate;
        }

        /// <summary>
        /// Out-of-range indices are folded onto the nearest edge cell instead of throwing. The
        /// method returns false, and sends no mission event, when the Visible bit already had the
        /// requested value.
        /// </summary>
        private bool UpdateCell(int row, int col, bool isOpen)
        {
            var width = BattleMapModel.EyesightMassWidth;
            var height = BattleMapModel.EyesightMassHeight;
            row = Mathf.Clamp(row, 0, width - 1);
            col = Mathf.Clamp(col, 0, height - 1);
            if (!SetBlockStatus(row, col, BlockStatus.Visible, isOpen))
            {
                return false;
            }
            // Every single cell change sends the mission event, so opening many cells in one frame
            // sends it many times with a rising ratio. OpenRatio is recomputed here, so the value
            // sent includes this change.
            if (BattleBaseCtrl.Instance != null && IsPlayerGroup && BattleBaseCtrl.Instance.IsBattle)
            {
                // ミッション関数：操作プレイヤー部隊の視界開拓率が規定値以上
                var finyValue = (int)(UpdateOpenRatio() * Permillion.MILLION);
                BattleWinLoseConditionModel.SendEvent(CampaignTargetType.player_fog, CampaignActionType.open, finyValue, null, null);
            }
            return true;
        }

        /// <summary>
        /// In this method col holds the width and row the height, so c walks x and r walks y. Each
        /// newly opened cell still goes through UpdateCell, so the player group may send one
        /// mission event per cell before the single callback pass and ratio update below.
        /// </summary>
        public void OpenAllCell()
        {
            //全ブロックを書き換える
            int col = BattleMapModel.EyesightMassWidth;
            int row = BattleMapModel.EyesightMassHeight;
            for (int c = 0; c < col; c++)
            {
                for (int r = 0; r < row; r++)
                {
                    //自身を書き換える
                    UpdateCell(c, r, true);
                }
            }

            //更新時のコールバックを呼び出す
            CallUpdateCallback();
            UpdateOpenRatio();
        }

        /// <summary>
        /// Returns the number of visible, non-invalid cells divided by the number of non-invalid
        /// cells, and stores the result in OpenRatio. For example, with 4096 cells, 96 invalid and
        /// 1000 visible, the ratio is 1000 / 4000 = 0.25.
        /// </summary>
        public float UpdateOpenRatio()
        {
            var total = MaxBlockNum - InvalidBlockNum;
            return OpenRatio = (float)VisibleBlockNum / (float)total;
        }

        /// <summary>
        /// 指定したブロックステータスかを判定
        /// </summary>
        /// <param name="row">ブロック列</param>
        /// <param name="col">ブロック行</param>
        /// <param name="targetStatus">判定するステータス</param>
        /// <returns>true:指定したブロックステータスである</returns>
        public bool GetBlockStatus(int x, int y, BlockStatus targetStatus)
        {
            // True when any bit of targetStatus is set on the cell. There is no bounds check, so x
            // and y must already be inside the grid or the array access throws
            // IndexOutOfRangeException.
            return ((block[x, y].Status & (byte)targetStatus) != 0);
        }

        /// <summary>
        /// ブロックのステータスを変更する
        /// </summary>
        /// <param name="row">ブロック列</param>
        /// <param name="col">ブロック行</param>
        /// <param name="targetStatus">変更するステータス</param>
        /// <param name="flag">有効/無効</param>
        /// <returns>変更の有無</returns>
        public bool SetBlockStatus(int x, int y, BlockStatus targetStatus, bool flag)
        {
            // The status before the change is kept, so the method can tell a real bit flip from a
            // call that writes the same value again.
            var currentStatus = block[x, y].Status;
            if (flag)
            {
                block[x, y].Status |= (byte)targetStatus;
            }
            else
            {
                block[x, y].Status &= (byte)~targetStatus;
            }
            // This runs whether or not the bit changed, so every reopen of an already visible cell
            // restarts its close timer.
            if (targetStatus == BlockStatus.Visible && flag)
            {   // 視界範囲内
                block[x, y].CloseCounter = EyesightCloseTime;
            }

            // Only a real bit change marks the cell dirty and moves the counters, so reopening a
            // visible cell never counts twice toward VisibleBlockNum, which counts only the
            // visible cells that are not invalid.
            if (currentStatus == block[x, y].Status)
            {
                return false;
            }
            // 更新対象
            block[x, y].IsUpdate = true;
            // A cell marked Invalid is excluded from VisibleBlockNum, so toggling Visible on it
            // changes only the bit and the dirty flag.
            if (targetStatus == BlockStatus.Visible && !GetBlockStatus(x, y, BlockStatus.Invalid))
            {
                if (flag)
                {   // 可視
                    ++VisibleBlockNum;
                }
                else
                {   // 不可視
                    --VisibleBlockNum;
                }
            }
            else if (targetStatus == BlockStatus.Invalid)
            {
                // Marking a cell invalid takes it out of the denominator of OpenRatio.
                if (flag)
                {
                    ++InvalidBlockNum;
                }
                else
                {
                    --InvalidBlockNum;
                }
                // A visible cell moving into or out of Invalid also leaves or rejoins the visible
                // count. For example, marking a visible cell invalid gives InvalidBlockNum +1 and
                // VisibleBlockNum -1.
                if (GetBlockStatus(x, y, BlockStatus.Visible))
                {
                    VisibleBlockNum += flag ? -1 : 1;
                }
            }
            return true;
        }

        /// <summary>
        /// 閉じる更新
        /// </summary>
        /// <param name="elapsedTime">経過時間</param>
        /// <returns>true:変更</returns>
        public bool CloseUpdate(float elapsedTime)
        {
            // Without fog nothing ever closes, so cells stay open once opened.
            if (!BattleCondition.ExistsFog)
            {
                return false;
            }

            var update = false;
            var height = BattleMapModel.EyesightMassHeight;
            var width = BattleMapModel.EyesightMassWidth;
            // Every visible cell loses elapsedTime from its timer. A cell whose timer reaches zero
            // or below is closed through UpdateCell, so the player group's mission event also
            // fires with the lower ratio.
            for (int r = 0; r < height; r++)
            {
                for (int c = 0; c < width; c++)
                {
                    if (!GetBlockStatus(c, r, BlockStatus.Visible))
                    {   // 可視ではない
                        continue;
                    }
                    block[c, r].CloseCounter -= elapsedTime;
                    if (block[c, r].CloseCounter <= 0f)
                    {   // 閉じる
                        // UpdateEyesight calls this before reopening around units. A cell that
                        // times out but is still inside a unit's sight is therefore reopened in
                        // the same frame with a fresh timer, and the callback then reports it as
                        // visible.
                        UpdateCell(c, r, false);
                        update = true;
                    }
                }
            }
            return update;
        }

        /// <summary>
        /// 更新時のコールバックを呼び出す
        /// </summary>
        public void CallUpdateCallback()
        {
            // With no subscriber the IsUpdate flags are left set. They pile up and are all
            // reported at the first call made after a handler is attached.
            if (UpdateCallback == null)
            {
                return;
            }
            var height = BattleMapModel.EyesightMassHeight;
            var width = BattleMapModel.EyesightMassWidth;
            for (int r = 0; r < height; r++)
            {
                for (int c = 0; c < width; c++)
                {
                    if (block[c, r].IsUpdate)
                    {
                        // Only the final state of each dirty cell is reported, so a cell that
                        // closed and reopened since the last call yields one callback with true.
                        UpdateCallback(c, r, GetBlockStatus(c, r, EyeSightInfo.BlockStatus.Visible));
                        block[c, r].IsUpdate = false;
                    }
                }
            }
        }

        /// <summary>
        /// Replaces only OpenRatio. The counters are untouched, so the next UpdateOpenRatio
        /// overwrites this value with the locally computed one.
        /// </summary>
        public void SyncEyesightRatio(float eyesightRatio)
        {
            OpenRatio = eyesightRatio;
        }
    }
    #endregion struct/enum

    #region 定数

    /// <summary>可視判定から飛んでいるものを無視する角度</summary>
    private static readonly float escapeDot = Mathf.Cos(45 * Mathf.Deg2Rad);

    /// <summary>
    /// ヒーロー周辺の視界を開放する半径の二乗
    /// </summary>
    private static readonly float heroEyesightOpenRadiusSqr = Model.Instance.D.Constant.BATTLE_HERO_EYESIGHT_OPEN_RADIUS * Model.Instance.D.Constant.BATTLE_HERO_EYESIGHT_OPEN_RADIUS;

    #endregion 定数

    #region プロパティ：フィールド

    /// <summary>プレイヤー所属と敵所属の視界情報</summary>
    public static Dictionary<int, EyeSightInfo> EyeSightInfos { get; private set; }

    /// <summary>現在のインスタンス</summary>
    public static BattleEyeSightModel Instance { get; private set; }

    /// <summary>視界判定で使用するキャッシュ情報(部隊から見てどの位置のブロックを使用したか)</summary>
    private Dictionary<int, Dictionary<string, Block>> targetBlocks;

    /// <summary>指定ブロック数を検索して何かで埋まっていたブロックのリスト</summary>
    private List<Block> invalidSearchBlocks;

    /// <summary>ブロック検証中フラグ</summary>
    public bool IsSearch { get; private set; }
    #endregion プロパティ：フィールド

    #region enum

    /// <summary>
    /// How many eyesight cells one block spans on each side. The value divides the grid size in
    /// PositionToEyesightPos and GetSelectTargetBlockList, and multiplies block indices in
    /// GetWeight and GetBlockCenterPosition. For example, Medium groups 4x4 cells.
    /// </summary>
    public enum BlockSize : int
    {
        ExtraSmall = 1,
        Small = 2,
        Medium = 4,
        Large = 8,
    }
    #endregion enum

    #region 構造体

    /// <summary>
    /// ブロック情報
    /// </summary>
    private struct Block
    {
        /// <summary>
        /// X and Y are block indices at the block size of the search that created the block.
        /// </summary>
        public int X;
        public int Y;
        /// <summary>
        /// Number of unseen, non-inviolable cells around the block, from GetWeight. Sorting by this
        /// value puts the heaviest blocks last.
        /// </summary>
        public float Weight;
        /// <summary>
        /// Squared world distance from the search position to the block centre. Among blocks of
        /// equal weight, SortBlock uses it as a tie-break.
        /// </summary>
        public float SqrDistance;
        /// <summary>
        /// Squared distance in block units to the own garrison's eyesight position. It stays 0 when
        /// there is no garrison.
        /// </summary>
        public int ToGarrisonSqrDistance;
        public Block(int x, int y, float weight, float sqrDistance, int toGarrisonSqrDistance)
        {
            X = x;
            Y = y;
            Weight = weight;
            SqrDistance = sqrDistance;
            ToGarrisonSqrDistance = toGarrisonSqrDistance;
        }
    }

    #endregion 構造体

    #region Unity event functions

    /// <summary>
    /// Eyesight neither opens nor closes while the battle is paused, because the close timers only
    /// advance here.
    /// </summary>
    void Update()
    {
        if (BattleBaseCtrl.Instance != null && BattleBaseCtrl.Instance.IsPause)
        {
            return;
        }

        // Each registered army is updated with this frame's Time.deltaTime. The hero near-field
        // radius comes from the static squared constant.
        foreach (var item in EyeSightInfos)
        {
            UpdateEyesight(item.Key, item.Value, heroEyesightOpenRadiusSqr, Time.deltaTime);
        }
    }


    #endregion Unity event functions

    #region 視界内ブロックの更新

    /// <summary>
    /// 視界内ブロックの更新処理
    /// </summary>
    /// <param name="groupId">視界更新対象(味方のブロック更新時、敵は非可視)</param>
    /// <param name="eyesightInfo">視界情報</param>
    /// <param name="checkRadiusSqr">可視を強制的に行う半径(道にでれる判定：道にでれないブロック内から道にでれるブロックを更新する)</param>
    /// <param name="elapsedTime">経過時間</param>
    private void UpdateEyesight(int groupId, EyeSightInfo eyesightInfo, float checkRadiusSqr, float elapsedTime)
    {
        // Closing runs before opening. A cell that times out while still in sight ends the frame
        // visible.
        bool updateCloseFlg = eyesightInfo.CloseUpdate(elapsedTime);

        // The list is rebuilt every frame from the current heroes, weapons and buildings.
        var models = GetBasicModels(groupId);

        bool updateOpenFlg = false;

        for (int i = 0, modelNum = models.Count; i < modelNum; i++)
        {
            var model = models[i];
            var fieldView = 0;

            var isHero = model is BattleHeroModel;
            // Own-group models use their FieldView rounded with Math.Round, which rounds halves to
            // even, so 2.5 becomes 2 and 3.5 becomes 4. GetBasicModels admits other-group heroes
            // only when they are scouted, and those use ScoutedEyesightExtent. Every other model
            // is skipped.
            if (groupId == model.GroupId)
            {
                fieldView = (int)Math.Round(model.FieldView);
            }
            else if (isHero)
            {
                fieldView = ((BattleHeroModel)model).HeroParam.ScoutedEyesightExtent;
            }
            else
            {
                continue;
            }

            //部隊のポジションからなるべく可視にする(マップ上で選択する)
            var modelPosition = model.CenterPosition;
            // The model's centre is converted to the eyesight cell that serves as the diamond's
            // centre.
            var x = WorldPosToEyesightPos(modelPosition.x, true);
            var z = WorldPosToEyesightPos(modelPosition.z, false);

            if (eyesightInfo.SetArroundCell(fieldView, x, z))
            {
                updateOpenFlg = true;
            }

            // Only the army's own heroes get the extra opening of nearby cells. Scouted enemy
            // heroes open just their diamond.
            if (isHero && groupId == model.GroupId)
            {   //自部隊のヒーローであれば、近距離開拓を行う
                if (UpdateEyesightRadiusRange(x, z, modelPosition, fieldView, eyesightInfo, checkRadiusSqr))
                {
                    updateOpenFlg = true;
                }
            }
        }

        // The callback pass and the ratio recompute are skipped on frames where no cell opened or
        // closed.
        if (updateOpenFlg || updateCloseFlg)
        {   //更新があればコールバックと開放率を更新する
            eyesightInfo.CallUpdateCallback();
            eyesightInfo.UpdateOpenRatio();
        }
    }


    /// <summary>
    /// Looks at the up-to-eight cells around the hero's cell, clamped at the grid edges. For each
    /// cell that is not yet visible, it finds the point of that cell's square nearest the hero.
    /// When this point is within checkRadiusSqr, it opens a diamond of fieldView around that
    /// neighbour. Heroes standing near a cell border can therefore see into the next cell early.
    /// </summary>
    private bool UpdateEyesightRadiusRange(int x, int z, Vector3 basePosition, int fieldView, EyeSightInfo eyesightInfo, float checkRadiusSqr)
    {
        var startRow = Mathf.Clamp(x - (1), 0, BattleMapModel.EyesightMassWidth - 1);
        var endRow = Mathf.Clamp(x + (1), 0, BattleMapModel.EyesightMassWidth - 1);
        var startCol = Mathf.Clamp(z - (1), 0, BattleMapModel.EyesightMassHeight - 1);
        var endCol = Mathf.Clamp(z + (1), 0, BattleMapModel.EyesightMassHeight - 1);

        Vector3 center = Vector3.zero;
        var update = false;
        for (int r = startRow; r <= endRow; r++)
        {
            for (int c = startCol; c <= endCol; c++)
            {
                // The hero's own cell is skipped because the caller has already opened a diamond
                // around it.
                if (r == x && c == z)
                { //変更の対象外(新規ブロック中央が非表示の場合、周辺を表示するために変更した)
                    continue;
                }

                if (eyesightInfo.GetBlockStatus(r, c, EyeSightInfo.BlockStatus.Visible))
                {   //表示済み
                    continue;
                }

                //ブロックの隅の位置取得
                var blockPos = GetBlockCenterPosition(BlockSize.ExtraSmall, r, c);
                // GetBlockCenterPosition makes an ExtraSmall cell 80 world units wide, so plus and
                // minus 40 span exactly the neighbour's square.
                float leftOutsideEdge = blockPos.x - 40f;
                float rightOutsideEdge = blockPos.x + 40f;
                float bottomOutsideEdge = blockPos.z - 40f;
                float topOutsideEdge = blockPos.z + 40f;

                //ブロックを可視化するかの判定
                center.x = Mathf.Clamp(basePosition.x, leftOutsideEdge, rightOutsideEdge);
                // y is copied from the hero, so height never adds to the distance.
                center.y = basePosition.y;
                center.z = Mathf.Clamp(basePosition.z, bottomOutsideEdge, topOutsideEdge);
                if (Vector3.SqrMagnitude(center - basePosition) > checkRadiusSqr)
                {//条件を満たしていない場合
                    continue;
                }

                //開拓
                if (eyesightInfo.SetArroundCell(fieldView, r, c))
                {
                    update = true;
                }
            }
        }
        return update;
    }


    #endregion 視界内ブロックの更新

    #region Unity event functions

    /// <summary>
    /// 初期化処理
    /// </summary>
    public void Initialize()
    {
        //プレイヤー側と敵側で視界情報をもち、どれだけのプレイヤー領域拡大を所持しているかを判定する
        EyeSightInfos = new Dictionary<int, EyeSightInfo>();
        // Dictionary.Add throws ArgumentException if both armies report the same group ID.
        EyeSightInfos.Add(BattleCondition.MyArmy.GroupID, new EyeSightInfo(BattleCondition.MyArmy.GroupID));
        EyeSightInfos.Add(BattleCondition.EnemyArmy.GroupID, new EyeSightInfo(BattleCondition.EnemyArmy.GroupID));

        // Instance is assigned here and not on creation, so it stays null until Initialize runs.
        Instance = this;

        // Target claims from any earlier battle are dropped. invalidSearchBlocks is not reset
        // here; SearchInvalidBlocks replaces it when it runs.
        targetBlocks = new Dictionary<int, Dictionary<string, Block>>();
    }

    /// <summary>
    /// 視界での攻撃位置取得
    /// </summary>
    /// <param name="groupId">視界を使用するグループID</param>
    /// <param name="modelKey">モデルキー</param>
    /// <param name="blockSize">ブロックサイズ</param>
    /// <param name="position">positionの視界内で探す</param>
    /// <param name="distance">ブロックを算出する範囲(positionを中心とした上下左右のブロック数)</param>
    /// <param name="ignoreDistance">position付近を無視する距離</param>
    /// <param name="randomCount">参照するブロックを取得する数</param>
    /// <param name="attackBuildingSearchDistance">中央地から建物を検知する距離</param>
    /// <returns>攻撃位置</returns>
    public Vector3 GetHeaviestWeightPosition(int groupId, string modelKey, BlockSize blockSize, Vector3 position, int distance = 4, int ignoreDistance = 2, int randomCount = 1, float attackBuildingSearchDistance = 0f)
    {
        // randomCount bounds how many candidates are kept, so it must be at least one for the
        // random pick to have something to choose from.
        if (randomCount < 1)
        {   //最低1ブロックは引く
            randomCount = 1;
        }

        Dictionary<string, Block> currentBlocks;
        // Each group keeps the block last handed to each of its units, keyed by modelKey, so that
        // units spread out across targets.
        if (!targetBlocks.TryGetValue(groupId, out currentBlocks))
        {
            currentBlocks = new Dictionary<string, Block>();
            targetBlocks.Add(groupId, currentBlocks);
        }

        //他の部隊に選択済みだったら回避リストに入れるブロック配列
        List<Block> ignoreBlockList = new List<Block>();
        // Blocks claimed by the group's other units are avoided. The caller's own previous claim
        // is not, so it may pick the same block again.
        if (currentBlocks.Count > 0)
        {
            foreach (var current in currentBlocks)
            {
                if (current.Key == modelKey)
                {   //自分だけ場合除外する
                    continue;
                }
                ignoreBlockList.Add(current.Value);
            }
        }
        int[] garrisonPos = null;

        // The garrison's eyesight position is computed at the blockSize of the first call and
        // cached on the garrison model. Later calls reuse the cached value whatever blockSize they
        // pass.
        var garrisonModel = BattleGarrisonModel.Get(groupId);
        if (garrisonModel != null)
        {
            garrisonPos = garrisonModel.EyesightPos;
            if (garrisonPos == null)
            {
                garrisonModel.EyesightPos = PositionToEyesightPos(garrisonModel.CenterPosition, (int)blockSize);
                garrisonPos = garrisonModel.EyesightPos;
            }
        }
        // Squared so it can be compared with SqrMagnitude in GetAttackBuildingBlocks. With the
        // default 0 no building is ever near enough, since a squared distance is never below 0.
        attackBuildingSearchDistance *= attackBuildingSearchDistance;

        //範囲内のブロックの重さ配列(攻撃地点)
        List<Block> blockList = new List<Block>();

        //視界内ブロック取得
        GetSelectTargetBlockList(groupId, blockSize, position, ignoreBlockList, garrisonPos, blockList, distance, ignoreDistance, randomCount, attackBuildingSearchDistance);


        var selectBlockSize = blockSize;
        // Fallback pass: ExtraSmall blocks, a radius as large as the bigger grid side so the whole
        // map is covered, and no exclusion zone around the start.
        if (blockList.Count == 0)
        {   //無かった場合、全ブロックから一番近いところを取得
            int col = BattleMapModel.EyesightMassWidth;
            int row = BattleMapModel.EyesightMassHeight;
            int dist = col > row ? col : row;

            GetSelectTargetBlockList(groupId, BlockSize.ExtraSmall, position, ignoreBlockList, garrisonPos, blockList, dist, 0, randomCount, attackBuildingSearchDistance);
            selectBlockSize = BlockSize.ExtraSmall;
        }

        if (blockList.Count == 0)
        {   //それでもなかった
            // When even the whole-map pass finds nothing, the caller is sent to the position it
            // passed in.
            return position;
        }

        if (randomCount > blockList.Count)
        {
            randomCount = blockList.Count;
        }


        // The list arrives ordered farthest-from-garrison first, and Random.Range with ints
        // excludes the upper bound. The pick is therefore uniform over indices 0 to randomCount-1.
        int rnd = UnityEngine.Random.Range(0, randomCount);

        var selectBlock = blockList[rnd];

        //ブロック状態の更新
        targetBlocks[groupId][modelKey] = selectBlock;
        blockList.Clear();
        blockList = null;
        // selectBlockSize is ExtraSmall after the fallback, so the centre is computed at the size
        // the block indices were found with.
        return GetBlockCenterPosition(selectBlockSize, selectBlock.X, selectBlock.Y);
    }

    /// <summary>
    /// 視界での攻撃位置取得(重さ取得)
    /// </summary>
    /// <param name="blockRow">ブロック行</param>
    /// <param name="blockColumn">ブロック列</param>
    /// <returns>重さ</returns>
    public int GetWeight(int groupId, BlockSize blockSize, int blockRow, int blockColumn)
    {
        // Counts cells in x from (blockRow-1)*size up to but not including (blockRow+1)*size, and
        // likewise in y. For Medium (4) at block (3,5), that is x 8..15 and y 16..23, so at most
        // 64 cells. A cell counts when CheckInviolability returns false for its centre and the
        // group cannot see it. isInviolability holds the negated check.
        int ignoreSize = (int)blockSize;
        int weight = 0;

        int row = Mathf.Clamp((blockRow - 1) * ignoreSize, 0, BattleMapModel.EyesightMassWidth);
        int maxRow = Mathf.Clamp((blockRow + 1) * ignoreSize, 0, BattleMapModel.EyesightMassWidth + 1);

        int col = Mathf.Clamp((blockColumn - 1) * ignoreSize, 0, BattleMapModel.EyesightMassHeight);
        int maxCol = Mathf.Clamp((blockColumn + 1) * ignoreSize, 0, BattleMapModel.EyesightMassHeight + 1);

        // The indexer throws KeyNotFoundException for a group that Initialize did not register.
        var info = EyeSightInfos[groupId];
        for (int j = row; j < maxRow; j++)
        {
            for (int k = col; k < maxCol; k++)
            {
                bool isInviolability = !BattleObjectMapInfo.CheckInviolability(groupId, GetBlockCenterPosition(BlockSize.ExtraSmall, j, k));

                if (isInviolability && !info.GetBlockStatus(j, k, EyeSightInfo.BlockStatus.Visible))
                {   //可視ブロック以外なのでカウント
                    weight++;
                }
            }
        }
        return weight;
    }

    /// <summary>
    /// 視界で指定位置が表示されているか
    /// </summary>
    /// <param name="position">指定するワールドポジション</param>
    /// <returns>true：視界内</returns>
    public static bool GetIsVisible(int groupId, Vector3 position)
    {
        // Positions off the map are not visible, and this check also keeps the grid lookup below
        // in range.
        if (!CheckPositionInsideBattleMap(position))
        {
            return false;
        }

        int mPosX = WorldPosToEyesightPos(position.x, true);
        int mPosY = WorldPosToEyesightPos(position.z, false);

        var info = EyeSightInfos[groupId];
        var bl = info.GetBlockStatus(mPosX, mPosY, EyeSightInfo.BlockStatus.Visible);

        return bl;
    }


    /// <summary>
    /// 指定した位置・距離が指定したグループにとって視界内にあるかを判定する
    /// 
    /// </summary>
    /// <param name="position">判定する位置</param>
    /// <param name="length">判定する距離</param>
    /// <param name="isAbsoluteInEyesight">絶対的に視界内かどうか (true：完璧に視界内、false：ちょっと視界内)</param>
    /// <param name="margin">マージン(マス単位)</param>
    /// <returns></returns>
    public static bool GetIsVisible(int groupId, Vector3 position, int length, bool isAbsoluteInEyesight = true, int margin = 0)
    {
        // One eyesight mass is 10 world units here. The square starts at position and grows by
        // length masses toward +x and +z, with the sampled corners moved inward by margin masses.
        // For example, position (100,0,200), length 4 and margin 1 give a raw square of x 100..140
        // and z 200..240, and sampled corners at x 110..130 and z 210..230.
        float massLength = 10f;
        // マージンから実数マージンに
        float realMargin = margin * massLength;
        // 距離から実数距離に
        float realLength = length * massLength;

        float left = position.x + realMargin;
        float bottom = position.z + realMargin;
        float right = position.x + realLength - realMargin;
        float top = position.z + realLength - realMargin;
        float rawLeft = position.x;
        float rawBottom = position.z;
        float rawRight = position.x + realLength;
        float rawTop = position.z + realLength;

        // 不正な位置であれば視界内ではない
        if (!CheckPositionInsideBattleMap(new Vector3(rawLeft, 0f, rawBottom))
            || !CheckPositionInsideBattleMap(new Vector3(rawRight, 0f, rawBottom))
            || !CheckPositionInsideBattleMap(new Vector3(rawLeft, 0f, rawTop))
            || !CheckPositionInsideBattleMap(new Vector3(rawRight, 0f, rawTop)))
        {
            return false;
        }

        // 視界内かを判定
        if (isAbsoluteInEyesight)
        {   // 完全に視界内にあるかを判定（一つでも視界内でなければ視界内ではないとする）
            if (GetIsVisible(groupId, new Vector3(left, 0f, bottom))
                && GetIsVisible(groupId, new Vector3(right, 0f, bottom))
                && GetIsVisible(groupId, new Vector3(left, 0f, top))
                && GetIsVisible(groupId, new Vector3(right, 0f, top)))
            {
                return true;
            }
        }
        else
        {   // 簡易判定（一つでも視点であれば視界内とする）
            if (GetIsVisible(groupId, new Vector3(left, 0f, bottom))
                || GetIsVisible(groupId, new Vector3(right, 0f, bottom))
                || GetIsVisible(groupId, new Vector3(left, 0f, top))
                || GetIsVisible(groupId, new Vector3(right, 0f, top)))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// 視界開放率を取得する
    /// </summary>
    /// <param name="groupId"></param>
    /// <returns></returns>
    public float GetEyesightOpenRatio(int groupId)
    {
        // Groups that were never registered report 0.
        if (EyeSightInfos.ContainsKey(groupId))
        {
            return EyeSightInfos[groupId].OpenRatio;
        }
        return 0;
    }

    /// <summary>
    /// 指定数ブロックを参照して解放できないブロックを選別する
    /// </summary>
    public void SearchInvalidBlocks()
    {
        // Finds the cells that cannot be reached from the player's garrison, or from the
        // battalion's cached garrison position when there is no garrison model. It runs one path
        // search toward every cell centre. The result arrives asynchronously in the callback, and
        // IsSearch stays true until the callback runs.
        var garrisonModel = BattleGarrisonModel.Get(BattleCondition.MyArmy.GroupID);
        var garrsonPos = garrisonModel != null ? garrisonModel.Position : BattleBattalionModel.Get(BattleCondition.MyArmy.GroupID).CachedGarrisonPosition;
        var garrisonEyesightPos = PositionToEyesightPos(garrsonPos, (int)BlockSize.ExtraSmall);

        invalidSearchBlocks = new List<Block>();

        int col = BattleMapModel.EyesightMassWidth;
        int row = BattleMapModel.EyesightMassHeight;

        var searchTargets = new List<Vector3>();
        for (int c = 0; c < col; c++)
        {
            for (int r = 0; r < row; r++)
            {
                // The garrison's own cell is left out of the targets.
                if (c == garrisonEyesightPos[0] && r == garrisonEyesightPos[1])
                {
                    continue;
                }
                searchTargets.Add(GetBlockCenterPosition(BlockSize.ExtraSmall, c, r));
            }
        }

        IsSearch = true;

        // A temporary GameObject carries the AOEPath, Seeker and BoxCollider that the search
        // needs. The callback destroys it.
        var searcher = new GameObject();
        searcher.name = "searcher";
        var path = searcher.AddComponent<AOEPath>();
        var seeker = searcher.AddComponent<Seeker>();
        var collider = searcher.AddComponent<BoxCollider>();
        var searchPos = garrsonPos;
        searchPos.x -= 1;
        searchPos.y = 1;

        searcher.transform.position = searchPos;
        var objectMap = BattleObjectMapInfo.Get(BattleCondition.MyArmy.GroupID);
        path.StartPath(searchPos, searchTargets.ToArray(), seeker, errorTargets =>
        {
            // Each failed target that no building occupies is treated as unreachable for both
            // armies.
            if (errorTargets != null)
            {
                var myEyesightInfo = EyeSightInfos[BattleCondition.MyArmy.GroupID];
                var enemyEyesightInfo = EyeSightInfos[BattleCondition.EnemyArmy.GroupID];
                for (int i = 0, max = errorTargets.Length; i < max; i++)
                {
                    var target = errorTargets[i];

                    // Cells that only failed because a building stands on them stay valid.
                    if (objectMap.CheckBuilding(target, 1))
                    {   // 建物存在ブロックは無視
                        continue;
                    }

                    var eyesightPos = PositionToEyesightPos(target, (int)BlockSize.ExtraSmall);
                    var x = eyesightPos[0];
                    var z = eyesightPos[1];

                    // Only X and Y matter. GetSelectTargetBlockList matches ignore entries by
                    // position alone.
                    invalidSearchBlocks.Add(new Block(x, z, 0f, 0f, 0));

                    BattleObjectMapInfo.AddInviolability(BattleCondition.MyArmy.GroupID, target, 1);
                    BattleObjectMapInfo.AddInviolability(BattleCondition.EnemyArmy.GroupID, target, 1);
                    // Marking a cell Invalid for both armies takes it out of their OpenRatio
                    // denominators and flags it for the next callback pass. OpenRatio itself
                    // changes only at the next UpdateOpenRatio.
                    myEyesightInfo.SetBlockStatus(x, z, EyeSightInfo.BlockStatus.Invalid, true);
                    enemyEyesightInfo.SetBlockStatus(x, z, EyeSightInfo.BlockStatus.Invalid, true);
                }
            }

            // Cleanup runs whether or not any target failed, so IsSearch always returns to false
            // once the callback fires.
            searchTargets.Clear();
            path.Clear();
            Destroy(searcher);
            IsSearch = false;
        });
    }

    /// <summary>
    /// 視界を強制的に解放を行う
    /// </summary>
    /// <param name="groupId">視界の対象部隊グループID</param>
    /// <param name="position">開放の位置</param>
    /// <param name="length">開放の長さ</param>
    public void ForceOpenEyesight(int groupId, Vector3 position, int length)
    {
        // Unregistered groups are ignored.
        EyeSightInfo info;
        if (!EyeSightInfos.TryGetValue(groupId, out info))
        {
            return;
        }

        int mPosX = WorldPosToEyesightPos(position.x, true);
        int mPosY = WorldPosToEyesightPos(position.z, false);
        // The callback and ratio run at once and do not wait for the next Update.
        if (info.SetArroundCell(length, mPosX, mPosY))
        {
            info.CallUpdateCallback();
            info.UpdateOpenRatio();
        }
    }

    /// <summary>
    /// 同期パケットから送られてきた視界情報の割合を上書きする
    /// </summary>
    /// <param name="groupId">視界の対象部隊グループID</param>
    /// <param name="eyesightRatio">視界開放率</param>
    public void SyncEyesightRatio(int groupId, float eyesightRatio)
    {
        if (EyeSightInfos.ContainsKey(groupId))
        {
            EyeSightInfos[groupId].SyncEyesightRatio(eyesightRatio);
        }
    }

    #endregion Unity event functions

    #region 内部関数(座標取得関数)

    /// <summary>
    /// 指定座標がバトルマップ上にあるかを判定
    /// </summary>
    /// <param name="position">指定座標</param>
    /// <returns>trueあり</returns>
    static private bool CheckPositionInsideBattleMap(Vector3 position)
    {
        // 座標の最大下限が0～バトルマップの最大値まで
        if (0 <= position.x &&
            0 <= position.z &&
            position.x < BattleCondition.MapWidth &&
            position.z < BattleCondition.MapHeight)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// ワールド座標から視界座標を取得
    /// </summary>
    static private int WorldPosToEyesightPos(float pos, bool isPosX)
    {
        // The world coordinate is rounded with Math.Round, which rounds halves to even, then
        // scaled to the grid and truncated. With MapWidth 5120 and 64 cells, x = 1000.4 becomes
        // 1000 / 5120 * 64 = 12.5, which truncates to 12. Results are clamped to 0..cells-1, so
        // off-map positions map to edge cells.
        double position = Math.Round(pos);
        if (isPosX)
        {
            int eyesightX = (int)((position / BattleCondition.MapWidth) * BattleMapModel.EyesightMassWidth);
            return Mathf.Clamp(eyesightX, 0, BattleMapModel.EyesightMassWidth - 1);
        }
        else
        {
            int eyesightY = (int)((position / BattleCondition.MapHeight) * BattleMapModel.EyesightMassHeight);
            return Mathf.Clamp(eyesightY, 0, BattleMapModel.EyesightMassHeight - 1);
        }
    }

    /// <summary>
    /// 座標から視界座標を取得
    /// </summary>
    private int[] PositionToEyesightPos(Vector3 pos, int size)
    {
        // The grid is shrunk by the block size; with 64 cells and size 4, there are 16 blocks.
        // Both axes use this width-based count, and each index is clamped to 0..count-1 before
        // truncation. A new two-element array [x, y] is returned on every call.
        int width = BattleMapModel.EyesightMassWidth;
        if (size > 1)
        {
            width /= size;
        }
        int x = (int)Mathf.Clamp((pos.x / BattleCondition.MapWidth) * width, 0f, width - 1);
        int y = (int)Mathf.Clamp((pos.z / BattleCondition.MapHeight) * width, 0f, width - 1);

        return new int[] { x, y };
    }

    /// <summary>
    /// 視界座標から座標を取得
    /// </summary>
    private Vector3 GetBlockCenterPosition(BlockSize blockSize, int blockRow, int blockColumn)
    {
        // Each cell of a block is 80 world units wide, so a block's side is size * 80. The centre
        // sits at (index + 0.5) * side on x and z, with y = 0. For example, Small (2) at block
        // (3,1) gives a side of 160 and a centre of (560, 0, 240).
        int blockSizeVal = (int)blockSize;
        int width = BattleMapModel.EyesightMassWidth;
        if (blockSizeVal > (int)BlockSize.ExtraSmall)
        {
            width /= blockSizeVal;
        }
        int length = (int)(blockSizeVal * 8 * 10f);

        return new Vector3((blockRow + 0.5f) * length, 0f, (blockColumn + 0.5f) * length);
    }

    #endregion 内部関数(座標取得関数)

    #region 内部関数

    /// <summary>
    /// 視界取得対象のモデルのリストを取得する
    /// </summary>
    /// <param name="groupId"></param>
    /// <returns></returns>
    private List<BattleBasicModel> GetBasicModels(int groupId)
    {
        // Heroes count only while sortying, and then only when they belong to the group or are
        // scouted. Weapons must belong to the group and be sortying. Buildings need only belong to
        // the group.
        var list = new List<BattleBasicModel>();
        var heroList = BattleHeroModel.HeroModels;
        for (int i = 0, max = heroList.Count; i < max; ++i)
        {
            var model = heroList[i];

            if (!model.IsSortying())
            {   // 出撃中じゃないと対象にならない
                continue;
            }

            if (model.GroupId == groupId)
            {
                list.Add(model);
            }
            else if (model.HeroParam.IsScouted)
            {
                list.Add(model);
            }
        }

        var weaponList = BattleWeaponModel.WeaponModels;
        for (int i = 0, max = weaponList.Count; i < max; ++i)
        {
            var model = weaponList[i];
            if (model.GroupId != groupId || !model.IsSortying())
            {   // 出撃中じゃないと対象にならない
                continue;
            }

            list.Add(model);
        }

        var buildingList = BattleBuildingModel.BuildingModels;
        for (int i = 0, max = buildingList.Count; i < max; ++i)
        {
            var model = buildingList[i];
            if (model.GroupId != groupId)
            {   // 視界対象部隊の建物しかカウントしない
                continue;
            }

            list.Add(model);
        }

        return list;
    }

    /// <summary>
    /// ブロック配列の基本ソート
    /// </summary>
    /// <param name="a">比較対象ブロック</param>
    /// <param name="b">比較対象ブロック</param>
    /// <returns>ソート並び順</returns>
    private int SortBlock(Block a, Block b)
    {
        // Sorts ascending by weight, so the heaviest blocks end up last. Ties put the larger
        // SqrDistance first, so the nearest block of each weight comes last. For example, weights
        // 3, 5 at distance 400 and 5 at distance 100 sort as 3, 5(400), 5(100). The comparer never
        // returns 0.
        if (a.Weight != b.Weight)
        {   //重さが違うなら重さで並び替えを行う(昇降をここで設定し、Reverseは使用しない)
            return Mathf.RoundToInt(a.Weight - b.Weight);
        }
        else
        {   //重さが同じなら距離の逆順でソートする
            return a.SqrDistance > b.SqrDistance ? -1 : 1;
        }
    }

    /// <summary>
    /// 目的地取得
    /// </summary>
    /// <param name="groupId">視界を使用する対象のグループID</param>
    /// <param name="blockSize">視界のブロックサイズ</param>
    /// <param name="position">positionの視界内で探す</param>
    /// <param name="ignoreBlockList">他のユニットが向かっているブロック</param>
    /// <param name="garrisonPos">拠点の視界座標</param>
    /// <param name="blockList">算出先</param>
    /// <param name="distance">ブロックを算出する範囲(positionを中心とした上下左右のブロック数)</param>
    /// <param name="ignoreDistance">position付近を無視する距離</param>
    /// <param name="randomCount">自身が使用するブロックの数(攻撃地点と同じ数を割り当てる)</param>
    private void GetSelectTargetBlockList(int groupId, BlockSize blockSize, Vector3 position, List<Block> ignoreBlockList, int[] garrisonPos, List<Block> blockList, int distance = 4, int ignoreDistance = 2, int randomCount = 1, float attackBuildingSearchDistance = 0f)
    {
        // Fills blockList with up to randomCount candidate blocks around position, at the given
        // block size. A block is skipped if it is excluded, faces an enemy building, is
        // inviolable, is already seen, is lighter than the first candidate kept, is too near the
        // start or is too near another unit's claim. The survivors are then narrowed by weight and
        // by distance from the garrison.
        float nowWeightMax = 0;

        //ブロックのリサイズ
        int blockSizeVal = (int)blockSize;
        // Grid size at this block size. For example, 64 cells at Medium give 16 blocks on that
        // axis.
        float val = blockSizeVal == 1 ? 1.0f : (1f / blockSizeVal);
        int row = (int)(BattleMapModel.EyesightMassWidth * val);
        int col = (int)(BattleMapModel.EyesightMassHeight * val);

        var ePos = PositionToEyesightPos(position, blockSizeVal);
        var posX = ePos[0];
        var posY = ePos[1];

        var basePosition = new Vector2(posX, posY);
        // The loops below use exclusive ends, and the ends are clamped to the block count, so the
        // window stays within 0..count-1. For example, posX 2 with distance 4 scans x 0..5.
        var startRow = Mathf.Clamp(posX - distance, 0, row);
        var endRow = Mathf.Clamp(posX + distance, 0, row);
        var startCol = Mathf.Clamp(posY - distance, 0, col);
        var endCol = Mathf.Clamp(posY + distance, 0, col);

        // Capping the exclusion radius below the search radius leaves a ring of the window that
        // can still be selected.
        if (ignoreDistance > distance)
        {   //検索視界以上の除外範囲はハードバグるのでそんなことがないように制御
            ignoreDistance = distance - 1;
        }

        // Squared, in block units. A value of 0 turns the start-exclusion check off.
        var ignoreSqrDistance = ignoreDistance * ignoreDistance;
        // Twice randomCount candidates survive the weight cut, and the garrison-distance cut then
        // halves them.
        var needBlockNum = randomCount * 2;

        var ignoreBlocks = new List<Block>();
        List<Vector2> escapeDirections = null;

        GetAttackBuildingBlocks(attackBuildingSearchDistance, position, groupId, startRow, endRow, startCol, endCol, ignoreBlocks);
        //特定のブロックを探すための決められたエリアに存在している建物の中から、通ることができないエリアかを取得する(攻撃予定地点 < 味方)
        if (ignoreBlocks.Count > 0)
        {
            escapeDirections = new List<Vector2>();
            for (int i = 0, max = ignoreBlocks.Count; i < max; i++)
            {
                var iBlock = ignoreBlocks[i];
                //迂回方向取得用(ブロック移動と角度計算で敵に接近しない方へ迂回する)
                var ignoreDir = new Vector2(iBlock.X, iBlock.Y) - basePosition;
                ignoreDir.Normalize();
                escapeDirections.Add(ignoreDir);
            }
        }
        // Unreachable cells are added after the directions are built. They are skipped one by one
        // but do not block a direction.
        if (invalidSearchBlocks != null && invalidSearchBlocks.Count > 0)
        {   //探索によって解放できない場所を分かった場合、攻撃場所として無視する
            ignoreBlocks.AddRange(invalidSearchBlocks);
        }

        var currentBattalionEyesightInfo = EyeSightInfos[groupId];

        Vector2 selectBlockPos = Vector2.one;

        Vector2 ignoreBlockPos = Vector2.zero;

        Vector2 escapeBlockPos = Vector2.zero;

        for (int x = startRow; x < endRow; x++)
        {
            for (int y = startCol; y < endCol; y++)
            {
                if (ignoreBlocks.Count > 0)
                {   //除外対象のブロックは無視する
                    // A matched entry is removed after its first hit, so the list shrinks as the
                    // scan passes the excluded blocks.
                    int p = ignoreBlocks.FindIndex(b => b.X == x && b.Y == y);
                    if (p > -1)
                    {
                        ignoreBlocks.RemoveAt(p);
                        continue;
                    }
                }
                if (escapeDirections != null && escapeDirections.Count > 0)
                {
                    selectBlockPos.x = x;
                    selectBlockPos.y = y;
                    var dir = selectBlockPos - basePosition;
                    dir.Normalize();
                    bool isEscape = false;
                    for (int k = 0, m = escapeDirections.Count; k < m; k++)
                    {
                        var ed = escapeDirections[k];
                        // escapeDot is cos 45°, about 0.707, so a dot above it means the candidate
                        // lies within 45° of a building direction. When the candidate is the start
                        // block itself, dir normalizes to zero, the dot is 0, and the candidate is
                        // not skipped.
                        float dot = Vector2.Dot(dir, ed);
                        if (dot > escapeDot)
                        {   //ブロックの位置が45度以内
                            isEscape = true;
                            break;
                        }
                    }
                    if (isEscape)
                    {
                        continue;
                    }
                }
                if (BattleObjectMapInfo.CheckInviolability(groupId, GetBlockCenterPosition(blockSize, x, y)))
                {
                    continue;
                }

                //マス目状態の視界に基づく状態による除外判定
                if (blockSizeVal == (int)BlockSize.ExtraSmall && currentBattalionEyesightInfo.GetBlockStatus(x, y, EyeSightInfo.BlockStatus.Visible))
                {   //視界内ならもういい
                    continue;
                }


                //重さ(周辺のまだ開拓されていないブロック数)取得
                int weight = GetWeight(groupId, blockSize, x, y);

                // blockList has not been sorted yet, so this is the weight of the first block
                // kept, not the largest. For example, if the first kept block weighs 5, a later
                // block of weight 3 is skipped and one of weight 7 is kept.
                nowWeightMax = blockList.Count == 0 ? 0 : blockList[0].Weight;

                if (weight < nowWeightMax)
                {
                    continue;
                }

                //指定位置から離れているか
                if (ignoreSqrDistance > 0)
                {
                    // Squared block distance from the start. With ignoreDistance 2 the limit is 4,
                    // so an offset of (1,1) = 2 is skipped while (2,1) = 5 is kept.
                    var ptX = posX - x;
                    ptX *= ptX;
                    var ptY = posY - y;
                    ptY *= ptY;
                    var distance2 = ptX + ptY;
                    if (distance2 <= ignoreSqrDistance)
                    {
                        continue;
                    }
                }

                //他の部隊の目的地となっているブロックの距離を取得して無視するブロックかを判定する
                if (ignoreBlockList.Count > 0)
                {
                    ignoreBlockPos.x = x;
                    ignoreBlockPos.y = y;
                    bool check = false;
                    for (int j = 0, max = ignoreBlockList.Count; j < max; j++)
                    {
                        var ignoreBlock = ignoreBlockList[j];
                        if (ignoreBlock.X == x && ignoreBlock.Y == y)
                        {   //ブロックが一致したブロックは除外する
                            check = true;
                            break;
                        }
                        escapeBlockPos.x = ignoreBlock.X;
                        escapeBlockPos.y = ignoreBlock.Y;

                        //自身と他の部隊目標となっている視界ブロックを除外する
                        if (Vector3.SqrMagnitude(escapeBlockPos - ignoreBlockPos) < 9)
                        {   //mini攻撃地点で二つ離れているため、回避を行う距離は二乗して9
                            check = true;
                            break;
                        }
                    }

                    if (check)
                    {
                        continue;
                    }
                }

                //拠点から遠い場所を優先するために視界ブロックの拠点からの距離を取得する
                int toGarrisonDistance = 0;
                // Measured against garrisonPos, which GetHeaviestWeightPosition cached at the
                // block size of its first call.
                if (garrisonPos != null)
                {
                    int modX = x - garrisonPos[0];
                    modX *= modX;
                    int modZ = y - garrisonPos[1];
                    modZ *= modZ;
                    toGarrisonDistance = modX + modZ;
                }

                //現在指しているブロックの位置(ブロックサイズにあった視界ブロックの中央に向かう)
                var pos = GetBlockCenterPosition(blockSize, x, y);
                //攻撃の戦地となるブロック位置
                Block block = new Block(x, y, weight, Vector3.SqrMagnitude(pos - position), toGarrisonDistance);

                blockList.Add(block);
            }
        }

        //ソートを行う
        blockList.Sort(SortBlock);

        // After the ascending sort the heaviest blocks are at the end, so the front is cut away
        // and the last needBlockNum remain.
        if (blockList.Count > needBlockNum)
        {   //必要なブロック数を超えている場合はブロックの情報リストを削る
            blockList.RemoveRange(0, blockList.Count - needBlockNum);
        }

        // The survivors are reordered farthest-from-garrison first, and only the first randomCount
        // are kept. For example, with randomCount 2, the 4 heaviest blocks are reduced to the 2
        // farthest from the garrison.
        if (blockList.Count > randomCount)
        {   //距離でソートを行い、近い順で消す
            blockList.Sort((a, b) =>
            {   //距離の遠近をソートし、遠いものが先に並ぶように調整する
                return b.ToGarrisonSqrDistance - a.ToGarrisonSqrDistance;
            });

            blockList.RemoveRange(randomCount, blockList.Count - randomCount);
        }

        ignoreBlocks.Clear();
        if (escapeDirections != null)
        {   //クリア
            escapeDirections.Clear();
        }
    }

    /// <summary>
    /// 相手部隊の建物のうち視界内かつ指定距離内にあるものをブロック化する
    /// </summary>
    /// <param name="searchDistance">建物を探す距離の二乗</param>
    /// <param name="position">搜索地域の中心</param>
    /// <param name="myGroupId"></param>
    /// <param name="startX">中央地からの搜索距離X</param>
    /// <param name="endX">中央地からの搜索距離X</param>
    /// <param name="startZ">中央地からの搜索距離Z</param>
    /// <param name="endZ">中央地からの搜索距離Z</param>
    /// <param name="ignoreBlocks"></param>
    private void GetAttackBuildingBlocks(float searchDistance, Vector3 position, int myGroupId, int startX, int endX, int startZ, int endZ, List<Block> ignoreBlocks)
    {
        // Only the other battalion's buildings are considered: its garrison, plus watch towers
        // that are complete. Each must be within this group's sight and closer than the square
        // root of searchDistance.
        var battalion = BattleBattalionModel.GetOtherBattalion(myGroupId);
        var groupId = battalion.GroupId;

        Block? selectBlockInGarrison = null;

        var garrison = BattleGarrisonModel.Get(groupId);

        if (garrison != null && garrison.IsWithinEyesight(myGroupId) && Vector3.SqrMagnitude(garrison.CenterPosition - position) < searchDistance)
        {   // 拠点が視界内にある
            // Building blocks are taken in ExtraSmall coordinates and must fall inside the current
            // scan window, or they are dropped.
            if ((selectBlockInGarrison = GetBlockWithinSearchDistance(garrison.CenterPosition, (int)BlockSize.ExtraSmall, startX, endX, startZ, endZ)) != null)
            {
                ignoreBlocks.Add((Block)selectBlockInGarrison);
            }
        }

        var watchTowers = BattleWatchTowerModel.WatchTowers;

        for (int i = 0, max = watchTowers.Count; i < max; i++)
        {
            var watchTower = watchTowers[i];
            if (!watchTower.IsSameGroup(groupId))
            {   // 同じ所属じゃない
                continue;
            }

            if (!watchTower.IsCompletion())
            {   // 完成してない
                continue;
            }

            if (!watchTower.IsWithinEyesight(myGroupId))
            {   // 視界内にいない
                continue;
            }

            if (Vector3.SqrMagnitude(watchTower.CenterPosition - position) < searchDistance)
            {   // 近い建物が見つかった
                Block? selectBlockInWatchTower;
                if ((selectBlockInWatchTower = GetBlockWithinSearchDistance(watchTower.CenterPosition, (int)BlockSize.ExtraSmall, startX, endX, startZ, endZ)) != null)
                {
                    ignoreBlocks.Add((Block)selectBlockInWatchTower);
                }
            }
        }
    }

    /// <summary>
    /// Returns the block holding position, at the given size, or null when that block lies outside
    /// x startX..endX-1 or z startZ..endZ-1. This is the same window the scan loop visits, with its
    /// exclusive ends.
    /// </summary>
    private Block? GetBlockWithinSearchDistance(Vector3 position, int blockSize, int startX, int endX, int startZ, int endZ)
    {
        var bPos = PositionToEyesightPos(position, blockSize);
        int bX = bPos[0];
        int bZ = bPos[1];
        if (Mathf.Clamp(bX, startX, endX - 1) != bX || Mathf.Clamp(bZ, startZ, endZ - 1) != bZ)
        {   //検索範囲より遠くなる場合
            return null;
        }
        // 視界座標のみ設定し、重みは0
        Block block = new Block(bX, bZ, 0, 0, 0);

        return block;
    }


    #endregion 内部関数
}
