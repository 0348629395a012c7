/*
 * Shows a dialog for training soldiers in several buildings at once, driven by a precomputed list
 * of budgets. Show runs a loading command that reserves or loads the unit atlas and fetches the
 * budget result, then either reports an error in a common dialog or opens this dialog. Setup
 * gathers the distinct soldier IDs of the selected deck and renders the chosen budget, and the
 * plus and minus spinners step selectedSetNumber through result.Budgets and re-render.
 * OnTrainClick asks for confirmation, may route through a resource purchase, then starts training
 * for each plan entry and runs the callback after the notification.
 */
using DataModel;
using System;
using System.Collections.Generic;
using Daughters;
using UnityEngine;
using Sisters;

/// <summary>
/// 兵舎一括生産ダイアログ
/// </summary>
public class BatchTrainingSoldierDialog : UISceneNode
{
    /// <summary>
    /// 生産する兵士のサムネイル
    /// </summary>
    [SerializeField]
    private BatchTrainingSoldierThumbnailCtrl[] soldierThumbnails;

    /// <summary>
    /// [レイアウト用] サムネイルの表示グリッド
    /// </summary>
    [SerializeField]
    private UISmartGrid thumbnailGrid;

    /// <summary>
    /// コストの木
    /// </summary>
    [SerializeField]
    private UILabelAOE woodCost;

    /// <summary>
    /// コストの食
    /// </summary>
    [SerializeField]
    private UILabelAOE foodCost;

    /// <summary>
    /// コストの銀
    /// </summary>
    [SerializeField]
    private UILabelAOE goldCost;

    /// <summary>
    /// コストの石
    /// </summary>
    [SerializeField]
    private UILabelAOE stoneCost;

    /// <summary>
    /// 所持する木
    /// </summary>
    [SerializeField]
    private UILabelAOE woodHold;

    /// <summary>
    /// 所持する食
    /// </summary>
    [SerializeField]
    private UILabelAOE foodHold;

    /// <summary>
    /// 所持する銀
    /// </summary>
    [SerializeField]
    private UILabelAOE goldHold;

    /// <summary>
    /// 所持する石
    /// </summary>
    [SerializeField]
    private UILabelAOE stoneHold;

    /// <summary>
    /// 生産セット数
    /// </summary>
    [SerializeField]
    private UILabelAOE trainNumber;

    /// <summary>
    /// 最大生産セット数
    /// </summary>
    [SerializeField]
    private UILabel maxTrainNumber;

    /// <summary>
    /// 生産時間
    /// </summary>
    [SerializeField]
    private UILabel trainingTimeLabel;

    /// <summary>
    /// 閉じるボタン
    /// </summary>
    [SerializeField]
    private UIButtonAOE closeButton;

    /// <summary>
    /// スピナー（＋）
    /// </summary>
    [SerializeField]
    private UIButtonAOE plusButton;

    /// <summary>
    /// スピナー（ー）
    /// </summary>
    [SerializeField]
    private UIButtonAOE minusButton;

    /// <summary>
    /// 一括生産数量
    /// </summary>
    private IBatchTrainingResult result;

    /// <summary>
    /// プレイヤーデータ
    /// </summary>
    private IPlayerService player;

    /// <summary>
    /// 選択された生産編成数
    /// </summary>
    private int selectedSetNumber;

    /// <summary>資源が不足しているなら true、有り余っているなら false</summary>
    private bool isNotEnoughResource;

    /// <summary>デッキに編成された兵士のリスト</summary>
    private List<int> deckSoldierList;

    /// <summary>
    /// 兵士の種類ごとにの生産数量（兵士ID, 個数）
    /// </summary>
    private Dictionary<int, int> soldiers = new Dictionary<int, int>();

    /// <summary>
    /// 生産ボタンを押下して処理を終了した時（生産開始後 or ユーザが生産中止をした時）に
    /// 実行するコールバック
    /// </summary>
    private Action trainAfterCallback;

    /// <summary>名前</summary>
    public override string Name
    {
        get
        {
            return "BatchTrainingSoldierDialog";
        }
    }

    /// <summary>効果</summary>
    public override UISceneAttributes Attributes
    {
        get
        {
            return UISceneAttributes.StrongDialog;
        }
    }

    /// <summary>
    /// ダイアログを表示する
    /// </summary>
    /// <param name="callback">一括生産実行時（Yes or No）に呼ぶCallback</param>
    public static void Show(Action callback = null)
    {
        // The callback below reads the result that the command's Process stored through
        // GetPreCalculatingResult.
        var comm = new BatchTrainingLoadingCommand();
        UISceneManager.Instance.ProcessLoadingIndicatorCommand(
            comm,
            () =>
            {
                var res = comm.GetPreCalculatingResult();
                // Each listed error shows a one-button message and the batch dialog is not opened;
                // any other Error value opens the dialog with this result.
                if (res.Error == BatchTrainingError.ReachHoldingLimit)
                {
                    UICommonDialog.Show(
                        DMUtility.GetDicMappedString("CITY_ERROR_SOLDIER_BULK_TRAINING_LIMIT_CAPACITY_DES"),
                        UICommonDialog.ButtonStyle.Positive,
                        DMUtility.GetDicMappedString("CITY_ERROR_SOLDIER_BULK_TRAINING_LIMIT_CAPACITY_OK"));
                }
                else if (res.Error == BatchTrainingError.NoAvailableBuilding)
                {
                    UICommonDialog.Show(
                        DMUtility.GetDicMappedString("CITY_ERROR_SOLDIER_BULK_TRAINING_LIMIT_RESERVE_DES"),
                        UICommonDialog.ButtonStyle.Positive,
                        DMUtility.GetDicMappedString("CITY_ERROR_SOLDIER_BULK_TRAINING_LIMIT_RESERVE_OK"));
                }
                else if (res.Error == BatchTrainingError.ResourceLimitNotEnough)
                {
                    UICommonDialog.Show(
                        DMUtility.GetDicMappedString("CITY_ERROR_SOLDIER_BULK_TRAINING_LIMIT_RESOURCE_DES"),
                        UICommonDialog.ButtonStyle.Positive,
                        DMUtility.GetDicMappedString("CITY_ERROR_SOLDIER_BULK_TRAINING_LIMIT_RESOURCE_OK"));
                }
                else if (res.Error == BatchTrainingError.TrainingLimitBuildCapacity)
                {
                    UICommonDialog.Show(
                        DMUtility.GetDicMappedString("CITY_ERROR_SOLDIER_BULK_TRAINING_LIMIT_BUILD_CAPACITY_DES"),
                        UICommonDialog.ButtonStyle.Positive,
                        DMUtility.GetDicMappedString("CITY_ERROR_SOLDIER_BULK_TRAINING_LIMIT_BUILD_CAPACITY_OK"));
                }
                else if (res.Error == BatchTrainingError.TrainingLimitBuildNumber)
                {
                    UICommonDialog.Show(
                        DMUtility.GetDicMappedString("CITY_ERROR_SOLDIER_BULK_TRAINING_LIMIT_BUILD_NUMBER_DES"),
                        UICommonDialog.ButtonStyle.Positive,
                        DMUtility.GetDicMappedString("CITY_ERROR_SOLDIER_BULK_TRAINING_LIMIT_BUILD_NUMBER_OK"));
                }
                else
                {
                    // Setup gets the default index of -1 here, so the first selection comes from
                    // result.StartIndex.
                    UISceneManager.Instance.AddScreen(
                        "Prefabs/SceneHome/UI/BatchTrainingSoldierDialog",
                        new TransitionDialog(),
                        Daughters.CategoryEnum.Home,
                        go => go.GetComponent<BatchTrainingSoldierDialog>().Setup(res, callback: callback),
                        false,
                        false);
                }
            },
            true);
    }

    /// <summary>
    /// 各オブジェクトのセットアップ
    /// </summary>
    /// <param name="res">一括生産数量</param>
    /// <param name="defaultIndex">デフォルトの表示数量</param>
    /// <param name="callback">一括生産実行時（Yes or No）に呼ぶCallback</param>
    public void Setup(IBatchTrainingResult res, int defaultIndex = -1, Action callback = null)
    {
        this.result = res;
        this.trainAfterCallback = callback;
        // A negative index means a first opening. A non-negative one is the earlier selection,
        // passed back when the dialog is reopened after the confirmation's No.
        if (defaultIndex < 0)
        {
            selectedSetNumber = result.StartIndex;
        }
        else
        {
            selectedSetNumber = defaultIndex;
        }

        player = Model.Instance.D.PlayerService;

        deckSoldierList = new List<int>();
        // The result's DeckIndex picks the deck whose soldiers are shown as thumbnails.
        var deck = Model.Instance.D.DeckService.GetDecks()[result.DeckIndex];
        var heroSoldiers = deck.GetHeroSoldiers();
        for (var i = 0; i < heroSoldiers.Count; i++)
        {
            // Empty hero slots are skipped, and a soldier ID used by several heroes is kept once,
            // in first-seen order; this list fixes the order and number of visible thumbnails.
            if (heroSoldiers[i] != null)
            {
                var soldierId = heroSoldiers[i].GetSoldier().ID;
                if (!deckSoldierList.Contains(soldierId))
                {
                    deckSoldierList.Add(soldierId);
                }
            }
        }

        // selectedSetNumber indexes Budgets directly, so StartIndex or defaultIndex must lie
        // within Budgets.
        SetupDialog(this.result.Budgets[selectedSetNumber]);
    }

    /// <summary>
    /// 生産ボタンを押したときの処理
    /// </summary>
    public void OnTrainClick()
    {
        // This checks the index before the confirmation dialog reads Budgets.
        if (selectedSetNumber < 0 || selectedSetNumber >= result.Budgets.Count)
        {
            return;
        }

        // 確認ダイアログ表示
        UICommonDialog.Show(
            DMUtility.GetDicMappedString("CITY_DIALOG_SOLDIER_BULK_TRAINING_CONFIRM_DES"),
            UICommonDialog.ButtonStyle.Negative,
            DMUtility.GetDicMappedString("CITY_DIALOG_SOLDIER_BULK_TRAINING_CONFIRM_NO"),
            UICommonDialog.ButtonStyle.Positive,
            DMUtility.GetDicMappedString("CITY_DIALOG_SOLDIER_BULK_TRAINING_CONFIRM_OK"),
            click =>
            {
                // Yes:生産する/No:生産中止
                if (click == 1)
                {
                    // The budget is read from the current selection at click time, and the same
                    // budget is trained whether or not a purchase comes first.
                    var budget = result.Budgets[selectedSetNumber];

                    // 素材不足に応じてダイアログ表示を制御
                    if (isNotEnoughResource)
                    {
                        // 素材不足で買出しOKしたとき BeginToTrain＆トースト表示
                        SimpleBuyingDialog.ShowResource(
                            Home.Util.GetInsufficientResource(budget.ResourceCost),
                            () =>
                            {
                                // isNotEnoughResource reflects the holdings as of the last
                                // SetupDialog, and training starts only from the purchase dialog's
                                // completion callback.
                                BeginToTrain(budget);
                                UISceneManager.Instance.ShowNotificationText(
                                    "CITY_DIALOG_BULK_TRAINING_START_DES", () =>
                                    {
                                        // The callback is cleared after it runs, so this dialog
                                        // runs it at most once.
                                        if (trainAfterCallback != null)
                                        {
                                            trainAfterCallback();
                                            trainAfterCallback = null;
                                        }
                                    });
                            });

                        // 素材不足で買出しキャンセルしたとき何もしない
                        return;
                    }

                    // BeginToTrain＆トースト表示
                    BeginToTrain(budget);
                    // This is the same start-and-notify sequence as the purchase branch, without
                    // buying anything.
                    UISceneManager.Instance.ShowNotificationText(
                        "CITY_DIALOG_BULK_TRAINING_START_DES", () =>
                        {
                            if (trainAfterCallback != null)
                            {
                                trainAfterCallback();
                                trainAfterCallback = null;
                            }
                        });
                }
                else
                {
                    // 生産中止したとき一括生産ダイアログを再表示
                    UISceneManager.Instance.AddScreen(
                        "Prefabs/SceneHome/UI/BatchTrainingSoldierDialog",
                        new TransitionDialog(),
                        Daughters.CategoryEnum.Home,
                        go => go.GetComponent<BatchTrainingSoldierDialog>().Setup(result, selectedSetNumber, trainAfterCallback),
                        false,
                        false);
                }
            },
            true,
            null,
            null,
            false);
    }

    /// <summary>
    /// 生産を実行する
    /// </summary>
    /// <param name="budget">編成</param>
    public void BeginToTrain(IBatchTrainingBudget budget)
    {
        // Each plan entry starts training in its own building for its distributed amount, and the
        // home controller is told about each building in turn.
        foreach (var i in budget.Plan)
        {
            i.Building.StartTraining(i.SoliderId, i.DistributedAmount);
            Home.HomeCtrl.Instance.TrainSoldier(i.Building.BuildingId, true);
        }

        // After every plan entry has started, a local push is posted with the City's training-end
        // data and the resource labels are refreshed.
        LocalPushService.Post(Model.Instance.D.City.GetBuildingSoldiersTrainingEnd());
        UISceneManager.Instance.ResourcesUI.RefreshLabels();
    }

    /// <summary>
    /// 「キャンセル」をクリック
    /// </summary>
    public void OnCancelClick()
    {
        // ダイアログを消す
        UISceneManager.Instance.RemoveScreen(false);
    }

    /// <summary>
    /// AndroidのBackボタン押下時の処理
    /// </summary>
    public override void OnBackKey()
    {
        // ダイアログを消す
        OnCancelClick();
    }

    /// <summary>
    /// [＋]ボタンを押したときの処理
    /// </summary>
    public void OnPlusButtonClick()
    {
        // The value stops at the last budget; SetupSpinnerButtonStatus also disables the button
        // there.
        if (selectedSetNumber < result.Budgets.Count - 1)
        {
            selectedSetNumber++;
            SetupDialog(this.result.Budgets[selectedSetNumber]);
        }
    }

    /// <summary>
    /// [＋]ボタン長押しの処理
    /// </summary>
    public void OnPlusButtonLongTap()
    {
        // Each long-tap call advances by one step, the same as a click.
        this.OnPlusButtonClick();
    }

    /// <summary>
    /// [-]ボタンを押したときの処理
    /// </summary>
    public void OnMinusButtonClick()
    {
        // Index 0 is the smallest set, shown on screen as 1.
        if (selectedSetNumber > 0)
        {
            selectedSetNumber--;
            SetupDialog(this.result.Budgets[this.selectedSetNumber]);
        }
    }

    /// <summary>
    /// [-]ボタン長押しの処理
    /// </summary>
    public void OnMinusButtonLongTap()
    {
        this.OnMinusButtonClick();
    }

    /// <summary>
    /// UI表示直前に呼ばれるイベント
    /// </summary>
    protected override void OnShowing()
    {
        base.OnShowing();

        // Until the tutorial is cleared, the close button is disabled and dimmed.
        var isTutorialClear = Model.Instance.D.PlayerService.IsTutorialClear;

        closeButton.isEnabled = isTutorialClear;
        closeButton.SetBrightnessImmediate(isTutorialClear);
    }

    /// <summary>
    /// ダイアログのUI配置
    /// </summary>
    /// <remarks>
    /// 一括生産数量のデータが渡されるので、データを元にUIへの設定を行うこと
    /// </remarks>
    /// <param name="budget">一括生産数量のデータ</param>
    private void SetupDialog(IBatchTrainingBudget budget)
    {
        // The flag is reset here because each resource check below can only set it to true;
        // OnTrainClick uses it to decide whether the purchase dialog appears.
        isNotEnoughResource = false;

        // Amounts are totalled per soldier ID across plan entries; two buildings training ID 5
        // with 10 and 15 give soldiers[5] = 25.
        soldiers.Clear();
        foreach (var plan in budget.Plan)
        {
            if (!soldiers.ContainsKey(plan.SoliderId))
            {
                soldiers.Add(plan.SoliderId, 0);
            }

            soldiers[plan.SoliderId] += plan.DistributedAmount;
        }

        int index = 0;
        foreach (var soldierId in deckSoldierList)
        {
            // A deck soldier that is absent from this budget shows +0. Thumbnails are filled in
            // deck order, so soldierThumbnails needs at least as many entries as there are
            // distinct deck soldiers.
            int amount = soldiers.ContainsKey(soldierId) ? soldiers[soldierId] : 0;
            soldierThumbnails[index].SetupThumbnail(soldierId, amount);
            soldierThumbnails[index].gameObject.SetActive(true);
            index++;
        }

        // Thumbnails left over after the deck soldiers are hidden.
        for (; index < soldierThumbnails.Length; index++)
        {
            soldierThumbnails[index].gameObject.SetActive(false);
        }

        // The grid is repositioned after the set of active thumbnails changes.
        thumbnailGrid.Reposition();

        // コスト
        woodCost.Label.text = budget.ResourceCost.Wood.ToString();
        // A holding strictly below the cost turns the cost label to the warning colour and sets
        // the shortage flag; an equal amount counts as enough, and food, gold and stone follow the
        // same rule.
        woodHold.Label.text = player.Wood.ToString();

        // 木が不足しているか確認し、dialogに表示する色を振り分ける
        if (player.Wood < budget.ResourceCost.Wood)
        {
            woodCost.FontColor = UILabelAOE.FontColorType.Warning;
            this.isNotEnoughResource = true;
        }
        else
        {
            woodCost.FontColor = UILabelAOE.FontColorType.DarkBrown;
        }

        foodCost.Label.text = budget.ResourceCost.Food.ToString();
        foodHold.Label.text = player.Food.ToString();

        // 食糧が不足しているか確認し、dialogに表示する色を振り分ける
        if (player.Food < budget.ResourceCost.Food)
        {
            foodCost.FontColor = UILabelAOE.FontColorType.Warning;
            this.isNotEnoughResource = true;
        }
        else
        {
            foodCost.FontColor = UILabelAOE.FontColorType.DarkBrown;
        }

        goldCost.Label.text = budget.ResourceCost.Gold.ToString();
        goldHold.Label.text = player.Gold.ToString();

        // ゴールドが不足しているか確認し、dialogに表示する色を振り分ける
        if (player.Gold < budget.ResourceCost.Gold)
        {
            goldCost.FontColor = UILabelAOE.FontColorType.Warning;
            this.isNotEnoughResource = true;
        }
        else
        {
            goldCost.FontColor = UILabelAOE.FontColorType.DarkBrown;
        }

        // 石が不足しているか確認し、dialogに表示する色を振り分ける
        stoneCost.Label.text = budget.ResourceCost.Stone.ToString();
        stoneHold.Label.text = player.Stone.ToString();
        if (player.Stone < budget.ResourceCost.Stone)
        {
            stoneCost.FontColor = UILabelAOE.FontColorType.Warning;
            this.isNotEnoughResource = true;
        }
        else
        {
            stoneCost.FontColor = UILabelAOE.FontColorType.DarkBrown;
        }

        // 生産セット数
        trainNumber.Label.text = string.Format("{0} ", selectedSetNumber + 1);
        // Index 2 is shown as "3 " next to "/ N", where N is the number of budgets; the number
        // takes the light warning colour if any of the four resources is short.
        if (this.isNotEnoughResource)
        {
            this.trainNumber.FontColor = UILabelAOE.FontColorType.WarningLight;
        }
        else
        {
            this.trainNumber.FontColor = UILabelAOE.FontColorType.Default;
        }

        // 生産セット数（マックス）
        maxTrainNumber.text = string.Format("/ {0}", result.Budgets.Count);

        // 生産時間
        this.trainingTimeLabel.text = TimeFormat.BuildingTime(budget.TimeCost);

        // This runs last so that the spinner states match the new selectedSetNumber.
        SetupSpinnerButtonStatus();
    }

    /// <summary>
    /// スピナーボタンの押下可否設定
    /// </summary>
    /// <remarks>
    /// 押下不能の灰色画像をアトラスで用意しているため、ボタンの有効・無効を切り替える必要があります
    /// 切り替えを行わない場合はスピナーボタンを押すと生産セット数だけ加算されます
    /// プレハブ上では"Disabled Sprite"プロパティ以外のBackCalling(灰色画像計算)はOFFになっているので、
    /// 中央のバナーを押した時のみ灰色画像に切り替わるような挙動になっております
    /// </remarks>
    private void SetupSpinnerButtonStatus()
    {
        // 減らすボタンの設定
        if (selectedSetNumber <= 0)
        {
            // At index 0 minus is disabled and dimmed, and at the last index plus is; with a
            // single budget both are disabled.
            minusButton.isEnabled = false;
            minusButton.SetBrightnessImmediate(false);
        }
        else
        {
            minusButton.isEnabled = true;
            minusButton.SetBrightnessImmediate(true);
        }

        // 増やすボタンの設定
        if (selectedSetNumber >= result.Budgets.Count - 1)
        {
            plusButton.isEnabled = false;
            plusButton.SetBrightnessImmediate(false);
        }
        else
        {
            plusButton.isEnabled = true;
            plusButton.SetBrightnessImmediate(true);
        }
    }

    /// <summary>
    /// 一括生産で使うリソース読み込み用のLoadingIndicatorによるコマンド実行クラス
    /// </summary>
    private class BatchTrainingLoadingCommand : ILoadingIndicatorCommand
    {
        /// <summary>現在のロード数</summary>
        private int count = 0;

        /// <summary>全体のロードに必要な数</summary>
        private int required = 1;

        /// <summary>事前計算の結果</summary>
        private IBatchTrainingResult result;

        /// <summary>
        /// ロードが終わったら true を返す
        /// </summary>
        public bool isDone
        {
            get
            {
                // Loading is done when count reaches required: 1 for the synchronous step in
                // Process, plus 1 more when the atlas had to be requested.
                return required == count;
            }
        }

        /// <summary>
        /// データを処理する
        /// </summary>
        public void Process()
        {
            // When ReserveIfContains returns false, required rises to 2 and the load request's
            // completion callback supplies the extra count.
            if (!ResourceManager.ReserveIfContains(
                "ui-units.unity3d|units",
                null))
            {
                required++;
                ResourceManager.AddLoadRequest<GameObject>(
                    "ui-units.unity3d|units",
                    PriorityEnum.Asynchronous,
                    LifeTimeEnum.OnLevelChange,
                    (type, name) => count++);
            }

            // The budget is computed synchronously, and the final increment counts this step, so
            // with the atlas already held isDone is true as soon as Process returns.
            result = Model.Instance.D.City.GetBatchTrainingSoldierBudget();

            count++;
        }

        /// <summary>
        /// 事前計算の結果を返す
        /// </summary>
        /// <returns>事前計算の結果</returns>
        public IBatchTrainingResult GetPreCalculatingResult()
        {
            // This returns null if Process has not run yet.
            return this.result;
        }
    }
}
