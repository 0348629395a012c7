/*
 * Keeps the world map's pins (categories, scenarios, opponents and treasure chests) in four
 * dictionaries keyed by ID, creates them from the campaign and dominance services, and tracks
 * which one is selected. Setup stores the collaborators and runs Initialize, which spawns the
 * first set of pins. After that, taps and list selections call SelectPin or SetCurrentPin, which
 * change currentPin and viewingCategoryData and restyle every pin. OpenCategory swaps one category
 * pin for its scenario pins and folds the previous category back into a single pin. Fade and
 * pop-in tweens are kept in lists so that ResetBulkAnimation can finish them at once, running any
 * pending unspawn callbacks, before the pin set changes again.
 */
using System;
using System.Collections.Generic;
using DataModel;
using Daughters;
using UnityEngine;

/// <summary>
/// ワールドマップ上のピンコントローラー
/// </summary>
public class WorldMapPinCtrl : MonoBehaviour
{
    /// <summary>ピンを押しているか</summary>
    private bool isPressing = false;
    /// <summary>各ピンの親オブジェクト</summary>
    [SerializeField]
    private Transform parentOfPinsTransform;
    /// <summary>リスト操作クラス</summary>
    private WorldMapListCtrl listCtrl;
    /// <summary>ワールドマップコントローラー</summary>
    private WorldMapCtrl mapCtrl;
    /// <summary>エフェクトローダー</summary>
    private UIEffectLoader efLoader;
    /// <summary>処理中のピン</summary>
    private WorldMapOverlayPartBaseCtrl currentPin;
    /// <summary>
    /// Category whose scenario pins are spread on the map. It is set by Initialize and OpenCategory
    /// and cleared by Remove and CloseOnCategoryOpenEffect.
    /// </summary>
    private ICampaignCategory viewingCategoryData;
    /// <summary>ピンのタップ時の挙動</summary>
    private Action rivalPinTapCallback;
    /// <summary>ピン状態のリセット時の挙動</summary>
    private Action resetPinCallback;
    /// <summary>カテゴリーピン一覧</summary>
    private Dictionary<int, WorldMapCategoryPinCtrl> categoryPins = new Dictionary<int, WorldMapCategoryPinCtrl>();
    /// <summary>シナリオピン一覧</summary>
    private Dictionary<int, WorldMapScenarioPinCtrl> scenarioPins = new Dictionary<int, WorldMapScenarioPinCtrl>();
    /// <summary>対戦相手ピン 一覧</summary>
    private Dictionary<long, WorldMapOpponentCtrl> opponentPins = new Dictionary<long, WorldMapOpponentCtrl>();
    /// <summary>宝箱ピン一覧</summary>
    private Dictionary<long, WorldMapTreasureCtrl> treasurePins = new Dictionary<long, WorldMapTreasureCtrl>();
    /// <summary>シナリオピンの一括アニメーションデータ</summary>
    private IList<GoTween> currentScenarioPinAnim = new List<GoTween>();
    /// <summary>ランクバトル相手ピンの一括アニメーションデータ</summary>
    private IList<GoTween> currentRivalPinAnim = new List<GoTween>();
    /// <summary>フェード一括アニメーションデータ</summary>
    private IList<GoTween> currentFadeAnim = new List<GoTween>();

    /// <summary>選択中のシナリオピンのシナリオモデル</summary>
    public ICampaignScenario CurrentScenario
    {
        // Null unless the selected pin is a scenario pin. Category, opponent and treasure
        // selections therefore give null here.
        get
        {
            if (null == this.currentPin ||
                false == (this.currentPin is WorldMapScenarioPinCtrl))
            {
                return null;
            }

            return (this.currentPin as WorldMapScenarioPinCtrl).ScenarioData;
        }
    }

    /// <summary>選択中のカテゴリーのモデル</summary>
    public ICampaignCategory CurrentCatgeory
    {
        // Returns the opened category, which can be set while no pin is selected.
        get
        {
            return this.viewingCategoryData;
        }
    }

    /// <summary>ピンを押しているか</summary>
    public bool IsPressing
    {
        // The flag can be read only once. Each read returns the stored value and clears it, so a
        // second read in the same frame gives false unless a pin sets it again.
        get
        {
            bool buffer = this.isPressing;

            this.isPressing = false;
            return buffer;
        }

        set => this.isPressing = value;
    }

    /// <summary>ワールドマップ上のピンの移動量 (x, y, z)</summary>
    private static Vector3 DiffPosPinAnimation = new Vector3(0f, 32f, 0f);

     /// <summary>
    /// 初期化
    /// </summary>
    /// <param name="mapCtrl">マップコントローラー</param>
    /// <param name="listCtrl">リスト操作クラスコントローラー</param>
    /// <param name="efLoader">エフェクトローダー</param>
    /// <param name="rivalPinTapCallback">対戦相手ピンのタップ時のコールバック</param>
    /// <param name="resetPinCallback">ピン状態のリセット時のコールバック</param>
    public void Setup(WorldMapCtrl mapCtrl, WorldMapListCtrl listCtrl, UIEffectLoader efLoader, Action rivalPinTapCallback, Action resetPinCallback)
    {
        // These references are handed to every pin created later, so they must be set before
        // Initialize spawns anything.
        this.listCtrl = listCtrl;
        this.mapCtrl = mapCtrl;
        this.efLoader = efLoader;
        this.rivalPinTapCallback = rivalPinTapCallback;
        this.resetPinCallback = resetPinCallback;

        this.Initialize();
    }

    /// <summary>
    /// カテゴリーピン選択時にカテゴリーが開いていた場合のCurrentPinの表示をする
    /// </summary>
    /// <param name="category">カテゴリーモデル</param>
    public void SetCurrentPin(ICampaignCategory category)
    {
        // A different category, or none yet, drops the current selection first. If the same
        // category is opened again, the selection is kept and OpenCategory returns early.
        if (null == this.viewingCategoryData || this.viewingCategoryData.CampaignCategoryID != category.CampaignCategoryID)
        {
            this.ResetCurrentPin();
        }
        this.OpenCategory(category);
    }

    /// <summary>
    /// カテゴリー選択時にシナリオが開いていた場合のCurrentPinの表示をする
    /// シナリオが選択されていなかった場合は、最前線を表示
    /// </summary>
    /// <param name="scenario">シナリオモデル</param>
    public void SetCurrentPin(ICampaignScenario scenario)
    {
        // A locked scenario, or the async battle tutorial, still records the pin as current so it
        // can be shown. It skips the private SetCurrentPin pass, so no pin gets the current or
        // not-current styling.
        if (CampaignLevelStatus.LOCKED == scenario.Easy.Status ||
            Model.Instance.D.BattleService.IsAsyncBattleTutorial)
        {
            // 非表示ピンをタップした時にタップしたピンを表示するように修正
            this.ResetCurrentPin();
            // The dictionary indexer throws KeyNotFoundException if the scenario has no pin, which
            // happens when its category is not the opened one.
            this.currentPin = this.scenarioPins[scenario.CampaignScenarioID];
        }
        else
        {
            // 同じピンを再度かけられたら何もしない
            if (this.CurrentScenario != null && this.CurrentScenario.CampaignScenarioID == scenario.CampaignScenarioID) 
                return;
            
            this.ResetCurrentPin();
            // ResetCurrentPin has already set currentPin to null, so this assignment is what the
            // CurrentScenario check reads the next time.
            this.currentPin = this.scenarioPins[scenario.CampaignScenarioID];

            this.SetCurrentPin(this.currentPin);
        }
    }

    /// <summary>
    /// 対戦相手ピンタップ時にタップしたピンの表示をする
    /// リストで対戦相手がタップされたときもこの処理になる
    /// </summary>
    /// <param name="opponent">対戦相手モデル</param>
    public void SetCurrentPin(IWorldMapRival opponent)
    {
        this.ResetCurrentPin();
        // Opponent pins from both rival types share one dictionary keyed by PersonId. The ID must
        // belong to a pin that has already been spawned.
        this.currentPin = this.opponentPins[opponent.PersonId];
        this.SetCurrentPin(this.currentPin);

        if (null != this.rivalPinTapCallback)
        {
            this.rivalPinTapCallback();
        }
    }

    /// <summary>
    /// Does the same as the IWorldMapRival overload for a dominance rival pin: it selects the pin,
    /// highlights it and then runs the rival tap callback.
    /// </summary>
    public void SetCurrentPin(IDominanceWorldMapRivalPin opponent)
    {
        this.ResetCurrentPin();
        this.currentPin = this.opponentPins[opponent.PersonId];
        this.SetCurrentPin(this.currentPin);

        if (null != this.rivalPinTapCallback)
        {
            this.rivalPinTapCallback();
        }
    }

    /// <summary>
    /// カテゴリーピンを選択
    /// ロック時は何もしない
    /// 既に選択されていた場合は、このカテゴリー内の最前線を選択したことにする
    /// 1. 他のカテゴリーが開いていた時はそれを畳む
    /// 2. なにか開いていた時は閉じる
    /// </summary>
    /// <param name="category">カテゴリーデータ</param>
    public void SelectPin(ICampaignCategory category, bool setCurrentScenario = false)
    {
        // A locked category only shakes its pin and plays the alert sound. The selection and the
        // opened category stay as they were.
        if (!category.IsUnlocked)
        {
            this.categoryPins[category.CampaignCategoryID].Shake();
            SoundManager.Instance.PlaySE("Play_UI_ALERT_TOUCH");
            return;
        }

        if (null != this.viewingCategoryData && category.CampaignCategoryID == this.viewingCategoryData.CampaignCategoryID)
        {
            if (true == setCurrentScenario)
            {
                // A second tap on the opened category with setCurrentScenario moves the selection
                // to the newest scenario pin. ResetCurrentPin is not needed here because the
                // private SetCurrentPin styles every other pin as not current.
                var newestScenario = Model.Instance.D.CampaignService.GetNewestScenario(category);
                this.currentPin = this.scenarioPins[newestScenario.CampaignScenarioID];
                this.SetCurrentPin(currentPin);
            }
            else
            {
                this.ResetCurrentPin();
            }
        }
        else
        {
            // Unfinished fades and pop-ins are completed first, so that their unspawn and remove
            // callbacks run before OpenCategory checks the dictionaries.
            this.ResetBulkAnimation();
            this.ResetCurrentPin();
            this.OpenCategory(category);
        }
    }

    /// <summary>
    /// シナリオピンを選択
    /// 非表示状態では何もしない
    /// 表示済み状態でタップした状態にする
    /// </summary>
    /// <param name="scenario">シナリオデータ</param>
    public void SelectPin(ICampaignScenario scenario)
    {
        // Tapping a locked scenario clears the selection and shakes that scenario pin. Unlocked
        // scenarios go through SetCurrentPin, which ignores a repeat tap on the same scenario.
        if (CampaignLevelStatus.LOCKED == scenario.Easy.Status || 
            Model.Instance.D.BattleService.IsAsyncBattleTutorial)
        {
            this.ResetCurrentPin();
            this.scenarioPins[scenario.CampaignScenarioID].Shake();
            SoundManager.Instance.PlaySE("Play_UI_ALERT_TOUCH");
        }
        else
        {
            this.SetCurrentPin(scenario);
        }
    }

    /// <summary>
    /// 対戦相手ピンを選択（ピンをタップした時。リストの場合はSetCurrentPinが呼ばれる）
    /// CPUでは何もしない
    /// 既にタップされていた場合には、プロフィールを開く
    /// </summary>
    /// <param name="opponent">識別値</param>
    public void SelectPin(IWorldMapRival opponent)
    {
        // Tapping an NPC opponent on the map does nothing. A list selection goes through
        // SetCurrentPin instead and still highlights the pin.
        if (opponent.IsNPC)
        {
            // AI対戦相手タップ
            return;
        }

        // ユーザー対戦相手タップ　ユニーク
        Profile.Show(opponent.PersonId, false, Profile.Mode.NORMAL);
    }

    /// <summary>
    /// Dominance rival pins have no NPC check, so every tap opens the profile.
    /// </summary>
    public void SelectPin(IDominanceWorldMapRivalPin opponent)
    {
        // ユーザー対戦相手タップ　ドミナンス
        Profile.Show(opponent.PersonId, false, Profile.Mode.NORMAL);
    }

    /// <summary>
    /// 選択中の座標を外した時のリセットを行う
    /// </summary>
    public void ResetCurrentPin()
    {
        // With nothing selected, no pin is restyled and resetPinCallback is not called. Callers
        // can therefore call this freely before changing the pin set.
        if (null == this.currentPin)
        {
            return;
        }

        foreach (var pin in this.categoryPins.Values)
        {
            pin.ResetState();
        }

        foreach (var pin in this.scenarioPins.Values)
        {
            pin.ResetState();
        }

        foreach (var pin in this.opponentPins.Values)
        {
            pin.ResetState();
        }

        foreach (var pin in this.treasurePins.Values)
        {
            pin.ResetState();
        }

        this.currentPin = null;

        if (null != this.resetPinCallback)
        {
            this.resetPinCallback();
        }
    }

    /// <summary>
    /// Disables and resets every pin and hides the opponent pins after a 0.35 s delay. It then
    /// respawns the opponent pins from every campaign category's RivalPersons with no first
    /// animation and shows them. When every opponent tween has finished, it enables the other pins
    /// again and calls the callback.
    /// </summary>
    public void RefreshRevival(Action callback)
    {
        foreach (var pin in this.categoryPins.Values)
        {
            pin.ResetState();
            pin.SetEnable(false);
        }

        foreach (var pin in this.scenarioPins.Values)
        {
            pin.ResetState();
            pin.SetEnable(false);
        }

        foreach (var pin in this.treasurePins.Values)
        {
            pin.ResetState();
            pin.SetEnable(false);
        }

        foreach (var pin in this.opponentPins.Values)
        {
            pin.ResetState();
            pin.SetEnable(false);
        }

        this.currentPin = null;

        // The opponent pins are unspawned only inside this completion, so they stay in
        // opponentPins until the hide tweens finish.
        this.BulkRivalPinAnimation(false, 0.35f, () =>
        {
            foreach (WorldMapOpponentCtrl pin in this.opponentPins.Values)
            {
                ResourceManager.Unspawn(pin.gameObject);
            }
            this.opponentPins.Clear();
            var revivedCategories = Model.Instance.D.CampaignService.CampaignCategories;
            foreach (var rivalPersonsCategory in revivedCategories)
            {
                rivalPersonsCategory.RivalPersons.ForEach(opponent => {
                    // New opponent pins come only from the campaign categories, so dominance rival
                    // pins are not spawned again on this path.
                    this.CreateOpponentPin(opponent, false);
                });
            }
            // The inner show pass runs only after every hide tween has finished. The category,
            // scenario and treasure pins stay disabled until it also finishes.
            this.BulkRivalPinAnimation(true, 0.35f, () =>
            {
                foreach (var pin in this.categoryPins.Values)
                {
                    pin.SetEnable(true);
                }

                foreach (var pin in this.scenarioPins.Values)
                {
                    pin.SetEnable(true);
                }

                foreach (var pin in this.treasurePins.Values)
                {
                    pin.SetEnable(true);
                }

                if (callback != null)
                {
                    callback();
                }
            });
        });
    }

    /// <summary>
    /// Animations are completed first so that fade callbacks unspawn their pins now rather than
    /// after teardown. Treasure pins use ReleaseAnimation and the other pin types use ResetAnim.
    /// </summary>
    public void Remove()
    {
        this.ResetBulkAnimation();
        this.ResetCurrentPin();

        foreach (var pin in this.categoryPins.Values)
        {
            pin.ResetAnim();
            ResourceManager.Unspawn(pin.gameObject);
        }

        foreach (var pin in this.scenarioPins.Values)
        {
            pin.ResetAnim();
            ResourceManager.Unspawn(pin.gameObject);
        }

        foreach (var pin in this.opponentPins.Values)
        {
            pin.ResetAnim();
            ResourceManager.Unspawn(pin.gameObject);
        }

        foreach (var pin in this.treasurePins.Values)
        {
            pin.ReleaseAnimation();
            ResourceManager.Unspawn(pin.gameObject);
        }

        this.categoryPins.Clear();
        this.scenarioPins.Clear();
        this.opponentPins.Clear();
        this.treasurePins.Clear();

        this.currentPin = null;
        this.viewingCategoryData = null;
    }

    /// <summary>
    /// Returns true when the back key was used to clear a selection, so the caller can stop
    /// handling it. Returns false when nothing was selected.
    /// </summary>
    public bool OnBackKey()
    {
        if (null != this.currentPin)
        {
            this.ResetCurrentPin();
            return true;
        }

        return false;
    }


    /// <summary>
    /// Adds one opponent pin at alpha 0 and fades it in over 0.25 s. The callback runs when the
    /// fade ends, and then the tween is destroyed.
    /// </summary>
    public void CreateAndEffectOpponentPin(IWorldMapRival rival, Action callback)
    {
        this.CreateOpponentPin(rival, false);
        var ctrl = this.opponentPins[rival.PersonId];
        ctrl.Widget.alpha = 0.0f;
        GoTween anim = null;
        SoundManager.Instance.PlaySE("Play_UI_MAP_PINPIN_C");
        anim = UIAnimationUtil.FadeIn(this.opponentPins[rival.PersonId].Widget, 0.25f, 0, GoEaseType.Linear, () =>
        {
            callback();
            anim.destroy();
        });
    }

    /// <summary>
    /// カテゴリ選択中で閉じる演出時にカテゴリー単独を配置
    /// DrillDownWorldMapでReset系が走らないのでDescIDがズレる問題回避
    /// </summary>
    /// <param name="category">カテゴリーデータ</param>
    public void CloseOnCategoryOpenEffect(ICampaignCategory category)
    {
        // シナリオピン一覧から最前線・進行中どちらかにカテゴリーの表示を引き継いでカテゴリーピンにする
        var enumerator = this.scenarioPins.Values.GetEnumerator();
        // The first scenario pin stands for the opened category, because every scenario pin
        // belongs to that category. Its category becomes a new category pin, and the sound plays.
        enumerator.MoveNext();
        this.CreateCategoryPin(enumerator.Current.ScenarioData.Category, true);

        // The scenario pins fade out and are unspawned in the fade callback. The dictionary is
        // cleared at once because the widget list keeps the objects alive until then.
        this.Unspawn(this.scenarioPins);
        this.scenarioPins.Clear();
        this.viewingCategoryData = null;
    }

    /// <summary>
    /// 非同期バトルチュートリアル時に対戦相手ピンをタップした状態にする
    /// </summary>
    public void MovePinForAsyncBattleTutorial()
    {
        // An empty opponent dictionary is an error at this stage of the tutorial. The first pin in
        // enumeration order is the one clicked.
        if (null == this.opponentPins || 0 == this.opponentPins.Count) throw new Exception("not found opponentPin.");

        var worldMapOpponentCtrl = this.opponentPins.Values.GetEnumerator();
        if (false == worldMapOpponentCtrl.MoveNext()) { 
            return;
        }
        worldMapOpponentCtrl.Current.OnClickPin();
        // Clears the press flag that the simulated click may have set, so the tutorial step does
        // not count as a real press.
        this.IsPressing = false;

    }
    /// <summary>カテゴリーピンの参照を渡す</summary>
    public WorldMapCategoryPinCtrl GetCategoryPin(ICampaignCategory category)
    {
        // Returns null when the category has no pin, for example while it is opened as scenario
        // pins or after its fade-out has removed it.
        if (this.categoryPins.ContainsKey(category.CampaignCategoryID))
        {
            return this.categoryPins[category.CampaignCategoryID];
        }
        return null;
    }

    /// <summary>シナリオピンの参照を渡す</summary>
    public WorldMapScenarioPinCtrl GetScenarioPin(ICampaignScenario scenario)
    {
        if (this.scenarioPins.ContainsKey(scenario.CampaignScenarioID))
        {
            return this.scenarioPins[scenario.CampaignScenarioID];
        }
        return null;
    }

    /// <summary>
    /// ピンの有効フラグを変更する
    /// </summary>
    public void SetEnablePin(bool isEnable)
    {
        // Disabling also resets each pin's state, so no pin stays highlighted while input is off.
        // Enabling leaves the state as it is.
        Action<WorldMapOverlayPartBaseCtrl> action = (WorldMapOverlayPartBaseCtrl p) =>
        {
            if (false == isEnable)
            {
                p.ResetState();
            }

            p.SetEnable(isEnable);
        };

        foreach (WorldMapCategoryPinCtrl c in this.categoryPins.Values) action(c);
        foreach (WorldMapScenarioPinCtrl c in this.scenarioPins.Values) action(c);
        foreach (WorldMapTreasureCtrl c in this.treasurePins.Values) action(c);
        foreach (WorldMapOpponentCtrl c in this.opponentPins.Values) action(c);
    }

    #region private methods

    /// <summary>
    /// カテゴリーピンを開く
    /// 他のカテゴリーが開いていた時はそれを畳む
    /// </summary>
    /// <param name="category">カテゴリー</param>
    private void OpenCategory(ICampaignCategory category)
    {
        // Opening the category that is already open does nothing, and the scenario pin animation
        // does not replay.
        if (null != this.viewingCategoryData && this.viewingCategoryData.CampaignCategoryID == category.CampaignCategoryID) return;

        // Moving between two unlocked categories collapses the old one into a category pin and
        // fades out its scenario pins.
        if (null != this.viewingCategoryData && this.viewingCategoryData.IsUnlocked && category.IsUnlocked)
        {
            // 開いていたカテゴリピンは、シナリオピンになるので作る
            this.CreateCategoryPin(this.viewingCategoryData);

            this.Unspawn(this.scenarioPins);
            this.scenarioPins.Clear();
        }
        else if (null != this.viewingCategoryData && false == this.viewingCategoryData.IsUnlocked)
        {
            // A locked opened category was shown as a category pin, so only that pin fades out and
            // is removed.
            this.Unspawn(this.viewingCategoryData);
        }

        if (category.IsUnlocked)
        {
            // この時、viewingCategoryDataは、上で設定した開いていたカテゴリーの場合がままある。CreateScenarioPinが内部処理でスキップするので問題にはならない
            if (0 < this.scenarioPins.Count)
            {
                // Any scenario pins still present are folded back into a category pin for their
                // own category before the new category's scenarios are spawned.
                var enumerator = this.scenarioPins.Values.GetEnumerator();
                enumerator.MoveNext();
                this.CreateCategoryPin(enumerator.Current.ScenarioData.Category);

                this.Unspawn(this.scenarioPins);
                this.scenarioPins.Clear();
            }

            // The opened category's own pin fades out. The dictionary entry is removed only in the
            // fade callback, so until then CreateCategoryPin still sees that ID.
            this.Unspawn(category);
            foreach (var scenario in category.CampaignScenarios)
            {
                this.CreateScenarioPin(scenario);
            }

            this.BulkScenarioPinAnimation(this.scenarioPins);
        }
        else
        {
            // A locked category stays as a single category pin. CreateCategoryPin skips this if a
            // pin already exists.
            this.CreateCategoryPin(category);
        }

        this.viewingCategoryData = category;
    }

    /// <summary>
    /// 初期化
    /// </summary>
    private void Initialize()
    {
        // チュートリアル中は最前線から辿る
        var focusInfo = Model.Instance.D.CampaignService.FocusWorldMapPosition;
        // The category opened first is chosen in this order: one before the newest during the
        // category-open effect, the cleared scenario's category when focus is ClearedCampaign, and
        // the newest category otherwise.
        var isOnShowOpenEffect = Model.Instance.D.CampaignService.IsShowOpenEffectCampaignCategory();
        ICampaignCategory openCategory = null;

        if (isOnShowOpenEffect)
        {
            // カテゴリー演出時は最新のカテゴリから1つ戻る
            openCategory = Model.Instance.D.CampaignService.GetBeforeCategoryFromNewest(1);
        }
        else if (FocusWorldMapType.ClearedCampaign == focusInfo.FocusType)
        {
            var scenario = Model.Instance.D.CampaignService.GetCampaignScenarioByScenarioId(focusInfo.CampaignScenarioId);
            openCategory = scenario.Category;
        }
        else
        {
            openCategory = Model.Instance.D.CampaignService.GetNewestCategory();
        }

        // ドミネに参加できて、それが開催中
        var isDominanceOpen = Model.Instance.D.DominanceService.CanJoinDominance && 
            Model.Instance.D.DominanceService.Dominance != null &&
            Model.Instance.D.DominanceService.Dominance.EventStatus == DominanceEventStatus.OPEN;

        // 全カテゴリーの数回す
        foreach (var categroy in Model.Instance.D.CampaignService.CampaignCategories)
        {
            // 開いているカテゴリ
            if (openCategory.CampaignCategoryID == categroy.CampaignCategoryID)
            {
                // 開いているシナリオのデータでピンを作る
                foreach (var scenario in categroy.CampaignScenarios)
                {
                    this.CreateScenarioPin(scenario);
                }

                // Only the opened category gets scenario pins. It becomes viewingCategoryData
                // without going through OpenCategory, so nothing is animated.
                this.viewingCategoryData = categroy;
            }
            // 閉じているカテゴリー（解放済み）
            else if (true == categroy.IsUnlocked)
            {
                // During the open effect, unlocked categories with a higher ID than the opened one
                // get no pin. For example, if the opened ID is 4, ID 5 is skipped and ID 3 is
                // drawn.
                if (!isOnShowOpenEffect || categroy.CampaignCategoryID <= openCategory.CampaignCategoryID)
                {
                    //最大カテゴリーを超えた場合はカテゴリーをクリアしたものとして扱い表示はしない
                    this.CreateCategoryPin(categroy);
                }
            }

            // Treasure pins come from every category, opened or not. Dictionary.Add throws if two
            // treasures share an ID.
            foreach (var treasure in categroy.PersonWorldMapTreasures)
            {
                this.CreateTreasurePin(treasure);
            }
            
            // Campaign rival pins are created only after the async battle tutorial display is
            // cleared, and only when dominance is not open.
            if (Model.Instance.D.BattleService.IsClearAsyncBattleTutorialDisplay == false) continue; // 非同期バトルチュートリアルの進捗を確認して先に進む
            if (isDominanceOpen)
                continue;
            foreach (var rival in categroy.RivalPersons)
            {
                CreateOpponentPin(rival, true);
            }

        }

        if (isDominanceOpen)
        {
            // Dominance rival pins replace the campaign rivals. They are added once after the
            // loop, from the dominance world map.
            foreach (var pin in Model.Instance.D.DominanceService.WorldMap.RivalPins)
            {
                this.CreateOpponentPin(pin, true);
            }
        }
    }

    /// <summary>
    /// カテゴリーピンを作る
    /// </summary>
    /// <param name="category">カテゴリー</param>
    private void CreateCategoryPin(ICampaignCategory category, bool isPlaySE = false)
    {
        // A null category or one that already has a pin is skipped, which makes repeated calls
        // from OpenCategory harmless.
        if (null == category || this.categoryPins.ContainsKey(category.CampaignCategoryID))
        {
            return;
        }

        var pinObject = ResourceManager.Spawn(
            "Prefabs/WorldMap/WorldMapCategoryPin",
            this.parentOfPinsTransform,
            Daughters.CategoryEnum.PreBattle);

        if (true == isPlaySE)
        {
            SoundManager.Instance.PlaySE("Play_UI_MAP_PINPIN_B");
        }

        WorldMapCategoryPinCtrl ctrl = pinObject.GetComponent<WorldMapCategoryPinCtrl>();
        ctrl.Setup(category, this, this.mapCtrl, this.listCtrl, true);

        this.categoryPins.Add(category.CampaignCategoryID, ctrl);
    }

    /// <summary>
    /// シナリオピンを作る
    /// </summary>
    /// <param name="scenario">シナリオ</param>
    private void CreateScenarioPin(ICampaignScenario scenario)
    {
        // A duplicate scenario ID is skipped, so scenarios that already have pins are not spawned
        // twice.
        if (this.scenarioPins.ContainsKey(scenario.CampaignScenarioID))
        {
            return;
        }

        var pinObject = ResourceManager.Spawn(
            "Prefabs/WorldMap/WorldMapScenarioPin",
            this.parentOfPinsTransform,
            Daughters.CategoryEnum.PreBattle);

        WorldMapScenarioPinCtrl ctrl = pinObject.GetComponent<WorldMapScenarioPinCtrl>();
        ctrl.Setup(scenario, this, this.mapCtrl, this.listCtrl, true);

        this.scenarioPins.Add(scenario.CampaignScenarioID, ctrl);
    }

    /// <summary>
    /// 宝箱ピンを作る
    /// </summary>
    /// <param name="treasure">宝箱</param>
    private void CreateTreasurePin(IWorldMapTreasure treasure)
    {
        // Unlike the other creators, there is no duplicate check, so Add throws if the treasure ID
        // is already present.
        var pinObject = ResourceManager.Spawn(
            "Prefabs/WorldMap/WorldMapTreasure",
            this.parentOfPinsTransform,
            Daughters.CategoryEnum.PreBattle);

        WorldMapTreasureCtrl ctrl = pinObject.GetComponent<WorldMapTreasureCtrl>();
        // The first entry of the screen's effect paths is loaded from the effect loader and
        // attached as the chest's open effect before Setup runs.
        ctrl.OpenEffect = efLoader.GetResource(WorldMapScreen.EfPaths[0]);
        ctrl.Setup(treasure, this, this.mapCtrl, this.listCtrl, true);

        this.treasurePins.Add(treasure.ID, ctrl);
    }

    /// <summary>
    /// 対戦相手ピンを作る
    /// </summary>
    /// <param name="opponent">対戦相手</param>
    /// <param name="isFirstAnim">フェードインするかどうかどうかフラグ</param>
    private void CreateOpponentPin(IWorldMapRival opponent, bool isFirstAnim)
    {
        // isFirstAnim is passed to the pin's Setup. Initialize passes true and the respawn paths
        // pass false.
        var pinObject = ResourceManager.Spawn(
            "Prefabs/WorldMap/WorldMapOpponent",
            this.parentOfPinsTransform,
            Daughters.CategoryEnum.PreBattle);

        var ctrl = pinObject.GetComponent<WorldMapOpponentCtrl>();
        ctrl.Setup(opponent, this, this.mapCtrl, this.listCtrl, isFirstAnim);

        // Add throws if an opponent with the same PersonId already has a pin. Both opponent
        // overloads write to this one dictionary.
        this.opponentPins.Add(opponent.PersonId, ctrl);
    }

    /// <summary>
    /// Spawns an opponent pin from a dominance rival. The prefab, parent and dictionary are the
    /// same as for the IWorldMapRival overload.
    /// </summary>
    private void CreateOpponentPin(IDominanceWorldMapRivalPin opponent, bool isFirstAnim)
    {
        var pinObject = ResourceManager.Spawn(
            "Prefabs/WorldMap/WorldMapOpponent",
            this.parentOfPinsTransform,
            Daughters.CategoryEnum.PreBattle);

        WorldMapOpponentCtrl ctrl = pinObject.GetComponent<WorldMapOpponentCtrl>();
        ctrl.Setup(opponent, this, this.mapCtrl, this.listCtrl, isFirstAnim);

        this.opponentPins.Add(opponent.PersonId, ctrl);
    }

    /// <summary>
    /// 選択したピン（引数）以外の選択中の座標をリセットする
    /// </summary> 
    /// <param name="currentPin">選択した座標</param>
    private void SetCurrentPin(WorldMapOverlayPartBaseCtrl currentPin)
    {
        // Every pin in all four dictionaries is restyled. Only the one equal to currentPin gets
        // the current state, and all others get the not-current state.
        foreach (var pin in this.categoryPins.Values)
        {
            this.SetCurrentPin(pin, currentPin);
        }

        foreach (var pin in this.scenarioPins.Values)
        {
            this.SetCurrentPin(pin, currentPin);
        }

        foreach (var pin in this.opponentPins.Values)
        {
            this.SetCurrentPin(pin, currentPin);
        }

        foreach (var pin in this.treasurePins.Values)
        {
            this.SetCurrentPin(pin, currentPin);
        }
    }

    /// <summary>
    /// 選択したピン（引数）以外の選択中の座標をリセットする
    /// </summary>
    /// <param name="pin">リセットするピン</param>
    /// <param name="currentPin">選択した座標</param>
    private void SetCurrentPin(WorldMapOverlayPartBaseCtrl pin, WorldMapOverlayPartBaseCtrl currentPin)
    {
        // Compares references, so only the selected component instance gets the current style.
        if (currentPin == pin)
        {
            pin.SetCurrentState();
        }
        else
        {
            pin.SetNotCurrentState();
        }
    }

    /// <summary>
    /// カテゴリー開いた時に一緒にシナリオも閉じる時に使用
    /// ついでにスクリプト側にも 
    /// </summary>
    /// <param name="scenarioPins">シナリオピン一覧</param>
    private void Unspawn(Dictionary<int, WorldMapScenarioPinCtrl> scenarioPins)
    {
        // Widgets are copied into a list so the caller can clear the dictionary at once. The list
        // keeps the objects until the last fade callback unspawns them.
        IList<UIWidget> lists = new List<UIWidget>(scenarioPins.Values.Count);

        foreach (var pinObject in scenarioPins.Values)
        {
            // Stops the pin's running animation before the fade starts.
            pinObject.ResetAnim();
            lists.Add(pinObject.GetComponent<UIWidget>());
        }

        this.BulkFadeOutAnimation(lists, () =>
        {
            foreach (var pinObject in lists)
            {
                ResourceManager.Unspawn(pinObject.gameObject);
            }

            lists.Clear();
        });
    }

    /// <summary>
    /// スクリプト側のカテゴリーから削除
    /// </summary>
    /// <param name="categoryData">カテゴリー</param>
    private void Unspawn(ICampaignCategory categoryData)
    {
        WorldMapCategoryPinCtrl categoryPin;
        var categroyID = categoryData.CampaignCategoryID;
        var result = this.categoryPins.TryGetValue(categroyID, out categoryPin);
        if (false == result)
        {
            return; 
        }

        // The fade is kept in currentFadeAnim so that ResetBulkAnimation can finish it at once and
        // remove the pin early.
        this.currentFadeAnim.Add(UIAnimationUtil.FadeOut(categoryPin.Widget, 0.25f, 0, GoEaseType.Linear, () =>
        {
            categoryPin.ResetAnim();
            ResourceManager.Unspawn(categoryPin.gameObject);
            this.categoryPins.Remove(categroyID);
        }));
    }

    /// <summary>
    /// 複数対象にフェードアウトアニメーションをかける
    /// 
    /// フェードアウトアニメーションを一致で処理
    /// </summary>
    /// <param name="lists">対象一覧</param>
    /// <param name="callback">終了時のコールバック</param>
    private void BulkFadeOutAnimation(IList<UIWidget> lists, Action callback)
    {
        // An empty or null list still runs the callback at once, so callers' cleanup always
        // happens.
        if (null == lists || 0 == lists.Count)
        {
            if (null != callback)
            {
                callback();
            }

            return;
        }

        for (int i = 0; i < lists.Count; ++i)
        {
            // All fades share the same 0.25 s duration and start together, so the last widget's
            // completion can stand for the whole batch and runs the callback once.
            if (i == lists.Count - 1)
            {
                // 最後の対象にだけコールバックを渡す
                this.currentFadeAnim.Add(UIAnimationUtil.FadeOut(
                    lists[i],
                    0.25f, 0, GoEaseType.Linear, callback));
            }
            else
            {
                this.currentFadeAnim.Add(UIAnimationUtil.FadeOut(
                    lists[i],
                    0.25f, 0, GoEaseType.Linear, null));
            }

        }
    }

    /// <summary>
    /// 複数対象にシナリオピン用のポップアップアニメーションをかける
    /// </summary>
    /// <param name="scenarioPins">シナリオピン一覧</param>
    private void BulkScenarioPinAnimation(Dictionary<int, WorldMapScenarioPinCtrl> scenarioPins)
    {
        // Nothing is animated when there are no scenario pins.
        if (null == scenarioPins || 0 == scenarioPins.Count)
        {
            return;
        }

        int count = 0;
        foreach (var pin in scenarioPins)
        {
            UIWidget target = pin.Value.gameObject.GetComponent<UIWidget>();

            Vector3 endVector = target.transform.localPosition;
            // Each pin starts 32 units above its resting position at alpha 0 and drops back into
            // place.
            target.transform.localPosition += DiffPosPinAnimation;
            target.alpha = 0.0f;

            // Each pin is staggered by 0.2 s. For example, the third pin (count 2) waits 0.4 s and
            // lands at 0.65 s.
            var tweenConf = new GoTweenConfig()
                            .setDelay(0.2f * count)
                            .setEaseType(GoEaseType.QuartOut)
                            .localPosition(endVector, false)
                            .onIterationStart((AbstractGoTween tw) => {
                                SoundManager.Instance.PlaySE("Play_UI_MAP_PINPIN_A");
                            })
                            .onUpdate(tw =>
                            {
                                // Alpha rises linearly with elapsed time over total duration while
                                // the position uses QuartOut easing. The completion handler snaps
                                // both values to their end points.
                                target.alpha = Mathf.Lerp(0.0f, 1.0f, tw.totalElapsedTime / tw.totalDuration);
                            })
                            .onComplete(tw =>
                            {
                                target.alpha = 1.0f;
                                target.transform.localPosition = endVector;
                            })
                            ;

            currentScenarioPinAnim.Add(Go.to(target.transform, 0.25f, tweenConf));

            count++;
        }
    }
    /// <summary>
    /// 複数対象にランクバトル用の表示・非表示のアニメーションを設定する
    /// </summary>
    /// <param name="toShow"></param>
    /// <param name="callback"></param>
    private void BulkRivalPinAnimation(bool toShow, float delay = 0, Action callback = null)
    {
        // Finishes any earlier bulk animations first, which also runs their completion callbacks.
        // With no opponent pins, the callback still runs at once.
        this.ResetBulkAnimation();
        if (null == this.opponentPins || 0 == this.opponentPins.Count)
        {
            if (null != callback)
            {
                callback();
            }

            return;
        }

        // Showing starts 32 units up at alpha 0 and settles at the current position. Hiding moves
        // up 32 units to alpha 0. For example, a pin at y 100 appears from 132 to 100, or hides
        // from 100 to 132.
        Vector3 diffAnimVec = toShow ? Vector3.zero : DiffPosPinAnimation;
        float startAlpha = toShow ? 0.0f : 1.0f;
        float endAlpha = toShow ? 1.0f : 0.0f;
        int count = 0;
        int requiredCount = opponentPins.Count;

        foreach (var pin in this.opponentPins)
        {
            pin.Value.ResetAnim();
            UIWidget target = pin.Value.gameObject.GetComponent<UIWidget>();

            Vector3 endVector = target.transform.localPosition;
            endVector += diffAnimVec;

            if (toShow == true)
            {
                target.transform.localPosition += DiffPosPinAnimation;
                target.alpha = startAlpha;
            }

            var tweenConf = new GoTweenConfig()
                            .setDelay(delay)
                            .setEaseType(GoEaseType.QuartOut)
                            .localPosition(endVector, false)
                            .onUpdate(tw =>
                            {
                                target.alpha = Mathf.Lerp(startAlpha, endAlpha, tw.totalElapsedTime / tw.totalDuration);
                            })
                            .onComplete(tw =>
                            {
                                target.alpha = endAlpha;
                                target.transform.localPosition = endVector;
                                // A hidden pin is deactivated at the end. Showing reactivates it.
                                target.gameObject.SetActive(toShow);

                                count++;
                                // Each tween counts its own completion. The callback fires once,
                                // when the count reaches the number of opponent pins present at
                                // the start.
                                if (callback != null && requiredCount == count)
                                {
                                    callback();
                                }
                            })
                            ;

            currentRivalPinAnim.Add(Go.to(target.transform, 0.25f, tweenConf));
        }
    }

    /// <summary>
    /// 進行中のアニメーションを終わらせる(完了済み)
    /// </summary>
    private void ResetBulkAnimation()
    {
        // complete() runs each tween's onComplete before destroy(), so pending unspawns,
        // dictionary removals and final positions take effect now.
        if (0 < this.currentFadeAnim.Count)
        {
            foreach (var anim in this.currentFadeAnim)
            {
                anim.complete();
                anim.destroy();
            }

            this.currentFadeAnim.Clear();
        }

        if (0 < this.currentRivalPinAnim.Count)
        {
            foreach (var anim in this.currentRivalPinAnim)
            {
                anim.complete();
                anim.destroy();
            }

            this.currentRivalPinAnim.Clear();
        }

        // Completing the scenario pop-ins snaps each pin to its resting position at full alpha.
        if (0 < this.currentScenarioPinAnim.Count)
        {
            foreach (var anim in this.currentScenarioPinAnim)
            {
                anim.complete();
                anim.destroy();
            }

            this.currentScenarioPinAnim.Clear();
        }
	}
	#endregion // private methods
}
