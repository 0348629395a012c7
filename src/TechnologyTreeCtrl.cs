/*
 * Builds and drives a scrollable technology tree for one category at a time. Setup reads the
 * category's grid from the model, wraps it in a tile controller, spawns one object per non-empty
 * tile plus age belts and labels, sets up camera bounds and input hooks, then fades the panel in.
 * ChangeCategory saves the camera state, fades out, and after a few frames rebuilds the same way
 * for the new category. A tap on a cell opens a detail dialog, and a second tap on the selected
 * cell opens a confirmation screen whose callback plays the unlock effect and refreshes the tree.
 * IsUnlockAnimation blocks the input handlers during that sequence, and isChanging blocks category
 * switches during a fade.
 */
using Sisters;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// テクノロジーツリーコントローラークラス
/// </summary>
public class TechnologyTreeCtrl : MonoBehaviour
{
    /// <summary>UIPanel</summary>
    [SerializeField]
    private UIPanel panel;
    /// <summary>カメラのコントローラー</summary>
    [SerializeField]
    private TechnologyTreeCameraCtrl cameraCtrl;
    /// <summary>アニメーションを再生できるかど**すフラグ</summary>
    public bool IsCategoryChangeAnimation { get { return isChanging; } }

    /// <summary>演出再生ローダー</summary>
    private UIEffectLoader efLoader;
    /// <summary>テクノロジーの情報</summary>
    private TechnologyTileMeshCategory category;
    /// <summary>テクノロジーのデータ</summary>
    private TechnologyTreeTileCtrl tileInfo;
    /// <summary>生成対象のダイアログの親</summary>
    private Transform dialogRoot;

    /// <summary>タイル情報を扱う親</summary>
    private List<GameObject> ageBeltObjects = new List<GameObject>();
    /// <summary>生成したオブジェクトの親オブジェクト</summary>
    private Transform currentObjectParent;
    /// <summary>生成した年代**ルトの親オブジェクト</summary>
    private Transform currentAgeObjectParent;
    /// <summary>生成したダイアログ</summary>
    private GameObject currentDialog;
    /// <summary>表示中のボタン</summary>
    private TechnologyTreeCell currentSelectedCell;

    /// <summary>解放済み</summary>
    private Action unlockedAction;

    /// <summary>クリックされたかどうか(タッチダウン->アップの間だけ)</summary>
    private bool isCellClicked = false;
    /// <summary>選択済みのセルがクリックされたかどうか(タッチダウン->アップの間だけ)</summary>
    private bool isSelectedCellClicked = false;

    /// <summary>カテゴリ切り替え中かどうか</summary>
    private bool isChanging = false;
    /// <summary>カテゴリ切り替え時の**ニメーション</summary>
    private GoTween ChangeCategoryAnim;
    /// <summary>カテゴリ切り替え時の**ニメーションの時間</summary>
    private readonly float ChangeCategoryAnimDuration = 0.35f;

    /// <summary>選択した時にダイアログが表示される際のオフセット</summary>
    public static Vector3 ShowDialogCellPosition = new Vector3(0f, 100f, 0f);
    /// <summary>ダイアログのオフセット**置</summary>
    private readonly Vector3 ParentOffsetPosition = new Vector3(0f, 0f, 100f);

    /// <summary>
    /// The alpha is 25.5/255 = 0.1, so each belt is white at ten percent opacity.
    /// </summary>
    private readonly Color ODD_AGE_COLOR = new Color(1f, 1f, 1f, (25.5f / 255f));
    /// <summary>
    /// Extra width added to each age belt beyond the grid width; CreateAgeMeshes subtracts it again
    /// when placing the belt, so the belt stays centred on the grid.
    /// </summary>
    private readonly float AgeVeltMargin = 4200f;

    private bool isUnlockAnimation = false;
    /// <summary>解除アニメーション中かどうか</summary>
    public bool IsUnlockAnimation {
        get { return isUnlockAnimation; }
        // The setter is private, so only this class toggles the flag that every input handler and
        // cell callback checks first.
        private set { if (isUnlockAnimation != value) isUnlockAnimation = value; }
    }

    /// <summary>
    /// Holds the last camera position per category, written by SaveCameraSettings and emptied by
    /// ResetCameraSettings. currentScale below is a single zoom shared by all categories; null
    /// means no zoom has been saved yet.
    /// </summary>
    private Dictionary<TechnologyTileMeshCategory, Vector3> CategoryPositions = new Dictionary<TechnologyTileMeshCategory, Vector3>();
    private float? currentScale;

    /// <summary>
    /// カテゴリ毎のカメラ位置(スクリーンに入ってきた時とリセット時)
    /// </summary>
    private Vector3? LoadSavedCameraPosition(TechnologyTileMeshCategory cate)
    {
        // When no position has been saved for the category, null is returned and SetUpCamera
        // passes no position to the camera controller.
        if (!CategoryPositions.ContainsKey(cate))
        {
            return null;
        }
        return CategoryPositions[cate];
    }

    /// <summary>
    /// セットアップ
    /// </summary>
    /// <param name="category">カテゴリ</param>
    /// <param name="dialogRoot">生成対象のダイアログの親</param>
    /// <param name="unlockedAction">解放後のコールバック</param>
    public void Setup(UIEffectLoader efLoader, TechnologyTileMeshCategory category, Transform dialogRoot, Action unlockedAction, bool closeIndicator)
    {
        this.efLoader = efLoader;

        this.category = category;
        this.dialogRoot = dialogRoot;
        this.unlockedAction = unlockedAction;
        // Clearing the flag matters when UnlockTechnology calls Setup again to rebuild the tree.
        IsUnlockAnimation = false;

        var m = Model.Instance;
        DataModel.ITechnologyGrid grid = m.D.City.TechnologyTree.GetGrid(category);
        // The new tile controller must exist before CreateGrid and SetUpCamera, because both read
        // its Width, Height and tiles.
        tileInfo = new TechnologyTreeTileCtrl(grid);

        CreateGrid();
        // On first entry, or after ResetCameraSettings, both scale and position are null.
        SetUpCamera(currentScale, LoadSavedCameraPosition(category));

        // closeIndicator is false on the rebuild path in UnlockTechnology, where the indicator is
        // stopped later by the banner callback.
        SetChangeCategoryAnim(true, () => { if(closeIndicator) UISceneManager.StopIndicator(); });
    }

    /// <summary>
    /// カテゴリの変更
    /// </summary>
    /// <param name="category">カテゴリ</param>
    public void ChangeCategory(TechnologyTileMeshCategory category)
    {
        // Requests for the current category, or requests made while a fade is running, are
        // ignored, so fades never overlap.
        if (this.category == category || IsCategoryChangeAnimation)
        {
            return;
        }
        UISceneManager.StartIndicator();
        // The camera is saved before this.category changes, so the position is stored under the
        // category being left.
        SaveCameraSettings();
        CloseCurrentDialog();
        // The old tree stays on screen while it fades out; the new category is assigned and the
        // rebuild starts only in the fade's completion callback.
        SetChangeCategoryAnim(false, () => 
            {
                this.category = category;
                StartCoroutine(CreateCells());
            });
    }

    /// <summary>
    /// カテゴリ切り替え時のタイル再生成
    /// </summary>
    private IEnumerator CreateCells()
    {
        var waitFrame = new WaitForEndOfFrame();
        // Waits for three frame ends after the fade out completes before the old tile controller
        // is disposed and the grid rebuilt.
        for(int i = 0; i < 3; i++)
        {
            yield return waitFrame;
        }
        tileInfo.Dispose();
        var m = Model.Instance;
        DataModel.ITechnologyGrid grid = m.D.City.TechnologyTree.GetGrid(category);
        tileInfo = new TechnologyTreeTileCtrl(grid);
        CreateGrid();
        SetUpCamera(currentScale, LoadSavedCameraPosition(category));
        // The indicator started in ChangeCategory is stopped only once the new tree has fully
        // faded in.
        SetChangeCategoryAnim(true, () => { UISceneManager.StopIndicator(); });
    }

    /// <summary>
    /// カテゴリ別のカメラ情報の記憶
    /// </summary>
    public void SaveCameraSettings()
    {
        // Scale is stored once for all categories, so zoom carries over between categories while
        // the position is kept per category.
        currentScale = cameraCtrl.scale;
        if (!CategoryPositions.ContainsKey(category))
        {
            // The first save for a category adds an entry; later saves overwrite it.
            CategoryPositions.Add(category, cameraCtrl.position);
            return;
        }
        CategoryPositions[category] = cameraCtrl.position;
    }

    /// <summary>
    /// Clears all saved camera state, so the next SetUpCamera receives null for both scale and
    /// position.
    /// </summary>
    public void ResetCameraSettings()
    {
        currentScale = null;
        CategoryPositions.Clear();
    }

    #region fix IUniqueRequestHundler
    /// <summary>
    /// 共通：盤面を消す
    /// </summary>
    public void Dispose()
    {
        // Requires a live tile controller from Setup, since tileInfo is dereferenced without a
        // check and set to null afterwards.
        tileInfo.Dispose();
        tileInfo = null;
        isCellClicked = false;
        isSelectedCellClicked = false;
        ClearApearanceObject();

        RemoveCurrentDialog();
        cameraCtrl.Remove();

        // Finishes and unregisters any fade still running, so it stops driving panel.alpha after
        // teardown.
        if (ChangeCategoryAnim != null)
        {
            ChangeCategoryAnim.complete();
            Go.removeTween(ChangeCategoryAnim);
            ChangeCategoryAnim = null;
        }

        // The panel stays hidden until the next Setup fades it in from zero.
        panel.alpha = 0f;
    }

    #endregion


    /// <summary>
    /// 共通：戻るボタン押下時の動作
    /// </summary>
    /// <returns>True : 画面ごと閉じる / False : 何もしない</returns>
    public bool OnBackKey()
    {
        // Returns true when a selected cell or a dialog was closed, telling the caller the back
        // key was handled.
        return CloseCurrentDialog();
    }

    #region 個別ダイアログ

    /// <summary>
    /// サーバからの受信データからタイルを再計算
    /// </summary>
    public bool UpdateTree()
    {
        // Called after Dispose, this throws, because the tile controller has been released.
        if (tileInfo == null)
        {
            throw new UnityException("Fetch tree failed..");
        }
        var m = Model.Instance;
        DataModel.ITechnologyGrid grid = m.D.City.TechnologyTree.GetGrid(category);
        // UnlockTechnology treats a false result as a signal to tear down and rebuild the whole
        // tree.
        return tileInfo.UpdateGridInfo(grid);
    }

    /// <summary>
    /// カメラの動作初期化
    /// </summary>
    private void SetUpCamera(float? scale, Vector3? position)
    {
        // The content size is the cell count times the cell spacing on each axis, e.g. 5 columns
        // at 200 spacing give a width of 1000.
        var size = new Vector3(tileInfo.Width * TechnologyTreeCellBase.CellOffset.x, tileInfo.Height * TechnologyTreeCellBase.CellOffset.y, 1f);

        // Cells sit at (x*offset.x, -y*offset.y), so the centre lies between the first and last
        // cell centres: with 5 columns at 200 spacing, (1000-200)/2 = 400, the midpoint of 0 and
        // 800.
        var centerLocalPos = new Vector3((size.x - TechnologyTreeCellBase.CellOffset.x) / 2f, -((size.y - TechnologyTreeCellBase.CellOffset.y) / 2f), 0f);

        cameraCtrl.SetUp(size, centerLocalPos, scale, position);
        // The input hooks are reassigned on every setup, because ClearApearanceObject calls
        // cameraCtrl.Remove before each rebuild.
        cameraCtrl.PressAction = SwipeStart;
        cameraCtrl.SwipeAction = Swipe;
        cameraCtrl.PinchAction = Pinch;
        cameraCtrl.TouchUpAction = TouchUp;
    }

    #endregion

    #region オブジェクト生成

    /// <summary>
    /// カテゴリ変更時の生成物の破棄
    /// </summary>
    private void ClearApearanceObject()
    {
        // Age belts and age labels are returned to ResourceManager one by one, while the two
        // parent objects made with new GameObject are destroyed, together with the cells spawned
        // under them.
        foreach (var go in ageBeltObjects)
        {
            ResourceManager.Unspawn(go);
        }
        ageBeltObjects.Clear();

        if (null != currentObjectParent)
        {
            GameObject.Destroy(currentObjectParent.gameObject);
        }
        currentObjectParent = null;

        if (null != currentAgeObjectParent)
        {
            GameObject.Destroy(currentAgeObjectParent.gameObject);
        }
        currentAgeObjectParent = null;
        // Every rebuild also drops the open dialog and selection and resets the camera controller.
        RemoveCurrentDialog();
        cameraCtrl.Remove();
    }

    /// <summary>
    /// タイルの生成
    /// </summary>
    private void CreateGrid()
    {
        ClearApearanceObject();

        var parentObj = new GameObject("objectParent");
        parentObj.transform.parent = transform;
        // The age parent uses the same offset, so cells, belts and labels share one local frame.
        parentObj.transform.localPosition = ParentOffsetPosition;
        parentObj.transform.localScale = Vector3.one;
        currentObjectParent = parentObj.transform;
        // The layer is set on the empty parent here; each cell sets its own layer in CreateTile.
        Utility.SetLayerRecursively(parentObj, LayerConst.Technology);

        // Tiles are visited row by row, and null results for EMPTY tiles are also passed to
        // SetCellCtrl.
        for (int j = 0; j < tileInfo.Height; j++)
        {
            for (int i = 0; i < tileInfo.Width; i++)
            {
                TechnologyTreeCellBase cell = CreateTile(i, j);
                tileInfo.SetCellCtrl(i, j, cell);
            }
        }

        // The age objects are created last, after every cell has been registered with the tile
        // controller.
        CreateAgeMeshes();
    }

    /// <summary>
    /// タイルのオブジェクト生成・設定
    /// </summary>
    /// <param name="x">X**置</param>
    /// <param name="y">Y**置</param>
    private TechnologyTreeCellBase CreateTile(int x, int y)
    {
        // This local tileInfo is the grid tile and hides the field of the same name; this.tileInfo
        // is the tile controller.
        DataModel.ITechnologyGridTile tileInfo = this.tileInfo.GetTile(x, y);
        // EMPTY tiles get no object, and the null return is stored for that coordinate.
        if (tileInfo.Mesh == Sisters.TechnologyTileMesh.EMPTY)
        {
            return null;
        }

        var cellGo = SpawnTechnologyTreeCell(tileInfo);
        // Tiles with a technology and connector tiles get different object names, so they can be
        // told apart in the hierarchy.
        if (tileInfo.Technology != null)
        {
            cellGo.name = string.Format("Skill ({0}, {1}) {2}", tileInfo.X, tileInfo.Y, tileInfo.Mesh.ToString());
        }
        else
        {
            cellGo.name = string.Format("Skill ({0}, {1}) LINE {2}", tileInfo.X, tileInfo.Y, tileInfo.Mesh.ToString());
        }
        Utility.SetLayerRecursively(cellGo, LayerConst.Technology);
        // x grows to the right and y grows downward; with a spacing of (200,150), tile (2,3) lands
        // at (400,-450,0).
        cellGo.transform.localPosition = new Vector3(tileInfo.X * TechnologyTreeCellBase.CellOffset.x, -tileInfo.Y * TechnologyTreeCellBase.CellOffset.y, 0f);
        var cell = cellGo.GetComponent<TechnologyTreeCellBase>();
        cell.Setup(tileInfo, this.tileInfo.GetCellRelate(x, y));
        // Only TechnologyTreeCell instances get press and click hooks; other cell types receive no
        // input from this class.
        var techCell = cell as TechnologyTreeCell;
        // Unity's bool conversion is false when the cast gives null, so non-technology cells skip
        // this block.
        if (techCell)
        {
            techCell.OnClickAction = OnCellClick;
            techCell.OnPressAction = OnCellPress;
        }
        return cell;
    }

    /// <summary>
    /// タイルの生成
    /// </summary>
    /// <param name="tileInfo">タイルの情報</param>
    /// <returns>テクノロジーアイコンの初期化済みGameObject</returns>
    private GameObject SpawnTechnologyTreeCell(DataModel.ITechnologyGridTile tileInfo)
    {
        // The prefab is chosen in a fixed order: tiles without a technology get the root prefab
        // when X+Y is 0 and the base prefab otherwise; strengthen techs are checked before
        // campaign or age-unlock techs, and everything else uses the upgrade prefab.
        string path;
        if (tileInfo.Technology == null)
        {
            if (tileInfo.X + tileInfo.Y == 0)
            {
                path = "Prefabs/Technology/TechnologyTreeCellRoot";
            }
            else
            {
                path = "Prefabs/Technology/TechnologyTreeCellBase";
            }
        }
        else if (tileInfo.Technology.IsStrengthenTech)
        {
            path = "Prefabs/Technology/TechnologyTreeCellStrengthen";
        }
        else if (tileInfo.Technology.IsCampaignTechnology || tileInfo.Technology.IsAgeUnlockTechnology)
        {
            path = "Prefabs/Technology/TechnologyTreeCellAutoUnlock";
        }
        else
        {
            path = "Prefabs/Technology/TechnologyTreeCellUpgrade";
        }
        // The cell is parented to currentObjectParent, so CreateGrid must create that parent
        // first.
        return ResourceManager.Spawn(path, currentObjectParent, Daughters.CategoryEnum.Technology, true);
    }

    /// <summary>
    /// 年代間のメッシュ生成
    /// </summary>
    private void CreateAgeMeshes()
    {
        var parentObj = new GameObject("ageObjectParent");
        parentObj.transform.parent = transform;
        parentObj.transform.localPosition = ParentOffsetPosition;
        parentObj.transform.localScale = Vector3.one;
        currentAgeObjectParent = parentObj.transform;
        Utility.SetLayerRecursively(parentObj, LayerConst.Technology);

        List<int> techList = new List<int>();

        // j runs over columns and i over rows, as GetTile(j, i) shows, collecting each distinct
        // Age of tiles that hold a technology.
        for (int j = 0; j < tileInfo.Width; j++)
        {
            for (int i = 0; i < tileInfo.Height; i++)
            {
                DataModel.ITechnologyGridTile tile = this.tileInfo.GetTile(j, i);
                if (tile.Mesh == Sisters.TechnologyTileMesh.EMPTY || tile.Technology == null || techList.Contains(tile.Technology.Age))
                {
                    continue;
                }
                techList.Add(tile.Technology.Age);
            }
        }

        //年代順に並べる
        techList.Sort((int a, int b) => a.CompareTo(b));
        // Only size.x is used: the grid width plus AgeVeltMargin.
        var SpriteSize = new Bounds(new Vector3(0f, 0f, 0f), new Vector3(TechnologyTreeCellBase.CellOffset.x * tileInfo.Width + AgeVeltMargin, TechnologyTreeCellBase.CellOffset.y));
        // index is the row of the next age label; veltIndex is the row of the next belt, which
        // advances by two.
        int index = 1;
        int veltIndex = 1;
        for (int i = 0; i < techList.Count; i++)
        {
            // Belts go behind every other age, starting with the first; for ages [1,2,3], belts
            // sit on rows 1 and 3 and labels on rows 1, 2 and 3.
            if (i % 2 == 0)
            {
                //奇数は背景に色をつける
                var ageBeltGo = ResourceManager.Spawn("Prefabs/Technology/TechnologyAgeBelt", currentAgeObjectParent, Daughters.CategoryEnum.Technology, true);
                ageBeltGo.name = string.Format("Age {0}", techList[i]);
                ageBeltGo.transform.localScale = Vector3.one;
                // (size.x - margin - offset.x)/2 equals (Width-1)*offset.x/2, the same horizontal
                // centre as the camera in SetUpCamera.
                ageBeltGo.transform.localPosition = new Vector3((SpriteSize.size.x - AgeVeltMargin - TechnologyTreeCellBase.CellOffset.x) / 2f, -TechnologyTreeCellBase.CellOffset.y * veltIndex);
                Utility.SetLayerRecursively(ageBeltGo, LayerConst.Technology);
                ageBeltObjects.Add(ageBeltGo);

                var ageBeltSprite = ageBeltGo.GetComponent<UISprite>();
                ageBeltSprite.color = ODD_AGE_COLOR;
                // UISprite sizes are integers, so the fractional width and height are rounded up.
                ageBeltSprite.width = Mathf.CeilToInt(TechnologyTreeCellBase.CellOffset.x * tileInfo.Width + AgeVeltMargin);
                ageBeltSprite.height = Mathf.CeilToInt(TechnologyTreeCellBase.CellOffset.y);
                veltIndex += 2;
            }

            //文字も表示**
            var ageGo = ResourceManager.Spawn("Prefabs/Technology/TechnologyTreeAgeCell", currentObjectParent, Daughters.CategoryEnum.Technology, true);
            // Labels go under the cell parent, not the age parent, but are tracked in
            // ageBeltObjects so ClearApearanceObject returns them too.
            ageGo.GetComponent<TechnologyTreeAgeCell>().Setup(new Vector3(0f, -index * TechnologyTreeCellBase.CellOffset.y), techList[i]);
            index++;
            ageBeltObjects.Add(ageGo);
        }
    }
    #endregion

    #region タイルクリック時の処理
    /// <summary>
    /// タイルがタッチ・離された際のアクション
    /// </summary>
    /// <param name="cell">対象のセル</param>
    /// <param name="isPress">タッチされたらTrue</param>
    private void OnCellPress(TechnologyTreeCell cell, bool isPress)
    {
        if (IsUnlockAnimation)
        {
            return;
        }
        // Only the press is recorded: whether a cell got this touch and whether it was already
        // selected. SwipeStart and TouchUp read and reset these flags when the touch ends.
        if (isPress)
        {
            this.isCellClicked = true;
            this.isSelectedCellClicked = cell.IsSelected;
        }
    }

    /// <summary>
    /// タイルがクリックされた際のアクション
    /// </summary>
    /// <param name="cell">対象のセル</param>
    /// <param name="target">テクノロジーアイコンのオブジェクト情報</param>
    /// <param name="techInfo">クリックしたセルが持つ情報</param>
    private void OnCellClick(TechnologyTreeCell cell, Transform target, DataModel.ITechnology techInfo)
    {
        if (IsUnlockAnimation)
        {
            return;
        }
        // A second tap on the selected cell goes to the unlock confirmation instead of reopening
        // the dialog.
        if (cell.IsSelected)
        {
            ComfirmUnlockTechnology(techInfo);
            return;
        }


        // The previous dialog is unspawned and the previous cell unselected before the new cell is
        // selected.
        RemoveCurrentDialog();

        // The camera target is the cell icon's position (its own local position plus its parent's)
        // raised by ShowDialogCellPosition, at minimum scale.
        cameraCtrl.Move(target.parent.localPosition + target.localPosition + ShowDialogCellPosition, cameraCtrl.MinScale, false);
        currentSelectedCell = cell;
        currentSelectedCell.Selected();

        // Unlocked technologies use the unlock dialog through its base type; others use
        // TechnologyTreeDialog, whose SetDialogData throws for unlocked technologies.
        if (techInfo.UnlockStatus == DataModel.TechnologyUnlockStatus.ALREADY_UNLOCKED)
        {
            currentDialog = ResourceManager.Spawn("Prefabs/Technology/TechnologyTreeUnlockDialog", NGUIToolsAOE.GetUIRoot().transform, Daughters.CategoryEnum.Technology, true);
            var dialogCtrl = currentDialog.GetComponent<TechnologyTreeDialogBase>();
            dialogCtrl.SetDialogData(dialogRoot, 0, techInfo);
            // RemoveCurrentDialog is passed to OpenDialog as its callback.
            dialogCtrl.OpenDialog(RemoveCurrentDialog);
        }
        else
        {
            currentDialog = ResourceManager.Spawn("Prefabs/Technology/TechnologyTreeDialog", NGUIToolsAOE.GetUIRoot().transform, Daughters.CategoryEnum.Technology, true);
            var dialogCtrl = currentDialog.GetComponent<TechnologyTreeDialog>();
            dialogCtrl.SetDialogData(dialogRoot, 0, techInfo);
            dialogCtrl.OpenDialog(RemoveCurrentDialog);
        }
    }

    /// <summary>
    /// 解除確認ダイアログ
    /// </summary>
    /// <param name="techInfo">テクノロジー情報</param>
    private void ComfirmUnlockTechnology(DataModel.ITechnology techInfo)
    {
        // Only AVAILABLE technologies continue; for any other status the second tap does nothing.
        if (techInfo.UnlockStatus != DataModel.TechnologyUnlockStatus.AVAILABLE)
        {
            return;
        }

        CloseCurrentDialog();
        UISceneManager.Instance.AddScreen("Prefabs/Technology/TechnologyUnsealedDialog", new TransitionDialog(), Daughters.CategoryEnum.Technology, (go) =>
            {
                var dialog = go.GetComponent<TechnologyUnsealedDialog>();
                // UnlockTechnology is the confirmation callback that starts the unlock sequence.
                dialog.SetDialogData(techInfo, UnlockTechnology, null);
            }, false, false);
    }

    #endregion


    #region カメラ操作

    /// <summary>
    /// ダイアログを閉じる
    /// </summary>
    private bool CloseCurrentDialog()
    {
        // Only asks the dialog to close: currentDialog stays referenced and is unspawned only by
        // RemoveCurrentDialog. Returns true if a cell or dialog was closed.
        bool isClosed = false;
        if (currentSelectedCell != null)
        {
            currentSelectedCell.Unselected();
            currentSelectedCell = null;
            isClosed = true;
        }
        if (currentDialog != null)
        {
            // Looking up the base type lets this close either kind of dialog.
            var dialogCtrl = currentDialog.GetComponent<TechnologyTreeDialogBase>();
            if (null != dialogCtrl)
            {
                dialogCtrl.CloseDialog();
                isClosed = true;
            }
        }
        return isClosed;
    }

    /// <summary>
    /// ダイアログを破棄
    /// </summary>
    private void RemoveCurrentDialog()
    {
        if (currentSelectedCell != null)
        {
            currentSelectedCell.Unselected();
            currentSelectedCell = null;
        }
        if (currentDialog != null)
        {
            // Reset is called only when the dialog is a TechnologyTreeDialog; the unlock dialog is
            // unspawned without it.
            var dialogCtrl = currentDialog.GetComponent<TechnologyTreeDialog>();
            if (null != dialogCtrl)
            {
                dialogCtrl.Reset();
            }
            
            ResourceManager.Unspawn(currentDialog);
            // Clearing the reference makes later calls do nothing until another dialog is opened.
            currentDialog = null;
        }
    }

    /// <summary>
    /// 指を離した際の動作
    /// </summary>
    private void TouchUp()
    {
        if (IsUnlockAnimation)
        {
            return;
        }
        // A touch that never pressed a cell counts as a tap on empty space and closes the dialog.
        if (!this.isCellClicked)
        {
            CloseCurrentDialog();
        }

        // Both flags are cleared at the end of every touch, so they only cover one
        // press-and-release.
        this.isCellClicked = false;
        this.isSelectedCellClicked = false;
    }

    /// <summary>
    /// 画面に指が触れた際の動作
    /// </summary>
    /// <param name="isPress">タッチされたらTrue(離したらFalse)</param>
    private void SwipeStart(bool isPress)
    {
        if (IsUnlockAnimation)
        {
            return;
        }
        // Only the release matters: outside any cell it closes the dialog, and inertia is skipped
        // when the touch began on the selected cell, so the camera does not drift on the second
        // tap.
        if (!isPress)
        {
            if (!this.isCellClicked && !this.isSelectedCellClicked)
            {
                CloseCurrentDialog();
            }

            if (!this.isSelectedCellClicked)
            {
                cameraCtrl.MoveInertia();
            }
        }
    }

    /// <summary>
    /// スワイプ中の動作
    /// </summary>
    private bool Swipe()
    {
        if (IsUnlockAnimation)
        {
            // Returns false to the camera controller while the unlock sequence runs; otherwise any
            // drag removes the open dialog.
            return false;
        }
        RemoveCurrentDialog();
        return true;
    }

    /// <summary>
    /// ピンチ中の動作
    /// </summary>
    private bool Pinch()
    {
        if (IsUnlockAnimation)
        {
            // Pinching behaves like swiping: refused during the unlock sequence, and otherwise it
            // removes the open dialog.
            return false;
        }
        RemoveCurrentDialog();
        return true;
    }

    #endregion

    /// <summary>
    /// タブの切り替えアニメーションの開始**置の設定
    /// </summary>
    public void SetChangeCategoryAnim(bool fadeIn,System.Action callback)
    {
        // isChanging is set at once so ChangeCategory ignores requests until onComplete clears it.
        isChanging = true;
        panel.alpha = fadeIn ? 0 : 1;

        GoTweenConfig cfg = new GoTweenConfig();
        cfg.onUpdate(delegate(AbstractGoTween tw)
        {
            if (fadeIn)
            {
                // With the cubic ease-out applied to a change equal to the progress p =
                // elapsed/duration, alpha is p*(1-(1-p)^3): at p = 0.5 it is 0.4375, at p = 1 it
                // is 1. The fade out uses one minus the same curve.
                panel.alpha = GoEaseCubic.EaseOut(tw.totalElapsedTime, 0f, tw.totalElapsedTime / tw.totalDuration, tw.totalDuration);
            }
            else
            {
                panel.alpha = 1f - GoEaseCubic.EaseOut(tw.totalElapsedTime, 0f, tw.totalElapsedTime / tw.totalDuration, tw.totalDuration);
            }
        })
        .onComplete(delegate(AbstractGoTween tw)
        {
            // The final alpha is set exactly, then isChanging is cleared before the callback runs,
            // so the callback may start another fade.
            panel.alpha = fadeIn ? 1 : 0;
            isChanging = false;
            if (callback != null)
            {
                callback();
            }
        });

        // The tween is given no properties to animate and serves only as a 0.35-second timer
        // driving onUpdate.
        ChangeCategoryAnim = Go.to(transform, ChangeCategoryAnimDuration, cfg);
    }


    /// <summary>
    /// チュートリアル用処理：開封アニメーション再生
    /// </summary>
    /// <param name="techInfo">開封を行うテクノロジー</param>
    private void UnlockTechnology(DataModel.ITechnology techInfo)
    {
        if (techInfo == null)
        {
            throw new UnityException("unlock technology is null...");
        }
        // Only cells of type TechnologyTreeCellClickUnlock can play the unlock; any other cell
        // type throws.
        var targetCell = this.tileInfo.GetCellCtrl(techInfo) as TechnologyTreeCellClickUnlock;
        if (targetCell == null)
        {
            throw new Exception("unlock target cell is not found...");
        }

        UISceneManager.StartIndicator(false);
        // From here the input handlers return early until the banner callback clears the flag.
        IsUnlockAnimation = true;
        targetCell.Unlock(efLoader.GetResource(TechnologyTreeScreen.EfPaths[0]), () =>
        {
            // The model is unlocked first, then the tiles are recalculated; if that fails, the
            // tree is rebuilt with closeIndicator false. Setup also clears IsUnlockAnimation on
            // that path.
            techInfo.Unlock();
            if (!UpdateTree())
            {
                Dispose();
                Setup(efLoader, category, dialogRoot, unlockedAction, false);
            }

            var replacementHeader = UISceneManager.Instance.ResourcesUI.GetReplacementHeader();
            if (null != replacementHeader)
            {
                // The header bar is refreshed for this category when a replacement header exists.
                replacementHeader.GetComponent<TechnologyPointBar>().Show(category);
            }

            if (unlockedAction != null)
            {
                unlockedAction();
            }
            // The indicator is stopped and input unblocked only when the banner's callback runs.
            NotificationBanner.Show("TECHNOLOGY_TREE_DIALOG_UNLOCK_COMPLETE", () =>
            {
                UISceneManager.StopIndicator();
                IsUnlockAnimation = false;
            }, true);
        });
    }

    #region チュートリアルから使用されるデータを返す

    /// <summary>
    /// カメラの情報を返す
    /// </summary>
    public object GetTarget()
    {
        // The tutorial reads these by position: tile controller, camera controller, then this
        // controller.
        return new List<object>{ tileInfo, cameraCtrl, this };
    }

    #endregion


}
