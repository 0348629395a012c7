/*
 * Builds and runs the pre-battle screen for campaign, asynchronous, rob, revenge, chronicle,
 * dominance and synchronous battles, and also the result view of a synchronous friend battle. Each
 * static entry point runs a preload command under the loading indicator, adds the prefab screen
 * and calls the matching Init method. That Init method sets the static battleType, resets the
 * one-shot alert flags and fills decks, background and buttons. Pressing start goes through a
 * server restriction check, then PrepareBattleStart's chain of warnings, then StartBattle.
 * StartBattle's success handler plays the out effects, and their end callbacks change the scene.
 * Each nested command class counts finished loads against required ones so the indicator knows
 * when it is done.
 */
using BattleModel;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using DataModel;
using Battle;
using Battle.SyncBattle;
using Battle.SyncBattle.Message;
using BattleResult;
using Sisters;
using ResourceSet = DataModel.ResourceSet;

/// <summary>
/// Almost all behaviour branches on the static battleType, so every instance reads the type set by
/// the most recent Init method. An Init method must run before any property or display method that
/// tests the battle type. animationState gates user input: most click handlers return unless it is
/// Idle, and it only goes back to Idle when an effect-end callback or the detail toggle's end
/// callback runs.
/// </summary>
public class BattlePreparationScreen : UISceneNode
{
    private const float WaitSeconds = 5.5f;
    private const int DefaultFadeOutDepth = 90;
    private const int SyncBattleFadeOutDepth = 80;

    /// <summary>
    /// 1行に表示する最大ブーストアイテム数
    /// </summary>
    private const int OneGridBoostItemNum = 5;

    /// <summary>
    /// 敵味方の兵数表示の空枠色
    /// </summary>
    public static readonly Color EmptyThumbnailColorTint = new Color(110f, 110f, 110f);

    /// <summary>
    /// 敵味方の兵数表示の白色
    /// </summary>
    public static readonly Color NormalThumbnailColorTint = Color.white;

    /// <summary>
    /// Shared by all instances, and every is... property below compares against it. Each Init
    /// method assigns it near its start so that later steps such as SetDisplayData,
    /// SetBackgroundImage and RefreshBoostItemSaleEffect take the right branch.
    /// </summary>
    static BattleType battleType = BattleType.@async;

    /// <summary>
    /// In and Out mark a running effect; Idle is required by the back key, the detail toggle and
    /// most buttons before they act.
    /// </summary>
    public enum AnimationState
    {
        Init,
        In,
        Idle,
        Out
    }

    [SerializeField] GameObject contentsNode;
    [SerializeField] BattlePreparationDeck playerDeck;
    [SerializeField] BattlePreparationDeck enemyDeck;
    [SerializeField] BattlePreparationDeckDetail playerDeckDetail;
    [SerializeField] BattlePreparationDeckDetail enemyDeckDetail;
    [SerializeField] UITextureBackground background;
    [SerializeField] UIPanel fadeOutPanel;
    [SerializeField] UITexture smoke;
    [SerializeField] GameObject startButtonRoot;
    [SerializeField] BoxCollider startButtonCollider;
    [SerializeField] UILabelAOE startButtonLabel;
    [SerializeField] GameObject armyChangeButton;
    [SerializeField] GameObject battleRobButtonContent;
    [SerializeField] GameObject battleRobLabelContent;
    [SerializeField] UILabel battleRobRemainingLabel;
    [SerializeField] GameObject victoryConditionButton;
    [SerializeField] GameObject dominancePlayerRanking;
    [SerializeField] GameObject dominanceEnemyRanking;
    [SerializeField] UILabel dominancePlayerRankingLabel;
    [SerializeField] UILabel dominanceEnemyRankingLabel;
    [SerializeField] GameObject dominanceEvaluatedContent;
    [SerializeField] UISprite dominanceEvaluateBannerIcon;
    [SerializeField] UIWidget dominanceEvaluatePointUpIcon;
    [SerializeField] UIWidget dominanceEvaluatePointUpIconLight;
    [SerializeField] GameObject syncStartRoot;
    [SerializeField] SyncBattleRTTIcon rttIcon;
    [SerializeField] UIWidget promotionCount;       // 昇格戦カウント表示
    [SerializeField] UILabel promotionCountText;    // 昇格戦カウント表記
    [SerializeField] PromotionIndicator promotionIndicator;     // 昇格戦カウンター
    [SerializeField] UISprite playerGmDecoration;   // プレイヤー側 GM装飾
    [SerializeField] UISprite EnemyGmDecoration;    // 敵側 GM装飾
    [SerializeField] GameObject goBoostSelectedItem;
    [SerializeField] BoostItemCtrl[] boostSelectedItems;
    [SerializeField] UISmartGrid[] boostSelectedItemGrids;
    [SerializeField] UISprite backgroundOneLine;
    [SerializeField] UISprite backgroundTwoLines;
    [SerializeField] GameObject boostItemSelectButton;

    [SerializeField] GameObject instantMessageDispItemRoot;
    [SerializeField] UIButtonAOE instantMessageButton;
    [SerializeField] Transform[] instantMessageRoots;
    [SerializeField] Transform instantMessageListRoot;

    [SerializeField] GameObject resultRoot;
    [SerializeField] GameObject drawObject;
    [SerializeField] GameObject leftResultObject;
    [SerializeField] GameObject leftWinObject;
    [SerializeField] GameObject leftLoseObject;
    [SerializeField] GameObject rightResultObject;
    [SerializeField] GameObject rightWinObject;
    [SerializeField] GameObject rightLoseObject;

    /// <summary>
    /// Blink tweens registered through SetupItemEmptyAnimation. They are destroyed in OnUnspawn and
    /// RefreshScreen, and restarted from the beginning once the entry effect finishes in
    /// OnDeckBattleInAnimationEnd.
    /// </summary>
    List<GoTweenChain> soldierEmptyAnimationList = new List<GoTweenChain>();
    /// <summary>
    /// Same life cycle as the soldier list. SetupDominanceEvaluatingBanner only shows its banner
    /// when this list already holds at least one chain at the time it runs.
    /// </summary>
    List<GoTweenChain> dominanceEvaluateAnimationList = new List<GoTweenChain>();
    /// <summary>
    /// Read by input handlers to ignore taps during effects; InitAnimation sets it to In,
    /// OnBattleStartHandler and the detail toggle set In or Out, and the end callbacks return it to
    /// Idle.
    /// </summary>
    AnimationState animationState;
    /// <summary>
    /// Guards StartBattle inside PrepareBattleStart. SetDisplayData sets it true and StartBattle
    /// clears it. The close callbacks of the restriction and revenge error dialogs set it true
    /// again. A repeated start press therefore does nothing until one of these re-arms it.
    /// </summary>
    bool allowStartBattle;
    /// <summary>
    /// Set from an error dialog's close callback. When the screen next becomes active, OnActive
    /// removes it, going all the way to the root when isReturnRoot is also true.
    /// </summary>
    bool isEventFinishDialogClose = false;
    bool isReturnRoot = false;
    /// <summary>
    /// Campaign event flag taken from Show and passed on to CampaignBattleStartCommand.
    /// </summary>
    bool isEvent;
    bool isNewScreen;

    /// <summary>
    /// Becomes true once the rob timer has expired. This stops LateUpdate from watching the timer
    /// again, and ShowRobResult passes it on so the result screen can tell an expiry from a
    /// surrender.
    /// </summary>
    bool checkTimeUpRob = false;
    bool isSurrender = false;
    /// <summary>
    /// Limits the chronicle near-end warning to one showing; reset only by InitChronicleBattle.
    /// </summary>
    bool isAlreadyShowChronicleAlert = false;
    /// <summary>
    /// True while the detail panels are the visible view; it picks which out effect plays at battle
    /// start and which end callback follows.
    /// </summary>
    bool isShowingDetail = false;
    /// <summary>
    /// Each isShow... flag is a one-shot guard. PrepareBattleStart clears the flag just before it
    /// shows that warning and returns, so the next start press gets past that warning. Each Init
    /// method resets them for its battle type, and a flag that starts false means that warning is
    /// never shown.
    /// </summary>
    bool isShowResoucesAlert = true;
    bool isShowSoldierAlert = true;
    bool isDominanceEventTermAlert = true;
    /// <summary>
    /// True only for the friend battle result view; it makes isSyncBattle false even though
    /// battleType is sync_friend.
    /// </summary>
    bool isResult = false;
    bool isAlreadyShowAllianceDominanceTermAlert = false;
    bool isShowExpEventNearEndAlert = true;
    bool isShowExpEventEndAlert = true;
    bool isShowResourceNotConsumeEventEndAlert = true;
    bool isShowResourceNotConsumeEventNearEndAlert = true;
    bool isAllianceDominance = false;
    /// <summary>
    /// Rank 0 means no rank. InitDominanceBattle shows it as four dashes, and ValidatePointUp
    /// treats it as unranked.
    /// </summary>
    int myAllianceDominanceRank = 0;
    int enemyAllianceDominanceRank = 0;
    /// <summary>
    /// A value above zero marks an alliance dominance revenge battle. It is read by
    /// ValidatePointUp, ValidateCanBuyBoostItem, CheckDominanceOpenState and the dominance start
    /// command.
    /// </summary>
    long allianceDominanceRevengeId = 0;
    /// <summary>
    /// Captured once in InitRevengeBattle. CheckDominanceOpenState compares it with the live
    /// service state to notice an alliance dominance that opened after the screen was built.
    /// </summary>
    bool isOpenAllianceDominance = false;
    /// <summary>
    /// Built in InitAsyncBattle, one entry per resource; IsOverResources reads it only for
    /// asynchronous battles.
    /// </summary>
    IList<PreBattleDetailDialog.Reward> rewards;
    BattleMapMaster mapMaster;
    /// <summary>
    /// Kept from InitAsyncBattle and sent with AsyncBattleStartCommand, together with
    /// isAsyncNpcBattle.
    /// </summary>
    int asyncEnemyId;
    bool isAsyncNpcBattle;
    /// <summary>
    /// Assigned in InitCampaignBattle and read by the campaign branches of OnClickConditionDetail,
    /// ChangeToBattleScene, SetDisplayData, IsOverResources and StartBattle.
    /// </summary>
    ICampaignLevel campaignLevel;
    IAllianceRevengeInformation revengeInfo;
    IChronicleScenario chronicleScenario;
    int dominanceEnemyId;
    /// <summary>
    /// Items picked on the boost selection screen. Every Init method clears this list, and its item
    /// master ids go with each start command through selectedBoostItemIds.
    /// </summary>
    IList<IMyItem> selectedBoostItem = new System.Collections.Generic.List<IMyItem>();

    HeaderUITitleCtrl header;
    AlreadyExistEffect commonEffect;        // ・・EffectManager情報を保持させない為
    AlreadyExistEffect contentsEffect;      // ・・EffectManager情報を保持させない為
    /// <summary>
    /// The one balloon currently open; it is replaced on each open and cleared on close.
    /// </summary>
    HeroSkillBalloon heroSkillBalloon = null;
    /// <summary>
    /// Not null while the condition pause panel is spawned. OnBackKey forwards the back key to that
    /// panel instead of leaving this screen.
    /// </summary>
    GameObject conditionScreen;

    /// <summary>
    /// Countdown for synchronous battles, set to 11.5 seconds by the sync Init methods; zero means
    /// the countdown is stopped or already fired.
    /// </summary>
    float syncStartRemainingSeconds = 0.0f;
    /// <summary>
    /// Called once from ChangeToBattleScene and then cleared; its return value decides whether the
    /// synchronous battle scene is loaded.
    /// </summary>
    Func<bool> onSyncBattleStart;

    /// <summary>
    /// Sale belt effect over the boost button. It is created and disposed in
    /// RefreshBoostItemSaleEffect, and also disposed by HideObject and ResetEffect, so callers
    /// refresh it after those run.
    /// </summary>
    EffectBase efBoostItemSale = null;

    public override string Name { get; set; }

    /// <summary>
    /// UIシーン構成を取得する
    /// </summary>
    public override UISceneAttributes Attributes
    {
        get
        {
            // Synchronous battles before the result get neither close nor back. All other screens
            // get close when opened as a new screen and back when overlaid. Example: a chronicle
            // battle opened through Show(IChronicleScenario) has isNewScreen false and so gets the
            // back button.
            var attr = UISceneAttributes.WeakHeader | UISceneAttributes.WeakFrame | UISceneAttributes.NonLocalizeHeader;

            // 同期戦の戦闘前では戻るボタンを表示しない
            if (isSyncBattle)
            {
                return attr;
            }

            // 新しいシーンの場合は閉じるボタンを表示、そうでない場合は戻るボタンを表示
            return attr | ( isNewScreen ? UISceneAttributes.ButtonClose : UISceneAttributes.ButtonBack);
        }
    }

    /// <summary>
    /// 戦闘の種類がキャンペーンバトル
    /// </summary>
    bool isCampaignBattle
    {
        get
        {
            return battleType == BattleType.campaign;
        }
    }

    /// <summary>
    /// 戦闘の種類が非同期バトル
    /// </summary>
    bool isAsyncBattle
    {
        get
        {
            return battleType == BattleType.@async;
        }
    }

    /// <summary>
    /// 戦闘の種類が略奪戦
    /// </summary>
    bool isBattleRob
    {
        get
        {
            return battleType == BattleType.rob;
        }
    }

    /// <summary>
    /// 戦闘の種類がリベンジバトル
    /// </summary>
    bool isRevenge
    {
        get
        {
            return battleType == BattleType.revenge;
        }
    }

    /// <summary>
    /// 戦闘の種類が周想録
    /// </summary>
    bool isChronicle
    {
        get
        {
            return battleType == BattleType.chronicle;
        }
    }

    /// <summary>
    /// 戦闘の種類が勢力値戦
    /// </summary>
    bool isDominance
    {
        get
        {
            return battleType == BattleType.dominance;
        }
    }

    /// <summary>
    /// 戦闘の種類が闘技場の昇格戦
    /// </summary>
    bool isSyncArena
    {
        get
        {
            return battleType == BattleType.sync_arena;
        }
    }

    /// <summary>
    /// 戦闘の種類が同期戦（フレンドバトル）
    /// </summary>
    bool isSyncFriend
    {
        get
        {
            return battleType == BattleType.sync_friend;
        }
    }

    /// <summary>
    /// 戦闘の種類が同期戦（結果以外）
    /// </summary>
    bool isSyncBattle
    {
        get
        {
            // isResult makes a friend battle result count as not synchronous. This keeps the
            // countdown, the comment feature and the direct start path off for the result view.
            return (isSyncArena || isSyncFriend) && !isResult;
        }
    }

    /// <summary>
    /// 経験値ボス戦フラグ
    /// </summary>
    bool isExpEventBattle
    {
        get
        {
            // True for campaign and asynchronous battles; only these types check the experience
            // bonus event in PrepareBattleStart.
            return battleType == BattleType.campaign || battleType == BattleType.@async;
        }
    }

    /// <summary>
    /// 非同期戦タイプ判定フラグ
    /// </summary>
    bool IsAsyncBattleType
    {
        get
        {
            // Groups the types whose enemy army carries a Civ value for the background.
            // OnClickConditionDetail also ignores taps for these types.
            return isAsyncBattle || isBattleRob || isRevenge || isDominance;
        }
    }

    /// <summary>
    /// ギルド邸で使えるブーストアイテムを使用できるか
    /// </summary>
    bool canUseEventBoostItem
    {
        get
        {
            // Only dominance battles may use event boost items, so ValidateCanBuyBoostItem returns
            // true at once for every other type.
            return isDominance;
        }
    }

    /// <summary>
    /// コメント機能を有効にするか
    /// </summary>
    bool enableComment
    {
        get
        {
            // The comment feature follows isSyncBattle, so it is on for arena and friend battles
            // before the result and off everywhere else.
            return isSyncBattle;
        }
    }

    /// <summary>
    /// 選択中のブーストアイテムM_IDのリスト取得
    /// </summary>
    IList<int> selectedBoostItemIds
    {
        get
        {
            // Returns a fresh list on each read, empty when nothing is selected, so the start
            // commands never receive null. Example: two selected items give a two-entry list of
            // their ItemMID values in selection order.
            if (selectedBoostItem == null || selectedBoostItem.Count == 0)
            {
                return new List<int>(0);
            }

            List<int> list = new List<int>(selectedBoostItem.Count);
            for (int i = 0, iEnd = selectedBoostItem.Count; i < iEnd; i++)
            {
                list.Add(selectedBoostItem[i].ItemMID);
            }
            return list;
        }
    }

    #region PUBLIC
    /// <summary>
    /// Asynchronous battle entry point. The preload fetches rival info and assets, and only when it
    /// completes is the prefab added and InitAsyncBattle run. InitAsyncBattle reads the
    /// BattleService.RivalInfo that this preload filled.
    /// </summary>
    public static void Show(int enemyId, bool isNpc)
    {
        // 非同期戦始点
        AsyncBattlePreloadCommand command = new AsyncBattlePreloadCommand(enemyId);
        UISceneManager.Instance.ProcessLoadingIndicatorCommand(command, () =>
        {
            // The new screen's component is configured in the spawn callback, so Name and
            // isNewScreen are set before InitAsyncBattle builds the display.
            UISceneManager.Instance.AddScreen("Prefabs/PreBattle/BattlePreparation", new TransitionBottom(), Daughters.CategoryEnum.PreBattle, (GameObject go) =>
            {
                // 新規シーンの場合は「戦闘開始」のタイトルを表示
                BattlePreparationScreen script = go.GetComponent<BattlePreparationScreen>();
                script.Name = DMUtility.GetDicMappedString("SKIRMISH_BATTLE_DATA_CHECK_TITLE");
                script.isNewScreen = true;
                script.InitAsyncBattle(enemyId, isNpc);
            },
            false,
            false);
        }, true);
    }

    /// <summary>
    /// Campaign entry point. isNewScreen picks a bottom transition for a fresh screen or an overlay
    /// otherwise, and it is copied onto the script so Attributes shows close or back to match.
    /// </summary>
    public static void Show(ICampaignLevel level, BattleMapMaster map, string scenarioName, bool isEvent, bool isNewScreen = true)
    {
        // 新規シーンの場合はTransitionBottomで、空きスロットへ追加する場合はTransitionOverlay
        Transition transition;
        if (isNewScreen)
        {
            transition = new TransitionBottom();
        }
        else
        {
            transition = new TransitionOverlay();
        }

        // The preload gets map.map_object so the map prefab is loaded before SetMapObject reads it
        // during InitCampaignBattle.
        CampaignBattlePreloadCommand command = new CampaignBattlePreloadCommand(level, map.map_object);
        UISceneManager.Instance.ProcessLoadingIndicatorCommand(command, () =>
        {
            UISceneManager.Instance.AddScreen("Prefabs/PreBattle/BattlePreparation", transition, Daughters.CategoryEnum.PreBattle, (GameObject go) =>
            {
                BattlePreparationScreen script = go.GetComponent<BattlePreparationScreen>();
                script.isNewScreen = isNewScreen;
                script.Name = scenarioName;
                script.InitCampaignBattle(level, map, isEvent);
            },
            false,
            false);
        }, true);
    }

    /// <summary>
    /// Rob battle entry point; the preload fetches rival info from BattleRobService before
    /// InitBattleRob reads its selected map.
    /// </summary>
    public static void ShowRob()
    {
        // 略奪戦始点
        var command = new BattleRobPreloadCommand();
        UISceneManager.Instance.ProcessLoadingIndicatorCommand(command, () =>
        {
            UISceneManager.Instance.AddScreen("Prefabs/PreBattle/BattlePreparation", new TransitionBottom(), Daughters.CategoryEnum.PreBattle, (GameObject go) =>
            {
                // 新規シーンの場合は「戦闘開始」のタイトルを表示
                var script = go.GetComponent<BattlePreparationScreen>();
                script.Name = DMUtility.GetDicMappedString("ROB_BEFORE_BATTLE_TITLE");
                script.isNewScreen = true;
                script.InitBattleRob();
            },
            false,
            false);
        }, true);
    }

    /// <summary>
    /// Revenge entry point; the preload loads revenge info by id so that InitRevengeBattle can read
    /// AllianceService.SelectedMap.
    /// </summary>
    public static void ShowRevenge(IAllianceRevengeInformation revengeInfo)
    {
        // リベンジバトル始点
        var command = new RevengePreloadCommand(revengeInfo.RevengeId);
        UISceneManager.Instance.ProcessLoadingIndicatorCommand(command, () =>
        {
            UISceneManager.Instance.AddScreen("Prefabs/PreBattle/BattlePreparation", new TransitionBottom(), Daughters.CategoryEnum.PreBattle, (GameObject go) =>
            {
                // 新規シーンの場合は「同盟戦闘」のタイトルを表示
                var script = go.GetComponent<BattlePreparationScreen>();
                script.Name = DMUtility.GetDicMappedString("ALLIANCE_REVENGE_BATTLE_START_HEADER");
                script.isNewScreen = true;
                script.InitRevengeBattle(revengeInfo);
            },
            false,
            false);
        }, true);
    }

    /// <summary>
    /// Chronicle entry point. It is always opened as an overlay with isNewScreen false, so the
    /// header shows the back button, and the scenario subject becomes the title.
    /// </summary>
    public static void Show(IChronicleScenario scenario)
    {
        // 周想録戦始点
        ChronicleBattlePreloadCommand command = new ChronicleBattlePreloadCommand(scenario);
        UISceneManager.Instance.ProcessLoadingIndicatorCommand(command, () =>
        {
            UISceneManager.Instance.AddScreen("Prefabs/PreBattle/BattlePreparation", new TransitionOverlay(), Daughters.CategoryEnum.PreBattle, (GameObject go) =>
            {
                BattlePreparationScreen script = go.GetComponent<BattlePreparationScreen>();
                script.isNewScreen = false;
                script.Name = scenario.Subject;
                script.InitChronicleBattle(scenario);
            },
            false,
            false);
        }, true);
    }

    /// <summary>
    /// Dominance entry point. revengeId defaults to zero; a positive id marks an alliance dominance
    /// revenge, which the preload also loads and which the point-up, boost and start checks read.
    /// </summary>
    public static void Show(int enemyId, int enemyRank, long revengeId = 0)
    {
        // 勢力値戦始点
        var command = new DominanceBattlePreloadCommand(enemyId, revengeId);
        UISceneManager.Instance.ProcessLoadingIndicatorCommand(command, () =>
        {
            UISceneManager.Instance.AddScreen("Prefabs/PreBattle/BattlePreparation", new TransitionBottom(), Daughters.CategoryEnum.PreBattle, (GameObject go) =>
            {
                // 勢力値戦のタイトルを表示
                var script = go.GetComponent<BattlePreparationScreen>();
                script.Name = Model.Instance.D.DominanceService.Dominance.Title;
                script.isNewScreen = true;
                script.InitDominanceBattle(enemyId, enemyRank, revengeId);
            },
            false,
            false);
        }, true);
    }

    /// <summary>
    /// 同期戦
    /// </summary>
    public static void ShowArena(Func<bool> onBattleStart)
    {
        // 同期戦対戦準備始点
        UISceneManager.Instance.ProcessLoadingIndicatorCommand(new SyncBattlePreloadCommand(BattleType.sync_arena), () =>
        {
            // No Name or isNewScreen is set here. InitArenaBattle builds the title from the arena
            // class, and onBattleStart is kept until ChangeToBattleScene calls it.
            UISceneManager.Instance.AddScreen("Prefabs/PreBattle/BattlePreparation", new TransitionBottom(), Daughters.CategoryEnum.PreBattle, (GameObject go) =>
            {
                BattlePreparationScreen script = go.GetComponent<BattlePreparationScreen>();
                script.InitArenaBattle(onBattleStart);
            },
            false,
            false);
        }, true);
    }

    /// <summary>
    /// 同期戦（フレンドバトル）
    /// </summary>
    public static void ShowFriend(Func<bool> onBattleStart)
    {
        // 同期戦対戦準備始点
        UISceneManager.Instance.ProcessLoadingIndicatorCommand(new SyncBattlePreloadCommand(BattleType.sync_friend), () =>
        {
            // Same flow as the arena entry; InitFriendBattle sets its own title and stores
            // onBattleStart for ChangeToBattleScene.
            UISceneManager.Instance.AddScreen("Prefabs/PreBattle/BattlePreparation", new TransitionBottom(), Daughters.CategoryEnum.PreBattle, (GameObject go) =>
            {
                BattlePreparationScreen script = go.GetComponent<BattlePreparationScreen>();
                script.InitFriendBattle(onBattleStart);
            },
            false,
            false);
        }, true);
    }

    /// <summary>
    /// 同期戦（フレンドバトル）のバトル結果
    /// </summary>
    public static void ShowFriendBattleResult(ISyncBattleResult result)
    {
        // Shows a finished friend battle. The preload loads assets for both players from the
        // result, and the screen is added under the chat category with isNewScreen true.
        UISceneManager.Instance.ProcessLoadingIndicatorCommand(new SyncBattleResultPreloadCommand(result), () =>
        {
            UISceneManager.Instance.AddScreen("Prefabs/PreBattle/BattlePreparation", new TransitionBottom(), Daughters.CategoryEnum.Chat, (GameObject go) =>
            {
                BattlePreparationScreen script = go.GetComponent<BattlePreparationScreen>();
                script.isNewScreen = true;
                script.InitFriendBattleResult(result);
            },
            false,
            false);
        }, true);
    }

    /// <summary>
    /// Ignored while any effect runs. An open hero skill balloon is closed first. With the
    /// condition panel open, the key taps that panel instead of leaving this screen.
    /// </summary>
    public override void OnBackKey()
    {
        if (animationState != AnimationState.Idle)
        {
            return;
        }
        CloseHeroSkillBalloon();
        if (conditionScreen == null)
        {
            base.OnBackKey();
        }
        else
        {
            conditionScreen.GetComponent<BattleUIPause>().OnScreenTapped();
            return;
        }
    }

    /// <summary>
    /// Keeps the balloon so that the back key, RefreshScreen and OnUnspawn can close it through
    /// CloseHeroSkillBalloon; a null balloon is ignored.
    /// </summary>
    public void OpenHeroSkillBalloon(HeroSkillBalloon balloon)
    {
        if (balloon == null)
        {
            return;
        }
        this.heroSkillBalloon = balloon;
        this.heroSkillBalloon.Open();
    }

    public void CloseHeroSkillBalloon()
    {
        if (this.heroSkillBalloon != null)
        {
            this.heroSkillBalloon.Close(true, false);
            this.heroSkillBalloon = null;
        }
    }

    /// <summary>
    /// Releases what this screen holds when it goes back to the pool: the balloon, both tween lists
    /// and the effects through ResetEffect.
    /// </summary>
    public override void OnUnspawn()
    {
        base.OnUnspawn();
        this.CloseHeroSkillBalloon();

        foreach (GoTweenChain chain in soldierEmptyAnimationList)
        {
            chain.destroy();
        }
        soldierEmptyAnimationList.Clear();

        foreach (GoTweenChain chain in dominanceEvaluateAnimationList)
        {
            chain.destroy();
        }
        dominanceEvaluateAnimationList.Clear();

        ResetEffect();
    }

    /// <summary>
    /// グラフィック表示・非表示のアニメーションセットアップ
    /// </summary>
    public void SetupItemEmptyAnimation(UIWidget widget, float duration, float alphaStart, float alphaEnd)
    {
        // The chain is kept so it can be destroyed or restarted with the others. RefreshScreen
        // clears this list, so anything that set up a blink must register it again after a
        // refresh.
        GoTweenChain chain = UIAnimationUtil.BlinkAnimation(widget, duration, 0, alphaStart, alphaEnd, true);
        soldierEmptyAnimationList.Add(chain);
    }

    /// <summary>
    /// 勢力値ポイントアップアニメーションセットアップ
    /// </summary>
    public void SetupDominanceEvaluateAnimation(UIWidget widget)
    {
        // Fixed blink of 0.75 seconds between alpha 0.2 and 1.0, kept in the dominance list.
        GoTweenChain chain = UIAnimationUtil.BlinkAnimation(widget, 0.75f, 0, 0.2f, 1.0f, true);
        dominanceEvaluateAnimationList.Add(chain);
    }

    protected override void OnActive()
    {
        base.OnActive();

        // Runs each time this screen becomes active again, for example after a dialog or a pushed
        // screen closes. A pending event-finished close wins over everything else and removes the
        // screen before any rob handling.
        if (isEventFinishDialogClose)
        {
            if (isReturnRoot)
            {
                UISceneManager.Instance.RemoveUntilRoot();
            }
            else
            {
                UISceneManager.Instance.RemoveScreen();
            }
            return;
        }

        // For rob battles the defeat notice is shown only while the service says it has not been
        // shown. A disruption flag left by an attack during battle is cleared before its dialog so
        // the dialog appears once.
        if (isBattleRob)
        {
            var service = Model.Instance.D.BattleRobService;

            // 敗北告知がされていない場合は表示
            if (service.CanBattleRob() && !service.IsShowBattleRobExpect)
            {
                BattleRobExpectUI.Show();
                service.SetIsShowBattleRobExpect(true);
            }

            // 略奪戦戦闘中に攻撃を受けて略奪権を失った場合
            if (service.IsDisrupt)
            {
                service.IsDisrupt = false;
                UICommonDialog.Show(
                    DMUtility.GetDicMappedString("CITY_ERROR_ROB_AFTER_BATTLE_DES"),
                    UICommonDialog.ButtonStyle.Positive,
                    DMUtility.GetDicMappedString("CITY_ERROR_ROB_AFTER_BATTLE_OK"),
                    null,
                    true);
            }
        }
    }
    #endregion

    #region MONOBEHAVIOR
    void Update()
    {
        // The effects are plain objects rather than components, so this screen drives their Update
        // and LateUpdate every frame.
        if (commonEffect != null)
        {
            commonEffect.Update();
        }
        if (contentsEffect != null)
        {
            contentsEffect.Update();
        }
        if (efBoostItemSale != null)
        {
            efBoostItemSale.Update();
        }
    }

    void LateUpdate()
    {
        if (commonEffect != null)
        {
            commonEffect.LateUpdate();
        }
        if (contentsEffect != null)
        {
            contentsEffect.LateUpdate();
        }
        if (efBoostItemSale != null)
        {
            efBoostItemSale.LateUpdate();
        }

        // The rob timer stops being watched once it has expired or the player surrendered, so the
        // expiry dialog and report are not repeated.
        if (isBattleRob && !checkTimeUpRob && ! isSurrender)
        {
            UpdateRobRemainingTime();
        }
        // The sync countdown runs only before the result; the result view has isSyncBattle false.
        if (isSyncBattle)
        {
            UpdateSyncStartRemainingTime();
        }
    }
    #endregion

    #region CALLBACK
    /// <summary>
    /// Shows the remaining rob time every frame. On expiry it sets checkTimeUpRob first so
    /// LateUpdate stops calling here, then clears the encounter and lose-event flags. After the
    /// dialog it reports an EXPIRED finish, and the result screen opens one frame after the report
    /// returns.
    /// </summary>
    void UpdateRobRemainingTime()
    {
        var service = Model.Instance.D.BattleRobService;
        var remain = service.RemainingTime();
        battleRobRemainingLabel.text = TimeFormat.RemainTime(remain);

        // 期限切れを検知した場合はダイアログを表示する
        if (!service.CanBattleRob())
        {
            checkTimeUpRob = true;
            service.SetIsBattleRobEncounter(false);
            service.SetIsBattleRobLoseEvent(false);
            UICommonDialog.Show(
                DMUtility.GetDicMappedString("ROB_TOP_LOSE_RESULT_HEADER"),
                UICommonDialog.ButtonType.Positive,
                (result) =>
                {
                    UISceneManager.StartIndicator(true);
                    service.BattleRobReportFinish(BattleFinishReason.EXPIRED, 0, () =>
                    {
                        UISceneManager.StopIndicator();
                        StartCoroutine(WaitShowRobResult());
                    }, null);
                },
                true);
        }
    }
    /// <summary>
    /// Counts down only while a Photon room exists and the value is not zero. The label shows whole
    /// seconds cut down: 11.5 shows 11 and 0.9 shows 0. On reaching zero the value is pinned to
    /// zero so the start fires once, then the same coroutine as OnClickStart runs with no
    /// restriction.
    /// </summary>
    void UpdateSyncStartRemainingTime()
    {
        if (syncStartRemainingSeconds == 0 || PhotonNetwork.room == null)
        {
            return;
        }

        syncStartRemainingSeconds -= Time.deltaTime;
        startButtonLabel.Label.text = ((int)syncStartRemainingSeconds).ToString();

        if (syncStartRemainingSeconds <= 0)
        {
            syncStartRemainingSeconds = 0;
            StartCoroutine(WaitForCheckBattleRestricted(false, 0));
        }
    }

    /// <summary>
    /// Waits one frame before fetching the other person and opening the result screen.
    /// </summary>
    IEnumerator WaitShowRobResult()
    {
        yield return null;
        var person = Model.Instance.D.BattleRobService.GetOtherPerson();
        ShowRobResult(person);
    }

    /// <summary>
    /// Opens the win and lose condition panel. The conditions come from the chronicle scenario or
    /// else the campaign level. The panel's close callback unspawns it and clears conditionScreen,
    /// which OnBackKey depends on.
    /// </summary>
    public void OnClickConditionDetail()
    {
        // 非同期戦なら条件表示は行わない
        if (IsAsyncBattleType)
        {
            return;
        }

        if (animationState != BattlePreparationScreen.AnimationState.Idle)
        {
            return;
        }

        conditionScreen = ResourceManager.Spawn("Prefabs/SceneBattle/UI/BattleUIPause", transform, Daughters.CategoryEnum.PreBattle, true);
        IList<ICampaignCondition> winCondition, loseCondition;
        if (isChronicle)
        {
            winCondition = chronicleScenario.WinCampaignConditions;
            loseCondition = chronicleScenario.LoseCampaignConditions;
        }
        else
        {
            winCondition = campaignLevel.WinCampaignConditions;
            loseCondition = campaignLevel.LoseCampaignConditions;
        }

        conditionScreen.GetComponent<BattleUIPause>().Setup(BattleUIPause.BattleMode.PreBattle, winCondition, loseCondition, () =>
        {
            ResourceManager.Unspawn(conditionScreen);
            conditionScreen = null;
            return;
        });
    }

    /// <summary>
    /// デッキ編成ボタンクリック
    /// </summary>
    public void OnClickArmyChange()
    {
        if (animationState != BattlePreparationScreen.AnimationState.Idle)
        {
            return;
        }

        // RefreshDeckData runs when the deck screen returns; it reloads the player's army and
        // rebuilds the display.
        DeckScreen.Show(new TransitionBottom(), DeckScreen.DeckScenarioType.SimpleOrgnize, RefreshDeckData);
    }

    /// <summary>
    /// Start press. It asks the server whether battles are restricted, then continues in
    /// WaitForCheckBattleRestricted with the reply's flag and remaining time; the indicator started
    /// here is stopped there.
    /// </summary>
    public void OnClickStart()
    {
        UISceneManager.StartIndicator(true);
        Model.Instance.D.BattleService.CheckBattleRestricted(response =>
            {
                StartCoroutine(WaitForCheckBattleRestricted(response.IsRestricted, response.RemainTime));
            }
        );
    }

    /// <summary>
    /// 敗北告知ボタンをクリックしたとき
    /// </summary>
    public void OnClickExpect()
    {
        if (animationState != BattlePreparationScreen.AnimationState.Idle)
        {
            return;
        }

        // Reopens the rob defeat notice on demand; ignored while an effect runs.
        BattleRobExpectUI.Show();
    }

    /// <summary>
    /// 略奪戦：降参ボタンをクリックしたとき
    /// </summary>
    public void OnClickSurrender()
    {
        // The first button, labelled with the ROB_SURRENDER_NO text, is index 0 and cancels; any
        // other index surrenders. isSurrender is set before the report so LateUpdate stops
        // watching the timer while the request is pending.
        if (animationState != BattlePreparationScreen.AnimationState.Idle)
        {
            return;
        }
        var negative = DMUtility.GetDicMappedString("ROB_SURRENDER_OK");
        var positive = DMUtility.GetDicMappedString("ROB_SURRENDER_NO");
        var message = DMUtility.GetDicMappedString("ROB_SURRENDER_DES");

        UICommonDialog.Show(
            message,
            UICommonDialog.ButtonStyle.Negative,
            positive,
            UICommonDialog.ButtonStyle.Positive,
            negative,
            (index) =>
            {
                if (index == 0)
                {
                    return;
                }
                isSurrender = true;
                var service = Model.Instance.D.BattleRobService;
                service.BattleRobReportFinish(BattleFinishReason.RETIRED, 0, () =>
                {
                    service.SetIsBattleRobEncounter(false); // フラグを消去
                    var target = service.GetOtherPerson(); // リザルトクラスで破棄されてしまうので事前に確保
                    ShowRobResult(target);
                },
                    () =>
                    {
                        return;
                    }
                );
            },
            true);
    }

    /// <summary>
    /// ブーストアイテム選択画面へのボタンクリック
    /// </summary>
    public void OnClickBoostItemSelect()
    {
        // コールバック登録
        BoostItemSelectScreen.Show(
            (result) =>
            {
                // The selection screen gets the current list, the event item permission and the
                // purchase check. Its result replaces selectedBoostItem, then the boost bar and
                // the sale effect are redrawn; RefreshScreen is passed as a second callback for a
                // full rebuild.
                selectedBoostItem = result;
                SetBoostStatus();
                RefreshBoostItemSaleEffect();
            },
            RefreshScreen,
            selectedBoostItem,
            canUseEventBoostItem,
            ValidateCanBuyBoostItem);
    }

    /// <summary>
    /// デッキ情報表示切り替えボタンクリック時
    /// </summary>
    public void OnSwitchDeckInformationClick()
    {
        // Toggles between the summary decks and the detail panels. Showing activates the detail
        // panels before playing the in effect; hiding leaves them active until
        // OnDeckDetailOutAnimationEnd turns them off. While either effect runs the state is In or
        // Out, so more taps are ignored.
        if (animationState != AnimationState.Idle)
        {
            return;
        }

        if (isShowingDetail)
        {
            isShowingDetail = false;

            animationState = AnimationState.Out;
            contentsEffect.Play("ContentsDetailOut");
        }
        else
        {
            isShowingDetail = true;

            playerDeckDetail.gameObject.SetActive(true);
            enemyDeckDetail.gameObject.SetActive(true);
            animationState = AnimationState.In;
            contentsEffect.Play("ContentsDetailIn");
        }

        // メッセージリストの非表示・表示
        if (enableComment)
        {
            // The comment button is dimmed and disabled while the details are shown, and restored
            // when they are hidden.
            instantMessageButton.bright = !isShowingDetail;
            instantMessageButton.isEnabled = !isShowingDetail;
        }
    }

    /// <summary>
    /// デッキ情報表示中アニメーション終了通知
    /// </summary>
    public void OnDeckDetailInAnimationEnd()
    {
        // End of the detail-in effect; input is accepted again.
        animationState = BattlePreparationScreen.AnimationState.Idle;
    }

    /// <summary>
    /// デッキ情報非表示時アニメーション終了通知
    /// </summary>
    public void OnDeckDetailOutAnimationEnd()
    {
        // End of the detail-out effect; the panels are hidden only now so they stay visible during
        // the effect.
        playerDeckDetail.gameObject.SetActive(false);
        enemyDeckDetail.gameObject.SetActive(false);
        animationState = BattlePreparationScreen.AnimationState.Idle;
    }

    /// <summary>
    /// コモンエフェクトが終了するまで待つ
    /// </summary>
    IEnumerator WaitForCommonBattleAnimation(Action callback)
    {
        // Polls at each frame end until the common effect reports its end, then runs the callback.
        // commonEffect must be set while this waits.
        WaitForEndOfFrame weof = new WaitForEndOfFrame();
        while (!commonEffect.IsEnd())
        {
            yield return weof;
        }
        if (callback != null)
        {
            callback();
        }
    }

    /// <summary>
    /// デッキ編成画面への移行アニメーション終了通知
    /// </summary>
    public void OnDeckBattleInAnimationEnd()
    {
        // Once the entry effect ends the screen becomes Idle and every blink tween restarts from
        // the beginning, so the blinks line up with the finished layout.
        StartCoroutine(WaitForCommonBattleAnimation(() =>
        {
            // 兵士空枠表示アニメーションのリスタート
            animationState = AnimationState.Idle;
            foreach (GoTweenChain chain in soldierEmptyAnimationList)
            {
                chain.restart(true);
            }

            foreach (GoTweenChain chain in dominanceEvaluateAnimationList)
            {
                chain.restart(true);
            }
        }));
    }

    /// <summary>
    /// デッキ編成画面から移行アニメーション終了通知
    /// </summary>
    public void OnDeckBattleOutAnimationEnd()
    {
        // Reached after the summary out effect at battle start. Once the common effect ends the
        // state returns to Idle and the scene changes.
        StartCoroutine(WaitForCommonBattleAnimation(() =>
        {
            animationState = AnimationState.Idle;
            ChangeToBattleScene();
        }));
    }

    /// <summary>
    /// デッキ編成画面から移行アニメーション終了通知
    /// </summary>
    public void OnDeckDetailBattleOutAnimationEnd()
    {
        // Same as the summary variant; used when the detail panels were showing as the battle
        // started.
        StartCoroutine(WaitForCommonBattleAnimation(() =>
        {
            animationState = AnimationState.Idle;
            ChangeToBattleScene();
        }));
    }

    /// <summary>
    /// Campaign levels with a battle tutorial queue its sequence before the scene changes.
    /// Synchronous battles load their scene only if the stored start callback returns true, and the
    /// callback is cleared either way so it runs once. Every other type goes to the battle scene.
    /// </summary>
    void ChangeToBattleScene()
    {
        if (isCampaignBattle)
        {
            if (campaignLevel.BattleTutorialID.HasValue)
            {
                Model.Instance.TutorialModel.SetTutorialSequence(campaignLevel.InitTutorial());
            }
        }

        // 同期戦は同期戦シーンに切り替え
        if (isSyncBattle)
        {
            // バトルシーン開始前ならバトルに切り替え
            if (onSyncBattleStart != null && onSyncBattleStart())
            {
                Game.Instance.ChangeScene(SceneName.SyncBattle, true);
            }
            onSyncBattleStart = null;
        }
        else
        {
            // それ以外はバトルシーンに遷移
            Game.Instance.ChangeScene(SceneName.Battle, true);
        }
    }

    /// <summary>
    /// コメントボタンクリック
    /// </summary>
    public void OnCommentSelect()
    {
        // コメント機能が無効なら動作しない
        if (!enableComment)
        {
            return;
        }

        // Toggles the message list anchored to the first message root; the second root is handed
        // to InstantMessageManager in SetDisplayData.
        if (InstantMessageList.IsOpen)
        {
            InstantMessageList.Hide();
        }
        else
        {
            InstantMessageList.Show(Sisters.SyncBattleCommentSituation.battle_preparation, instantMessageListRoot, Daughters.CategoryEnum.PreBattle, instantMessageRoots[0]);
        }
    }

    #endregion

    #region PRIVATE

    /// <summary>
    /// 一時消去していたチャージ画面の「スキップ」条件チェックを回復させる
    /// </summary>
    void OnChargeCanceled()
    {
        // Cancelling the charge dialog re-arms it so the next start press shows it again.
        isShowSoldierAlert = true;
    }

    void OnChargeConfirmed()
    {
        // Confirm and skip both re-run the whole start sequence after a short delay.
        // isShowSoldierAlert is already false then, so the charge dialog is passed this time.
        StartCoroutine(WaitCloseDialog(OnClickStart));
    }

    void OnChargeSkipped()
    {
        StartCoroutine(WaitCloseDialog(OnClickStart));
    }

    /// <summary>
    /// Full rebuild after a deck or boost change. It re-arms the soldier charge check, destroys and
    /// clears both tween lists, redraws the decks and replays the entry effect. The dominance
    /// banner and the sale effect are set up afterwards, because InitAnimation's ResetEffect
    /// disposes the sale effect.
    /// </summary>
    void RefreshScreen()
    {
        isShowSoldierAlert = true;
        CloseHeroSkillBalloon();

        //湧き出る兵士を再計算
        foreach (GoTweenChain chain in soldierEmptyAnimationList)
        {
            chain.destroy();
        }
        soldierEmptyAnimationList.Clear();
        foreach (GoTweenChain chain in dominanceEvaluateAnimationList)
        {
            chain.destroy();
        }
        dominanceEvaluateAnimationList.Clear();

        // 敵を含めた管理データを初期化
        SetDisplayData();
        InitAnimation();

        if (isDominance)
        {
            SetupDominanceEvaluatingBanner();
        }
        
        RefreshBoostItemSaleEffect();
    }

    /// <summary>
    /// Validation run by the charge dialog before charging. It picks an error handler per battle
    /// type. If one was picked, it re-arms the charge dialog, shows the error after a short delay
    /// and returns false. Asynchronous tutorials always pass. For rob battles past their time the
    /// handler is empty, so the charge is refused without a message.
    /// </summary>
    bool OnChargeValidated()
    {
        Action callback = null;

        if (isAsyncBattle)
        {
            // 非同期戦で対戦中の敵と戦う場合に以下チェックを行う
            IBattleService service = Model.Instance.D.BattleService;
            if (service.IsAsyncBattleTutorial)
            {
                return true;
            }

            IDominanceService dominanceService = Model.Instance.D.DominanceService;
            IDominance dominance = dominanceService.Dominance;
            PrivateAlliance alliance = Model.Instance.D.AllianceService.MyAlliance;
            // An asynchronous battle is refused while a dominance event is open if that event is
            // PvP, or if it is alliance based and the player belongs to an alliance.
            if (dominanceService.IsOpen)
            {
                if (dominance.IsPvPDominance || (dominance.IsAllianceDominance && alliance != null))
                {
                    callback = AsyncBattleDominanceInTermErrorHandler;
                }
            }
        }
        else if (isDominance)
        {
            IDominanceService dominanceService = Model.Instance.D.DominanceService;
            if (!dominanceService.IsOpen)
            {
                callback = DominanceEventNotInTermErrorHandler;
            }
        }
        else if (isChronicle)
        {
            // 周想録戦闘前の場合は戦闘前チェック
            IChronicle chronicle = Model.Instance.D.ChronicleService.Chronicle;
            if (chronicle != null && !chronicle.IsDuringEvent)
            {
                callback = ChronicleFinishedErrorHandler;
            }
        }
        else if (isBattleRob)
        {
            if (!Model.Instance.D.BattleRobService.CanBattleRob())
            {
                callback = () => { };
            }
        }
        else if (isRevenge && revengeInfo != null)
        {
            var service = Model.Instance.D.AllianceService;
            // An expired revenge takes priority over a revenge that another member is already
            // fighting.
            if (revengeInfo.RemainingTime <= 0)
            {
                callback = RevengeTimeoutErrorHandler;
            }
            else if (!service.CanRevengeBattleStatus)
            {
                callback = RevengeAnotherPlayerErrorHandler;
            }
        }

        // エラーがあればポップアップを表示し処理終了
        if (callback != null)
        {
            isShowSoldierAlert = true;
            StartCoroutine(WaitCloseDialog(callback));
            return false;
        }
        else
        {
            return true;
        }
    }

    void OnBattleStartHandler(bool success)
    {
        if (success)
        {
            // Success handler of every start command; a false result changes nothing. On success
            // the close button action is replaced with an empty one, the start sound plays, the
            // BGM stops, the civilization jingle follows half a second later, and the out effects
            // start. Their end callbacks then change the scene.
            buttonCloseOverride = () => { };
            SoundManager.Instance.PlaySE("Play_UI_BATTLE_START");
            SoundManager.Instance.StopBGM(false);
            StartCoroutine(PlayJingleSE());
            animationState = AnimationState.Out;
            commonEffect.Play("BattleOut");
            if (isShowingDetail)
            {
                contentsEffect.Play("ContentsBattleDetailOut");
            }
            else
            {
                contentsEffect.Play("ContentsBattleOut");
            }
        }
    }

    /// <summary>
    /// 種族別の戦闘開始ジングルを再生する
    /// </summary>
    IEnumerator PlayJingleSE()
    {
        yield return new WaitForSeconds(0.5f);

        // Reads the jingle from the player's current civilization after the delay.
        SoundManager.Instance.PlaySE(Model.Instance.D.City.PlayerCivilization.CurrentCivilization.JingleName);
    }

    void PrepareBattleStart()
    {
        // 同期戦はPhoton側の状態による開始可不可はなし
        if (isSyncBattle)
        {
            // Synchronous battles skip every check, including the Idle guard and allowStartBattle,
            // and start at once.
            StartBattle();
            return;
        }


        // Runs the pre-start checks in order and returns at the first one that shows a dialog.
        // Warnings clear their flag first, so each start press moves past one more warning. Hard
        // errors, such as a closed chronicle or an expired revenge, return on every press.
        if (animationState != BattlePreparationScreen.AnimationState.Idle)
        {
            return;
        }

        if (isChronicle)
        {
            // 周想録戦闘前の場合は戦闘前チェック
            IChronicle chronicle = Model.Instance.D.ChronicleService.Chronicle;
            if (chronicle != null && !chronicle.IsDuringEvent)
            {
                ChronicleFinishedErrorHandler();
                return;
            }

            // 周想録終了ワーニングチェック
            if (chronicle != null && !isAlreadyShowChronicleAlert)
            {
                // The near-end warning blocks only the first press; after it,
                // isAlreadyShowChronicleAlert lets the start continue.
                if (chronicle.IsNearTheEnd)
                {
                    UICommonDialog.Show(
                        DMUtility.GetDicMappedString("CHRONICLE_BATTLE_DATA_CHECK_ERROR_DIALOG_ALERT_DES"),
                        UICommonDialog.ButtonStyle.Positive,
                        DMUtility.GetDicMappedString("CHRONICLE_BATTLE_DATA_CHECK_ERROR_DIALOG_ALERT_OK"),
                        null,
                        true);
                    isAlreadyShowChronicleAlert = true;
                    return;
                }
            }
        }

        // Dominance-related gates; a false result means a dialog or a data refresh is already
        // under way.
        if (!CheckDominanceOpenState())
        {
            return;
        }

        if (isRevenge && revengeInfo != null)
        {
            var service = Model.Instance.D.AllianceService;
            if (revengeInfo.RemainingTime <= 0)
            {
                // The revenge gates repeat on each press until the situation changes; each
                // dialog's close re-arms allowStartBattle.
                RevengeTimeoutErrorHandler();
                return;
            }
            else if (!service.CanRevengeBattleStatus)
            {
                RevengeAnotherPlayerErrorHandler();
                return;
            }
        }

        // 経験値ボス戦チェック
        if (isExpEventBattle)
        {
            // A null event means no experience bonus is running; the end warning then appears only
            // if the world map was still showing the event. A running event near its end warns
            // once instead.
            BattleExpBonusEvent expBonusEvent = Model.Instance.D.BattleService.GetBattleExpBonusEvent();
            // 開催期間外なら
            if (expBonusEvent == null)
            {
                // 終了の警告確認ダイアログを出してないなら
                if (isShowExpEventEndAlert && WorldMapScreen.DisplayState.Instance.ShowExpEvent)
                {
                    // 確認ダイアログを表示
                    isShowExpEventEndAlert = false;
                    UICommonDialog.Show(
                        DMUtility.GetDicMappedString("COMMON_EVENT_ERROR_DIALOG_END_DES"),
                        UICommonDialog.ButtonStyle.Positive,
                        DMUtility.GetDicMappedString("COMMON_EVENT_ERROR_DIALOG_END_OK"),
                        null,
                        true);
                    return;
                }
            }
            // 経験値ボス戦終了近いなら
            else if (isShowExpEventNearEndAlert && expBonusEvent.IsNearTheEnd)
            {
                // 確認ダイアログを表示
                isShowExpEventNearEndAlert = false;
                UICommonDialog.Show(
                    DMUtility.GetDicMappedString("WORLD_MAP_ERROR_DIALOG_EXP_BOOST_ALERT_DES"),
                    UICommonDialog.ButtonStyle.Positive,
                    DMUtility.GetDicMappedString("WORLD_MAP_ERROR_DIALOG_EXP_BOOST_ALERT_OK"),
                    null,
                    true);
                return;
            }
        }

        ResourceNotConsumeEvent resourceNotConsumeEvent = Model.Instance.D.BattleService.GetResourceNotConsumeEvent(true);
        // 開催期間内なら
        if (resourceNotConsumeEvent != null)
        {
            // Only events that match this battle type count. The ended warning takes priority over
            // the near-end warning, and each is shown once.
            if (resourceNotConsumeEvent.MatchesBattleType(battleType))
            {
                // 終了の警告確認ダイアログを出してないなら
                if (isShowResourceNotConsumeEventEndAlert && resourceNotConsumeEvent.IsEnd)
                {
                    // 確認ダイアログを表示
                    isShowResourceNotConsumeEventEndAlert = false;
                    UICommonDialog.Show(
                        DMUtility.GetDicMappedString("COMMON_EVENT_ERROR_DIALOG_END_DES"),
                        UICommonDialog.ButtonStyle.Positive,
                        DMUtility.GetDicMappedString("COMMON_EVENT_ERROR_DIALOG_END_OK"),
                        null,
                        true);
                    return;
                }
                // 消費しないイベント終了近いなら
                else if (isShowResourceNotConsumeEventNearEndAlert && resourceNotConsumeEvent.IsNearTheEnd)
                {
                    // 確認ダイアログを表示
                    isShowResourceNotConsumeEventNearEndAlert = false;
                    UICommonDialog.Show(
                        DMUtility.GetDicMappedString("EVENT_WIN_NO_CONSUME_DIALOG_FINISH_ALERT_DES"),
                        UICommonDialog.ButtonStyle.Positive,
                        DMUtility.GetDicMappedString("EVENT_WIN_NO_CONSUME_DIALOG_FINISH_ALERT_OK"),
                        null,
                        true);
                    return;
                }
            }
        }

        // 資源確認チェック
        if (IsOverResources() && isShowResoucesAlert)
        {
            // 確認ダイアログを表示
            isShowResoucesAlert = false;

            // Shown when the reward would not fit under the city's capacity. Button index 0
            // closes. Index 1 goes to the home screen, or loads the home scene if the root is
            // elsewhere. Index 2 restarts the start sequence, which now passes this warning
            // because its flag was cleared.
            var command = DMUtility.GetDicMappedString("BATTLE_DATA_CHECK_RESOURCE_LIMIT_DES");
            var battle = DMUtility.GetDicMappedString("BATTLE_DATA_CHECK_RESOURCE_LIMIT_BATTLE");
            var city = DMUtility.GetDicMappedString("BATTLE_DATA_CHECK_RESOURCE_LIMIT_CITY");
            var ok = DMUtility.GetDicMappedString("BATTLE_DATA_CHECK_RESOURCE_LIMIT_OK");

            UICommonDialog.Show(
                command, 
                UICommonDialog.ButtonStyle.Negative, 
                ok, 
                UICommonDialog.ButtonStyle.Neutral, 
                city, 
                UICommonDialog.ButtonStyle.Positive, 
                battle, 
                (index) =>
                {
                    // [入手画面へ]
                    if (index == 1)
                    {
                        if (UISceneManager.Instance.Root.Name == UIHomeScene.HomeName)
                        {
                            UISceneManager.Instance.RemoveUntilRoot(true);
                        }
                        // 念のためcity_screenに遷移しておく
                        else
                        {
                            Game.Instance.ChangeScene(SceneName.Home);
                        }
                    }
                    // [開始]
                    else if (index == 2)
                    {
                        StartCoroutine(WaitCloseDialog(OnClickStart));
                    }
                });
            return;
        }
        // 兵数チャージ確認チェック
        else if (isShowSoldierAlert && Model.Instance.D.BattleService.ChargeSoldierStatus != BattleAutoChargeLogicType.BattleStart)
        {
            // The charge dialog gets the cancel, confirm, skip, refresh and validation callbacks.
            // It is skipped when the charge status is already set to charge at battle start.
            isShowSoldierAlert = false;
            ChargeSoldierDialog.Show(OnChargeCanceled, OnChargeConfirmed, OnChargeSkipped, RefreshScreen, OnChargeValidated);
            return;
        }

        // OKボタンクリック時のみダイアログを表示しないようにする
        if (allowStartBattle)
        {
            // allowStartBattle is cleared right after the request goes out, so a quick second
            // press cannot send another.
            StartBattle();
            allowStartBattle = false;
        }
    }

    /// <summary>
    /// 報酬・敵分隊情報が不一致になる場合にエラーハンドラ
    /// </summary>
    void EventFinishedErrorHandler()
    {
        // Used when a campaign event ended before the start. Closing the dialog sets the flag that
        // makes OnActive remove this screen, going to the root because every Init method sets
        // isReturnRoot true.
        UICommonDialog.Show(
            DMUtility.GetDicMappedString("CAMPAIGN_ERROR_DIALOG_EVENT_ENDED_DES"), 
            UICommonDialog.ButtonStyle.Positive, 
            DMUtility.GetDicMappedString("CAMPAIGN_ERROR_DIALOG_EVENT_ENDED_OK"), 
            null,
            true,
            () =>
            {
                isEventFinishDialogClose = true;
            });
    }

    void ChronicleFinishedErrorHandler()
    {
        // A closed chronicle sends the player back to the root when the screen becomes active
        // again; otherwise only this screen is removed.
        if (Model.Instance.D.ChronicleService.Chronicle.IsClose)
        {
            UICommonDialog.Show(
                DMUtility.GetDicMappedString("CHRONICLE_SCENARIO_LIST_ERROR_DIALOG_NOT_PERIOD_DES"),
                UICommonDialog.ButtonStyle.Positive,
                DMUtility.GetDicMappedString("CHRONICLE_SCENARIO_LIST_ERROR_DIALOG_NOT_PERIOD_OK"),
                null,
                true,
                () =>
                {
                    isEventFinishDialogClose = true;
                    isReturnRoot = true;
                });
        }
        else
        {
            UICommonDialog.Show(
                DMUtility.GetDicMappedString("CHRONICLE_BATTLE_DATA_CHECK_ERROR_DIALOG_NOT_PERIOD_DES"),
                UICommonDialog.ButtonStyle.Positive,
                DMUtility.GetDicMappedString("CHRONICLE_BATTLE_DATA_CHECK_ERROR_DIALOG_NOT_PERIOD_OK"),
                null,
                true,
                () =>
                {
                    isEventFinishDialogClose = true;
                    isReturnRoot = false;
                });
        }
    }

    void EventRestrictedBattleErrorHandler(int remainTime = 0)
    {
        // The remaining time is formatted into the message; the start commands pass zero here, and
        // the server check passes its own value. Closing the dialog re-arms allowStartBattle.
        UICommonDialog.Show(
            String.Format(
                DMUtility.GetDicMappedString("BATTLE_MAINTENANCE_DIALOG_DES"),
                TimeFormat.AfterTime(remainTime)),
            UICommonDialog.ButtonStyle.Positive,
            DMUtility.GetDicMappedString("BATTLE_MAINTENANCE_DIALOG_OK"),
            (_) =>
            {
                allowStartBattle = true;
            },
            true);
    }

    void DominanceEventNotInTermErrorHandler()
    {
        // Both dominance term errors leave for the home top after the dialog rather than keeping
        // this screen.
        UICommonDialog.Show(
            DMUtility.GetDicMappedString("DOMINANCE_ERROR_EVENT_END_BEFORE_BATTLE_DIALOG_DES"),
            UICommonDialog.ButtonStyle.Positive,
            DMUtility.GetDicMappedString("DOMINANCE_ERROR_EVENT_END_BEFORE_BATTLE_DIALOG_OK"),
            (_) =>
            {
                Utility.MoveTopHome();
            },
            true);
    }

    void AsyncBattleDominanceInTermErrorHandler()
    {
        UICommonDialog.Show(
            DMUtility.GetDicMappedString("DOMINANCE_ERROR_EVENT_START_BEFORE_BATTLE_DIALOG_DES"),
            UICommonDialog.ButtonStyle.Positive,
            DMUtility.GetDicMappedString("DOMINANCE_ERROR_EVENT_START_BEFORE_BATTLE_DIALOG_OK"),
            (_) =>
            {
                Utility.MoveTopHome();
            },
            true);
    }

    void AsyncBattleAllianceDominanceInTermErrorHandler()
    {
        // A confirmation rather than a block: index 0 cancels, and the other button runs
        // PrepareBattleStart again. By then CheckDominanceOpenState has set
        // isAlreadyShowAllianceDominanceTermAlert, so the second pass gets past this check.
        UICommonDialog.Show(
            DMUtility.GetDicMappedString("DOMINANCE_ERROR_ALLIANCE_EVENT_START_BEFORE_BATTLE_DIALOG_DES"),
            UICommonDialog.ButtonStyle.Negative,
            DMUtility.GetDicMappedString("DOMINANCE_ERROR_ALLIANCE_EVENT_START_BEFORE_BATTLE_DIALOG_DES_CLOSE"),
            UICommonDialog.ButtonStyle.Positive,
            DMUtility.GetDicMappedString("DOMINANCE_ERROR_ALLIANCE_EVENT_START_BEFORE_BATTLE_DIALOG_DES_OK"),
            (index) =>
            {
                if (index == 0)
                {
                    return;
                }
                PrepareBattleStart();
            },
            true);
    }

    void RevengeAnotherPlayerErrorHandler()
    {
        // Closing re-arms allowStartBattle so that start can be pressed again after the revenge
        // status changes.
        UICommonDialog.Show(
            DMUtility.GetDicMappedString("ALLIANCE_DIALOG_REVENGE_ANOTHER_PLAYER_DES"),
            UICommonDialog.ButtonStyle.Positive,
            DMUtility.GetDicMappedString("ALLIANCE_DIALOG_REVENGE_ANOTHER_PLAYER_OK"),
            (_) =>
            {
                allowStartBattle = true;
            },
            true);
    }

    void RevengeTimeoutErrorHandler()
    {
        // Same re-arming as the other revenge error; the dialog uses the neutral button style.
        UICommonDialog.Show(
            DMUtility.GetDicMappedString("ALLIANCE_DIALOG_REVENGE_TIME_OUT_DES"),
            UICommonDialog.ButtonStyle.Neutral,
            DMUtility.GetDicMappedString("ALLIANCE_DIALOG_REVENGE_TIME_OUT_OK"),
            (_) =>
            {
                allowStartBattle = true;
            },
            true);
    }

    void NotInAllianceErrorHandler()
    {
        // Leaving the alliance ends this flow, so every button clears the screens back to the
        // root.
        UICommonDialog.Show(
            DMUtility.GetDicMappedString("ALLIANCE_ERROR_DIALOG_ALLIANCE_SECESSION"),
            UICommonDialog.ButtonStyle.Positive,
            DMUtility.GetDicMappedString("ALLIANCE_ERROR_DIALOG_ALLIANCE_SECESSION_OK"),
            (_) =>
            {
                UISceneManager.Instance.RemoveUntilRoot(true);
            },
            true);
    }

    private void ShowAllianceDominanceOpen()
    {
        // Shown after the dominance data refresh that CheckDominanceOpenState starts for a revenge
        // battle; its button goes back to the root.
        UICommonDialog.Show(
            DMUtility.GetDicMappedString("ERROR_DIALOG_DOMINANCE_ALLIANCE_VALIDATE_REVENGE_DES"),
            UICommonDialog.ButtonStyle.Positive,
            DMUtility.GetDicMappedString("ERROR_DIALOG_DOMINANCE_ALLIANCE_VALIDATE_REVENGE_OK"),
            (index) =>
            {
                UISceneManager.Instance.RemoveUntilRoot(true);
            },
            true);
    }

    // ************* 初期化メソッド ************* //
    void InitAsyncBattle(int enemyId, bool isNpc)
    {
        // エフェクトを暗転用パネルの上にしてポップアップが上になるように
        fadeOutPanel.depth = DefaultFadeOutDepth;
        soldierEmptyAnimationList.Clear();
        dominanceEvaluateAnimationList.Clear();

        // 勢力値計算用データセットアップ
        battleType = BattleType.@async;

        // 対戦相手ID取得
        asyncEnemyId = enemyId;

        // 対戦相手タイプ取得
        isAsyncNpcBattle = isNpc;

        campaignLevel = null;

        // 確認ダイアログ
        isShowResoucesAlert = true;
        isShowSoldierAlert = true;
        isShowExpEventNearEndAlert = true;
        isShowExpEventEndAlert = true;
        isShowResourceNotConsumeEventEndAlert = true;
        isShowResourceNotConsumeEventNearEndAlert = true;
        isEventFinishDialogClose = false;
        isReturnRoot = true;
        isDominanceEventTermAlert = false;
        isAlreadyShowAllianceDominanceTermAlert = false;
        isResult = false;
        isAllianceDominance = false;
        myAllianceDominanceRank = 0;
        enemyAllianceDominanceRank = 0;

        selectedBoostItem.Clear();

        // 準備相手へ通信して情報を受信する
        var info = Model.Instance.D.BattleService.RivalInfo;
        // RivalInfo was filled by AsyncBattlePreloadCommand. The server's reward is used for
        // players, while NPC rewards are computed locally.
        var reward = info.rival_args.async_resource_reward;

        if (isNpc)
        {
            int cityLevelBonus = Model.Instance.D.PlayerService.TierResourcesBonus;

            // Each NPC amount is the product of two per-million rates, rounded to an integer, plus
            // the tier bonus. Example: with RESOURCE_RATE equal to MILLION and FOOD_RATE half of
            // MILLION the product is 0.5. Math.Round gives 0 under its default round-half-to-even
            // rule, so the food amount equals the bonus.
            int npcResourceFood = ((int)Math.Round((float)Model.Instance.D.Constant.BATTLE_REWARD_RESOURCE_RATE / DataModel.Permillion.MILLION * Model.Instance.D.Constant.BATTLE_REWARD_FOOD_RATE / DataModel.Permillion.MILLION)) + cityLevelBonus;
            int npcResourceWoood = ((int)Math.Round((float)Model.Instance.D.Constant.BATTLE_REWARD_RESOURCE_RATE / DataModel.Permillion.MILLION * Model.Instance.D.Constant.BATTLE_REWARD_WOOD_RATE / DataModel.Permillion.MILLION)) + cityLevelBonus;
            int npcResourceStone = ((int)Math.Round((float)Model.Instance.D.Constant.BATTLE_REWARD_RESOURCE_RATE / DataModel.Permillion.MILLION * Model.Instance.D.Constant.BATTLE_REWARD_STONE_RATE / DataModel.Permillion.MILLION)) + cityLevelBonus;
            int npcResourceGold = ((int)Math.Round((float)Model.Instance.D.Constant.BATTLE_REWARD_RESOURCE_RATE / DataModel.Permillion.MILLION * Model.Instance.D.Constant.BATTLE_REWARD_GOLD_RATE / DataModel.Permillion.MILLION)) + cityLevelBonus;

            // Four entries in food, wood, stone, gold order; IsOverResources reads them by type,
            // not by position.
            rewards = new List<PreBattleDetailDialog.Reward>()
            { 
                new PreBattleDetailDialog.Reward(GameElementType.food, "item-food-1", npcResourceFood),
                new PreBattleDetailDialog.Reward(GameElementType.wood, "item-wood-1", npcResourceWoood),
                new PreBattleDetailDialog.Reward(GameElementType.stone, "item-stone-1", npcResourceStone),
                new PreBattleDetailDialog.Reward(GameElementType.gold, "item-gold-1", npcResourceGold)
            };
        }
        else
        {
            rewards = new List<PreBattleDetailDialog.Reward>()
            { 
                new PreBattleDetailDialog.Reward(GameElementType.food, "item-food-1", reward.food),
                new PreBattleDetailDialog.Reward(GameElementType.wood, "item-wood-1", reward.wood),
                new PreBattleDetailDialog.Reward(GameElementType.stone, "item-stone-1", reward.stone),
                new PreBattleDetailDialog.Reward(GameElementType.gold, "item-gold-1", reward.gold)
            };
        }

        // 各表示リセット＆アニメーションの初期化
        InitBattle();
    }

    /// <summary>
    /// Order matters here. battleType is set before SetDisplayData and SetBackgroundImage read it,
    /// and mapMaster before SetMapObject. HideObject runs before the per-type buttons are turned
    /// back on. RefreshBoostItemSaleEffect comes last because it does nothing while the boost
    /// button is inactive and HideObject disposes its effect.
    /// </summary>
    void InitCampaignBattle(ICampaignLevel level, BattleMapMaster mapMaster, bool isEvent)
    {
        // エフェクトを暗転用パネルの上にしてポップアップが上になるように
        fadeOutPanel.depth = DefaultFadeOutDepth;
        soldierEmptyAnimationList.Clear();
        dominanceEvaluateAnimationList.Clear();

        // キャンペーンレベルをアサイン
        battleType = BattleType.campaign;
        campaignLevel = level;
        this.mapMaster = mapMaster;
        this.isEvent = isEvent;
        isAllianceDominance = false;

        // 確認ダイアログ
        isShowResoucesAlert = true;
        isShowSoldierAlert = true;
        isShowExpEventNearEndAlert = true;
        isShowExpEventEndAlert = true;
        isShowResourceNotConsumeEventEndAlert = true;
        isShowResourceNotConsumeEventNearEndAlert = true;
        isEventFinishDialogClose = false;
        isReturnRoot = true;
        isDominanceEventTermAlert = false;
        isResult = false;
        myAllianceDominanceRank = 0;
        enemyAllianceDominanceRank = 0;

        // 初期化
        selectedBoostItem.Clear();

        //エフェクトと同様のオブジェクトを生成
        SetMapObject();

        // 背景のセット
        SetBackgroundImage();

        // 各表示セット
        SetDisplayData();

        // 各表示非表示＆アニメーションの初期化
        InitAnimation();

        // 表示オブジェクト初期化
        HideObject();
        startButtonRoot.SetActive(true);
        startButtonCollider.enabled = true;
        startButtonLabel.FontSize = UILabelAOE.FontSizeType.BattleLarge;
        victoryConditionButton.SetActive(true);
        armyChangeButton.SetActive(true);
        boostItemSelectButton.SetActive(true);

        RefreshBoostItemSaleEffect();
    }

    /// <summary>
    /// Same order as the campaign Init, plus the rob button and timer label. The timer flags are
    /// reset last, so LateUpdate starts watching the rob time again.
    /// </summary>
    void InitBattleRob()
    {
        // エフェクトを暗転用パネルの上にしてポップアップが上になるように
        fadeOutPanel.depth = DefaultFadeOutDepth;
        soldierEmptyAnimationList.Clear();
        dominanceEvaluateAnimationList.Clear();

        // キャンペーンレベルをアサイン
        battleType = BattleType.rob;
        campaignLevel = null;
        isAllianceDominance = false;

        // 確認ダイアログ
        isShowResoucesAlert = true;
        isShowSoldierAlert = true;
        isShowExpEventNearEndAlert = true;
        isShowExpEventEndAlert = true;
        isShowResourceNotConsumeEventEndAlert = true;
        isShowResourceNotConsumeEventNearEndAlert = true;
        isEventFinishDialogClose = false;
        isReturnRoot = true;
        isDominanceEventTermAlert = false;
        isResult = false;
        myAllianceDominanceRank = 0;
        enemyAllianceDominanceRank = 0;

        // 初期化
        selectedBoostItem.Clear();
        mapMaster = Model.Instance.D.BattleRobService.SelectedMap;

        //エフェクトと同様のオブジェクトを生成
        SetMapObject();

        // 背景のセット
        SetBackgroundImage();

        // 各表示セット
        SetDisplayData();

        // 各表示非表示＆アニメーションの初期化
        InitAnimation();

        // 表示オブジェクト初期化
        HideObject();
        startButtonRoot.SetActive(true);
        startButtonCollider.enabled = true;
        startButtonLabel.FontSize = UILabelAOE.FontSizeType.BattleLarge;
        armyChangeButton.SetActive(true);
        battleRobButtonContent.SetActive(true);
        battleRobLabelContent.SetActive(true);
        boostItemSelectButton.SetActive(true);
        RefreshBoostItemSaleEffect();

        // 時限監視のための初期化
        checkTimeUpRob = false;
        isSurrender = false;
    }

    /// <summary>
    /// Also records whether an alliance dominance is already open, so a later start can notice one
    /// that opened in the meantime.
    /// </summary>
    void InitRevengeBattle(IAllianceRevengeInformation revengeInfo)
    {
        // エフェクトを暗転用パネルの上にしてポップアップが上になるように
        fadeOutPanel.depth = DefaultFadeOutDepth;
        soldierEmptyAnimationList.Clear();
        dominanceEvaluateAnimationList.Clear();

        battleType = BattleType.revenge;
        this.revengeInfo = revengeInfo;
        isAllianceDominance = false;

        // 確認ダイアログ
        isShowResoucesAlert = true;
        isShowSoldierAlert = true;
        isShowExpEventNearEndAlert = true;
        isShowExpEventEndAlert = true;
        isShowResourceNotConsumeEventEndAlert = true;
        isShowResourceNotConsumeEventNearEndAlert = true;
        isEventFinishDialogClose = false;
        isReturnRoot = true;
        isDominanceEventTermAlert = false;
        isResult = false;
        myAllianceDominanceRank = 0;
        enemyAllianceDominanceRank = 0;

        // 初期化
        selectedBoostItem.Clear();
        IDominanceService dominanceService = Model.Instance.D.DominanceService;
        // Captured at screen build; CheckDominanceOpenState treats a later change to open as a
        // reason to refresh and leave.
        isOpenAllianceDominance = dominanceService.IsOpen && dominanceService.Dominance.IsAllianceDominance;
        mapMaster = Model.Instance.D.AllianceService.SelectedMap;

        //エフェクトと同様のオブジェクトを生成
        SetMapObject();

        // 背景のセット
        SetBackgroundImage();

        // 各表示セット
        SetDisplayData();

        // 各表示非表示＆アニメーションの初期化
        InitAnimation();

        // 表示オブジェクト初期化
        HideObject();
        startButtonRoot.SetActive(true);
        startButtonLabel.FontSize = UILabelAOE.FontSizeType.BattleLarge;
        startButtonCollider.enabled = true;
        armyChangeButton.SetActive(true);
        boostItemSelectButton.SetActive(true);

        RefreshBoostItemSaleEffect();
    }

    /// <summary>
    /// Chronicle battles never show the resource-not-consumed warnings and reset the chronicle
    /// near-end flag so its warning can appear once.
    /// </summary>
    void InitChronicleBattle(IChronicleScenario scenario)
    {
        // エフェクトを暗転用パネルの上にしてポップアップが上になるように
        fadeOutPanel.depth = DefaultFadeOutDepth;
        soldierEmptyAnimationList.Clear();
        dominanceEvaluateAnimationList.Clear();

        battleType = BattleType.chronicle;
        chronicleScenario = scenario;
        mapMaster = scenario.Map;
        isAllianceDominance = false;
        
        // 確認ダイアログ
        isShowResoucesAlert = true;
        isShowSoldierAlert = true;
        isShowExpEventNearEndAlert = true;
        isShowExpEventEndAlert = true;
        isShowResourceNotConsumeEventEndAlert = false;
        isShowResourceNotConsumeEventNearEndAlert = false;
        isEventFinishDialogClose = false;
        isAlreadyShowChronicleAlert = false;
        isReturnRoot = true;
        isDominanceEventTermAlert = false;
        isResult = false;
        myAllianceDominanceRank = 0;
        enemyAllianceDominanceRank = 0;

        // 初期化
        selectedBoostItem.Clear();

        //エフェクトと同様のオブジェクトを生成
        SetMapObject();

        // 背景のセット
        SetBackgroundImage();

        // 各表示セット
        SetDisplayData();

        // 各表示非表示＆アニメーションの初期化
        InitAnimation();

        // 表示オブジェクト初期化
        HideObject();
        startButtonRoot.SetActive(true);
        startButtonCollider.enabled = true;
        startButtonLabel.FontSize = UILabelAOE.FontSizeType.BattleLarge;
        victoryConditionButton.SetActive(true);
        armyChangeButton.SetActive(true);
        boostItemSelectButton.SetActive(true);

        RefreshBoostItemSaleEffect();
    }

    /// <summary>
    /// Dominance battles turn on the event-term warning and take ranks from the service and from
    /// the caller. Ranks are shown only while the event is open, and the evaluation banner is set
    /// up last.
    /// </summary>
    void InitDominanceBattle(int enemyId, int enemyRank, long revengeId = 0)
    {
        // エフェクトを暗転用パネルの上にしてポップアップが上になるように
        fadeOutPanel.depth = DefaultFadeOutDepth;
        soldierEmptyAnimationList.Clear();
        dominanceEvaluateAnimationList.Clear();

        // 勢力値計算用データセットアップ
        battleType = BattleType.dominance;
        campaignLevel = null;

        // 確認ダイアログ
        isShowResoucesAlert = true;
        isShowSoldierAlert = true;
        isShowExpEventNearEndAlert = true;
        isShowExpEventEndAlert = true;
        isShowResourceNotConsumeEventEndAlert = false;
        isShowResourceNotConsumeEventNearEndAlert = false;
        isEventFinishDialogClose = false;
        isReturnRoot = true;
        isDominanceEventTermAlert = true;
        isResult = false;

        // 初期化
        dominanceEnemyId = enemyId;
        selectedBoostItem.Clear();
        mapMaster = Model.Instance.D.DominanceService.DominanceData.SelectedMap;

        IDominanceService service = Model.Instance.D.DominanceService;
        isAllianceDominance = service.Dominance.IsAllianceDominance;
        // My rank is the total ranking from the dominance data; the enemy rank comes from the
        // caller, and both feed ValidatePointUp through SetDisplayData.
        myAllianceDominanceRank = service.DominanceData.GetRank(DominanceRankingAwardType.total);
        enemyAllianceDominanceRank = enemyRank;
        allianceDominanceRevengeId = revengeId;

        //エフェクトと同様のオブジェクトを生成
        SetMapObject();

        // 背景のセット
        SetBackgroundImage();

        // 各表示セット
        SetDisplayData();

        // 各表示非表示＆アニメーションの初期化
        InitAnimation();

        // 表示オブジェクト初期化
        HideObject();
        startButtonRoot.SetActive(true);
        startButtonCollider.enabled = true;
        startButtonLabel.FontSize = UILabelAOE.FontSizeType.BattleLarge;
        armyChangeButton.SetActive(true);
        boostItemSelectButton.SetActive(true);

        RefreshBoostItemSaleEffect();

        // ギルド邸開催中なら順位表示
        if (service.IsOpen)
        {
            // Rank 0 shows as four dashes; for example, rank 3 shows as 3.
            dominancePlayerRankingLabel.text = myAllianceDominanceRank == 0 ? "----" : myAllianceDominanceRank.ToString();
            dominanceEnemyRankingLabel.text = enemyRank == 0 ? "----" : enemyRank.ToString();
            dominancePlayerRanking.SetActive(true);
            dominanceEnemyRanking.SetActive(true);
        }

        // ポイントアップなどの勢力値評価表示
        SetupDominanceEvaluatingBanner();
    }

    /// <summary>
    /// Arena battles start by countdown, not by tap: the start collider is off and the label shows
    /// the remaining seconds. The resource, soldier and experience warnings start off.
    /// </summary>
    void InitArenaBattle(Func<bool> battleStartCallback)
    {
        // エフェクトを暗転用パネルの上にしてポップアップが上になるように
        fadeOutPanel.depth = SyncBattleFadeOutDepth;
        soldierEmptyAnimationList.Clear();
        dominanceEvaluateAnimationList.Clear();

        battleType = BattleType.sync_arena;
        campaignLevel = null;

        // 確認ダイアログ
        isShowResoucesAlert = false;
        isShowSoldierAlert = false;
        isShowExpEventNearEndAlert = false;
        isShowExpEventEndAlert = false;
        isShowResourceNotConsumeEventEndAlert = true;
        isShowResourceNotConsumeEventNearEndAlert = true;
        isEventFinishDialogClose = false;
        isReturnRoot = true;
        isDominanceEventTermAlert = false;
        isResult = false;
        onSyncBattleStart = battleStartCallback;

        // 初期化
        selectedBoostItem.Clear();
        mapMaster = BattleCondition.SelectedMap;

        //エフェクトと同様のオブジェクトを生成
        SetMapObject();

        // 背景のセット
        SetBackgroundImage();

        // 各表示セット
        SetDisplayData();

        // 各表示非表示＆アニメーションの初期化
        InitAnimation();

        // 表示オブジェクト初期化
        IArenaPersonInfo arenaInfo = Model.Instance.D.ArenaBattleService.ArenaInfo;
        // The title format depends on the arena battle type, and any type not listed falls back to
        // the normal title. The class name is formatted into the chosen text.
        bool normal = arenaInfo.ArenaBattleType == ArenaBattleType.normal;
        string titleFormat;
        switch (arenaInfo.ArenaBattleType)
        {
            case ArenaBattleType.rank_up:
                // 名声戦
                titleFormat = DMUtility.GetDicMappedString("ARENA_BATTLE_DATA_CHECK_TITLE_PROMOTE");
                break;

            case ArenaBattleType.rank_down:
                // 名声防衛戦
                titleFormat = DMUtility.GetDicMappedString("ARENA_BATTLE_DATA_CHECK_TITLE_DEMOTE");
                break;

            default:
            case ArenaBattleType.normal:
                titleFormat = DMUtility.GetDicMappedString("ARENA_BATTLE_DATA_CHECK_TITLE");
                break;
        }
        Name = String.Format(titleFormat, arenaInfo.ClassName);

        HideObject();
        // The sync start panel appears only in normal matches; rank-up and rank-down matches show
        // the promotion counter instead.
        syncStartRoot.SetActive(normal);
        startButtonRoot.SetActive(true);
        startButtonCollider.enabled = false;
        startButtonLabel.FontSize = UILabelAOE.FontSizeType.ExtraExtraLarge;
        // Countdown length; UpdateSyncStartRemainingTime starts the battle when it reaches zero.
        syncStartRemainingSeconds = 11.5f;

        rttIcon.gameObject.SetActive(true);
        rttIcon.Setup();
        
        promotionCount.gameObject.SetActive(!normal);
        promotionCountText.text = String.Format(
            DMUtility.GetDicMappedString("ARENA_BATTLE_DATA_CHECK_COUNTER"), arenaInfo.ClassChangeMatchRemainedBattleCount);
        // The indicator gets the total and won class-change matches; the label above shows the
        // remaining count.
        promotionIndicator.Setup(arenaInfo.ClassChangeMatchBattleCount, arenaInfo.ClassChangeMatchWinCount);

        // GM装飾設定
        playerGmDecoration.gameObject.SetActive(arenaInfo.IsGrandMaster);
        // The enemy decoration follows the rival arena info held by SyncBattleService.
        EnemyGmDecoration.gameObject.SetActive(Model.Instance.D.SyncBattleService.RivalArenaInfo.IsGrandMaster);
    }

    /// <summary>
    /// Same countdown setup as the arena battle, but with a fixed title, the sync start panel
    /// always shown and no promotion counter.
    /// </summary>
    void InitFriendBattle(Func<bool> battleStartCallback)
    {
        // エフェクトを暗転用パネルの上にしてポップアップが上になるように
        fadeOutPanel.depth = SyncBattleFadeOutDepth;
        soldierEmptyAnimationList.Clear();
        dominanceEvaluateAnimationList.Clear();

        battleType = BattleType.sync_friend;
        campaignLevel = null;

        // 確認ダイアログ
        isShowResoucesAlert = false;
        isShowSoldierAlert = false;
        isShowExpEventNearEndAlert = false;
        isShowExpEventEndAlert = false;
        isShowResourceNotConsumeEventEndAlert = false;
        isShowResourceNotConsumeEventNearEndAlert = false;
        isEventFinishDialogClose = false;
        isReturnRoot = true;
        isDominanceEventTermAlert = false;
        isResult = false;
        onSyncBattleStart = battleStartCallback;

        // 初期化
        selectedBoostItem.Clear();
        mapMaster = BattleCondition.SelectedMap;

        //エフェクトと同様のオブジェクトを生成
        SetMapObject();

        // 背景のセット
        SetBackgroundImage();

        // 各表示セット
        SetDisplayData();

        // 各表示非表示＆アニメーションの初期化
        InitAnimation();

        // 表示オブジェクト初期化
        Name = DMUtility.GetDicMappedString("CHAT_ALLIANCE_FRIEND_BATTLE");

        HideObject();
        syncStartRoot.SetActive(true);
        startButtonRoot.SetActive(true);
        startButtonCollider.enabled = false;
        startButtonLabel.FontSize = UILabelAOE.FontSizeType.ExtraExtraLarge;
        syncStartRemainingSeconds = 11.5f;

        promotionCount.gameObject.SetActive(false);

        rttIcon.gameObject.SetActive(true);
        rttIcon.Setup();

        // GM装飾設定
        IArenaBattleService arenaBattleService = Model.Instance.D.ArenaBattleService;
        IArenaPersonInfo arenaInfo = arenaBattleService.ArenaInfo;
        playerGmDecoration.gameObject.SetActive(arenaInfo.IsGrandMaster);
        EnemyGmDecoration.gameObject.SetActive(Model.Instance.D.SyncBattleService.RivalArenaInfo.IsGrandMaster);
    }

    /// <summary>
    /// 同期戦（フレンドバトル）の結果画面の初期化
    /// </summary>
    void InitFriendBattleResult(ISyncBattleResult result)
    {
        // エフェクトを暗転用パネルの上にしてポップアップが上になるように
        fadeOutPanel.depth = DefaultFadeOutDepth;
        // This view is a result, not a start: it reads both players from the result and never
        // loads a map object.
        soldierEmptyAnimationList.Clear();
        dominanceEvaluateAnimationList.Clear();

        // 勢力値計算用データセットアップ
        battleType = BattleType.sync_friend;
        campaignLevel = null;
        isAllianceDominance = false;

        // 確認ダイアログ
        isShowResoucesAlert = false;
        isShowSoldierAlert = false;
        isShowExpEventNearEndAlert = false;
        isShowExpEventEndAlert = false;
        isShowResourceNotConsumeEventEndAlert = false;
        isShowResourceNotConsumeEventNearEndAlert = false;
        isEventFinishDialogClose = false;
        isReturnRoot = true;
        isDominanceEventTermAlert = false;
        isAlreadyShowAllianceDominanceTermAlert = false;
        // isResult makes isSyncBattle false, so the countdown, the comment feature and the sync
        // start path stay off, and the header gets the close button. The first player is drawn on
        // the left and the second on the right.
        isResult = true;

        // 初期化
        selectedBoostItem.Clear();
        var myInfo = result.FirstPlayer;
        var enemyInfo = result.SecondPlayer;

        // 背景のセット
        SetBackgroundImage(enemyInfo.CivilizationID);

        // 各表示セット
        SetDisplayData(myInfo, enemyInfo);

        // 各表示非表示＆アニメーションの初期化
        InitAnimation(true);

        // 表示オブジェクト初期化
        Name = DMUtility.GetDicMappedString("CHAT_ALLIANCE_FRIEND_BATTLE_RESULT");

        HideObject();
        // No start button here; SetupResult shows win, lose or draw marks instead.
        startButtonRoot.SetActive(false);
        SetupResult(myInfo.FinishType, enemyInfo.FinishType);

        // GM装飾設定
        playerGmDecoration.gameObject.SetActive(myInfo.IsGrandMaster);
        EnemyGmDecoration.gameObject.SetActive(enemyInfo.IsGrandMaster);
    }

    /// <summary>
    /// Second half of InitAsyncBattle. The map comes from BattleService.SelectedMap, set during the
    /// asynchronous preload, and the rest follows the same order as the other Init methods.
    /// </summary>
    void InitBattle()
    {
        // エフェクトを暗転用パネルの上にしてポップアップが上になるように
        fadeOutPanel.depth = DefaultFadeOutDepth;
        mapMaster = Model.Instance.D.BattleService.SelectedMap;

        //エフェクトと同様のオブジェクトを生成
        SetMapObject();

        // 背景のセット
        SetBackgroundImage();

        // 各表示セット
        SetDisplayData();

        // 各表示非表示＆アニメーションの初期化
        InitAnimation();

        // 表示オブジェクト初期化
        HideObject();
        startButtonRoot.SetActive(true);
        startButtonCollider.enabled = true;
        startButtonLabel.FontSize = UILabelAOE.FontSizeType.BattleLarge;
        armyChangeButton.SetActive(true);
        boostItemSelectButton.SetActive(true);

        RefreshBoostItemSaleEffect();
    }

    void HideObject()
    {
        // Turns every optional element off so each Init method enables only what its type needs.
        // It also disposes the sale effect, so that effect has to be created again afterwards.
        armyChangeButton.SetActive(false);
        battleRobButtonContent.SetActive(false);
        dominanceEvaluatedContent.SetActive(false);
        battleRobLabelContent.SetActive(false);
        victoryConditionButton.SetActive(false);
        dominancePlayerRanking.SetActive(false);
        dominanceEnemyRanking.SetActive(false);
        syncStartRoot.SetActive(false);
        boostItemSelectButton.SetActive(false);
        goBoostSelectedItem.SetActive(false);
        rttIcon.gameObject.SetActive(false);
        promotionCount.gameObject.SetActive(false);
        playerGmDecoration.gameObject.SetActive(false);
        EnemyGmDecoration.gameObject.SetActive(false);
        resultRoot.SetActive(false);
        // ブーストアイテム節約イベントエフェクトを破棄する
        if (efBoostItemSale != null)
        {
            efBoostItemSale.Dispose();
            efBoostItemSale = null;
        }
    }

    /// <summary>
    /// バトルにおける初期設定。
    /// </summary>
    void InitAnimation(bool skip = false)
    {
        // 既存のエフェクトを破棄
        ResetEffect();

        // エフェクト再生
        animationState = BattlePreparationScreen.AnimationState.In;
        // Fresh effect wrappers are made each time after ResetEffect stopped the old ones, and the
        // state stays In until OnDeckBattleInAnimationEnd. With skip, both effects jump to their
        // end and no sound plays; the result view uses this.
        commonEffect = new AlreadyExistEffect(gameObject);
        commonEffect.IsAutoDisable = false;
        commonEffect.SetLoopCount(0);
        commonEffect.Play("BattleIn");
        contentsEffect = new AlreadyExistEffect(contentsNode);
        contentsEffect.IsAutoDisable = false;
        contentsEffect.Play("ContentsBattleIn");

        // オールスキップ
        if (skip)
        {
            commonEffect.Skip();
            contentsEffect.Skip();
            return;
        }

        // 効果音
        SoundManager.Instance.PlaySE("Play_SE_BATTLE_SETUP");
    }

    void SetDisplayData()
    {
        var myArmy = BattleCondition.MyArmy;
        var enemyArmy = BattleCondition.EnemyArmy;

        // Shows the summary decks with the detail hidden and draws the boost bar, then initializes
        // both decks for the battle type. Dominance uses the alliance display types for the
        // summary during an alliance dominance, but always the plain dominance types for the
        // detail. The fallback branch covers campaign battles and alone gives the enemy detail the
        // campaign level. It ends by arming allowStartBattle.
        isShowingDetail = false;

        playerDeck.gameObject.SetActive(true);
        enemyDeck.gameObject.SetActive(true);

        playerDeckDetail.gameObject.SetActive(false);
        enemyDeckDetail.gameObject.SetActive(false);

        SetBoostStatus();

        if (isAsyncBattle)
        {
            playerDeck.Initialize(myArmy, BattlePreparationDisplayType.AsyncPlayer, 0, false);
            enemyDeck.Initialize(enemyArmy, BattlePreparationDisplayType.AsyncEnemy, 0, false);

            playerDeckDetail.Initialize(myArmy, BattlePreparationDisplayType.AsyncPlayer, null);
            enemyDeckDetail.Initialize(enemyArmy, BattlePreparationDisplayType.AsyncEnemy, null);
        }
        else if (isBattleRob)
        {
            playerDeck.Initialize(myArmy, BattlePreparationDisplayType.RobPlayer, 0, false);
            enemyDeck.Initialize(enemyArmy, BattlePreparationDisplayType.RobEnemy, 0, false);

            playerDeckDetail.Initialize(myArmy, BattlePreparationDisplayType.RobPlayer, null);
            enemyDeckDetail.Initialize(enemyArmy, BattlePreparationDisplayType.RobEnemy, null);
        }
        else if (isRevenge)
        {
            playerDeck.Initialize(myArmy, BattlePreparationDisplayType.RevengePlayer, 0, false);
            enemyDeck.Initialize(enemyArmy, BattlePreparationDisplayType.RevengeEnemy, 0, false);

            playerDeckDetail.Initialize(myArmy, BattlePreparationDisplayType.RevengePlayer, null);
            enemyDeckDetail.Initialize(enemyArmy, BattlePreparationDisplayType.RevengeEnemy, null);
        }
        else if (isChronicle)
        {
            playerDeck.Initialize(myArmy, BattlePreparationDisplayType.ChroniclePlayer, 0, false);
            enemyDeck.Initialize(enemyArmy, BattlePreparationDisplayType.ChronicleEnemy, 0, false);

            playerDeckDetail.Initialize(myArmy, BattlePreparationDisplayType.ChroniclePlayer, null);
            enemyDeckDetail.Initialize(enemyArmy, BattlePreparationDisplayType.ChronicleEnemy, null);
        }
        else if (isDominance)
        {
            var myTitleType = BattlePreparationDisplayType.DominancePlayer;
            var enemyTitleType = BattlePreparationDisplayType.DominanceEnemy;
            if (isAllianceDominance)
            {
                myTitleType = BattlePreparationDisplayType.AllianceDominancePlayer;
                enemyTitleType = BattlePreparationDisplayType.AllianceDominanceEnemy;
            }

            playerDeck.Initialize(myArmy, myTitleType, myAllianceDominanceRank, false);
            // The enemy summary deck's last argument flags a point-up target; see ValidatePointUp.
            bool pointUp = ValidatePointUp(myAllianceDominanceRank, enemyAllianceDominanceRank);
            enemyDeck.Initialize(enemyArmy, enemyTitleType, enemyAllianceDominanceRank, pointUp);

            playerDeckDetail.Initialize(myArmy, BattlePreparationDisplayType.DominancePlayer, null);
            enemyDeckDetail.Initialize(enemyArmy, BattlePreparationDisplayType.DominanceEnemy, null);
        }
        else if (isSyncBattle)
        {
            playerDeck.Initialize(myArmy, BattlePreparationDisplayType.SyncPlayer, 0, false);
            enemyDeck.Initialize(enemyArmy, BattlePreparationDisplayType.SyncEnemy, 0, false);

            playerDeckDetail.Initialize(myArmy, BattlePreparationDisplayType.SyncPlayer, null);
            enemyDeckDetail.Initialize(enemyArmy, BattlePreparationDisplayType.SyncEnemy, null);
        }
        else
        {
            playerDeck.Initialize(myArmy, BattlePreparationDisplayType.CampaignPlayer, 0, false);
            enemyDeck.Initialize(enemyArmy, BattlePreparationDisplayType.CampaignEnemy, 0, false);

            playerDeckDetail.Initialize(myArmy, BattlePreparationDisplayType.CampaignPlayer, null);
            enemyDeckDetail.Initialize(enemyArmy, BattlePreparationDisplayType.CampaignEnemy, campaignLevel);
        }

        if (enableComment)
        {
            // Messages use the second root, while the list opened in OnCommentSelect uses the
            // first.
            InstantMessageManager.Initialize(instantMessageRoots[1]);
            instantMessageButton.isEnabled = true;
        }

        instantMessageDispItemRoot.SetActive(enableComment);

        allowStartBattle = true;
    }

    void SetDisplayData(ISyncBattleResultPerson leftPlayer, ISyncBattleResultPerson rightPlayer)
    {
        // Result-view variant. It builds both decks from the result persons, always hides the
        // comment feature and leaves allowStartBattle untouched.
        isShowingDetail = false;

        playerDeck.gameObject.SetActive(true);
        enemyDeck.gameObject.SetActive(true);

        playerDeckDetail.gameObject.SetActive(false);
        enemyDeckDetail.gameObject.SetActive(false);

        instantMessageDispItemRoot.SetActive(false);
        SetBoostStatus();

        playerDeck.Initialize(leftPlayer, BattlePreparationDisplayType.SyncResultLeftPlayer);
        enemyDeck.Initialize(rightPlayer, BattlePreparationDisplayType.SyncResultRightPlayer);

        playerDeckDetail.Initialize(leftPlayer.Army, BattlePreparationDisplayType.SyncResultLeftPlayer, null);
        enemyDeckDetail.Initialize(rightPlayer.Army, BattlePreparationDisplayType.SyncResultRightPlayer, null);
    }

    /// <summary>
    /// 勢力値ポイントアップ対象かどうか
    /// </summary>
    bool ValidatePointUp(int myAllianceRank, int enemyAllianceRank)
    {
        // 同盟対抗制覇のリベンジ戦はポイントアップ
        if (allianceDominanceRevengeId > 0)
        {
            return true;
        }

        // Ranks use 0 for unranked, and a smaller number is a higher place. Example: my rank 5
        // against enemy rank 2 counts when the coefficient is above MILLION, while 5 against 8
        // does not. An unranked player against a ranked enemy needs only that coefficient, and an
        // unranked enemy never counts unless it is a revenge.
        if (myAllianceRank > 0 && enemyAllianceRank > 0)
        {
            // 自分より順位が高く、高順位補正が適用されるならポイントアップ
            if (enemyAllianceRank < myAllianceRank
                && Model.Instance.D.Constant.ALLIANCE_DOMINANCE_SCORE_HIGHER_RANK_COEFFICIENT > Permillion.MILLION)
            {
                return true;
            }
        }
        else if (myAllianceRank == 0 && enemyAllianceRank > 0)
        {
            // 誰とも対戦していないなら高順位補正剥奪状態でないならポイントアップ
            if (Model.Instance.D.Constant.ALLIANCE_DOMINANCE_SCORE_HIGHER_RANK_COEFFICIENT > Permillion.MILLION)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// ギルド邸のブーストアイテムを使用可能かどうか
    /// </summary>
    bool ValidateCanBuyBoostItem()
    {
        // Outside dominance battles every boost item is allowed. In dominance battles they are
        // refused while the event is closed, and for an alliance dominance revenge while the
        // revenge status does not allow battle.
        if (!canUseEventBoostItem)
        {
            return true;
        }

        if (isDominance)
        {
            IDominanceService dominanceService = Model.Instance.D.DominanceService;

            // ブーストアイテム切り替えは勢力値のタイミングで使えるようにする
            if (!dominanceService.IsOpen)
            {
                return false;
            }
            // 対抗制覇のリベンジ戦はリベンジクールタイム中のみ可能
            else if (dominanceService.Dominance.IsAllianceDominance && allianceDominanceRevengeId > 0)
            {
                if (!Model.Instance.D.AllianceService.CanRevengeBattleStatus)
                {
                    return false;
                }
            }
        }

        return true;
    }

    /// <summary>
    /// 勢力値勝敗ポイント演出初期設定
    /// </summary>
    void SetupDominanceEvaluatingBanner()
    {
        // The banner shows only for dominance battles whose evaluation list already holds a chain
        // when this runs; it then adds one more blink for the light icon. The icon name differs
        // for alliance dominance.
        if (isDominance && dominanceEvaluateAnimationList.Count > 0)
        {
            dominanceEvaluateBannerIcon.spriteName = isAllianceDominance ? "icon-point-dominance-alliance" : "icon-point-dominance";
            dominanceEvaluatedContent.SetActive(true);
            SetupDominanceEvaluateAnimation(dominanceEvaluatePointUpIconLight);
        }
        else
        {
            dominanceEvaluatedContent.SetActive(false);
        }
    }

    void SetBackgroundImage()
    {
        // Chronicle uses the scenario's background, rob a fixed texture, and the rest a background
        // per enemy civilization; only that last branch sets the smoke texture. Asynchronous-type
        // and sync battles read the army's Civ, campaign battles the first hero's civilization.
        // Arena matches other than normal use the arena texture.
        if (isChronicle)
        {
            Texture2D chronicleBg = LoadBackgroundHelper.Get(chronicleScenario.BackgroundGraphic, Daughters.CategoryEnum.PreBattle);
            background.mainTexture = chronicleBg;
            background.Compute();
        }
        else if (isBattleRob)
        {
            // 略奪戦背景ファイル取得
            var battleRobBg = LoadTextureHelper.Get("ui-background.unity3d|bg-window-defense-battle", Daughters.CategoryEnum.PreBattle);
            background.mainTexture = battleRobBg;
            background.Compute();
        }
        else
        {
            int civ;
            if (IsAsyncBattleType || isSyncBattle)
            {
                civ = BattleCondition.EnemyArmy.Civ;
            }
            else
            {
                civ = BattleCondition.EnemyArmy[0].hero.CivilizationMId;
            }

            Texture2D bg;
            // 闘技場のクラスアップ以外は専用の背景
            if (isSyncArena && Model.Instance.D.ArenaBattleService.ArenaInfo.ArenaBattleType != ArenaBattleType.normal)
            {
                bg = LoadTextureHelper.Get("ui-background.unity3d|bg-window-arena", Daughters.CategoryEnum.PreBattle);
            }
            else
            {
                bg = LoadBackgroundHelper.Get(civ, Daughters.CategoryEnum.PreBattle);
            }
            background.mainTexture = bg;
            background.Compute();
            Texture2D smokeTexture = ResourceManager.Get<Texture2D>("ui-bg-smoke.unity3d|ui-bg-smoke", Daughters.CategoryEnum.PreBattle);
            smoke.mainTexture = smokeTexture;
        }
    }

    void SetBackgroundImage(int civilziationID)
    {
        // Result-view background by civilization id, loaded under this node's Category rather than
        // the pre-battle one.
        Texture2D bg = LoadBackgroundHelper.Get(civilziationID, Category);
        background.mainTexture = bg;
        background.Compute();
    }

    void SetMapObject()
    {
        // Clears earlier registrations, then registers each direct child of the map prefab by
        // name, position and rotation. The preload commands load this map object beforehand.
        BattleMapObjectPlacement.ClearObject();

        //マップオブジェクト読み込み
        var mapObject = LoadMapObjectHelper.Get(mapMaster.map_object, Daughters.CategoryEnum.PreBattle);

        foreach (Transform child in mapObject.transform)
        {
            BattleMapObjectPlacement.RegisterMapObject(child.name, child.position, child.rotation);
        }
    }

    void SetupResult(BattleFinishType leftFinishType, BattleFinishType rightFinishType)
    {
        resultRoot.SetActive(true);

        // A draw needs both sides to be Draw. Example: Win on the left and Lose on the right shows
        // the left win and right lose marks. Draw against Win shows both result panels but no mark
        // on the left.
        drawObject.SetActive(leftFinishType == BattleFinishType.Draw && rightFinishType == BattleFinishType.Draw);
        
        leftResultObject.SetActive(!drawObject.activeSelf);
        leftWinObject.SetActive(leftFinishType == BattleFinishType.Win);
        leftLoseObject.SetActive(leftFinishType == BattleFinishType.Lose);

        rightResultObject.SetActive(!drawObject.activeSelf);
        rightWinObject.SetActive(rightFinishType == BattleFinishType.Win);
        rightLoseObject.SetActive(rightFinishType == BattleFinishType.Lose);
    }

    void SetBoostStatus()
    {
        // Each grid holds five items; grid i covers items i*5 to i*5+4. Example: seven items use
        // the two-line background, fill grid 0 with items 0 to 4 and grid 1 with items 5 and 6,
        // and hide the last three slots. Five items use one line and hide grid 1. Slots beyond
        // boostSelectedItems are skipped.
        if (selectedBoostItem == null || selectedBoostItem.Count == 0)
        {
            goBoostSelectedItem.SetActive(false);
            return;
        }

        goBoostSelectedItem.SetActive(true);
        backgroundOneLine.cachedGameObject.SetActive(OneGridBoostItemNum >= selectedBoostItem.Count);
        backgroundTwoLines.cachedGameObject.SetActive(OneGridBoostItemNum < selectedBoostItem.Count);

        for (int i = 0, iEnd = boostSelectedItemGrids.Length; i < iEnd; i++)
        {
            int startNo = i * OneGridBoostItemNum;
            for (int j = startNo, jEnd = startNo + OneGridBoostItemNum; j < jEnd; j++)
            {
                if (j < boostSelectedItems.Length)
                {
                    BoostItemCtrl item = boostSelectedItems[j];

                    if (j < selectedBoostItem.Count)
                    {
                        IMyItem itemData = selectedBoostItem[j];
                        item.Setup(itemData.Atlas, Daughters.CategoryEnum.PreBattle, itemData.Graphic);
                        item.gameObject.SetActive(true);
                    }
                    else
                    {
                        item.gameObject.SetActive(false);
                    }
                }
            }

            // グリッドリポジション
            if (startNo < selectedBoostItem.Count)
            {
                boostSelectedItemGrids[i].gameObject.SetActive(true);
                boostSelectedItemGrids[i].Reposition(); 
            }
            else
            {
                boostSelectedItemGrids[i].gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// ブーストアイテム節約イベント開催中、ブーストアイテム適応なら演出開始・修正
    /// </summary>
    void RefreshBoostItemSaleEffect()
    {
        // Does nothing while the boost button is hidden. During a boost sale the belt effect is
        // created once, anchored to the button, set to depth 100 with its inner panel at 53, and
        // its highlight replays on each call. Without a sale it is disposed.
        if (!boostItemSelectButton.activeSelf)
        {
            return;
        }
        bool exsistsEvent = Model.Instance.D.ItemService.ExistSaleBattleBoostItem();
        if (exsistsEvent)
        {
            if (efBoostItemSale == null)
            {
                efBoostItemSale = new Effect("Tmp/effect/ValueAnim/BoostSaleBelt", Daughters.CategoryEnum.PreBattle);
                efBoostItemSale.Spawn(
                    boostItemSelectButton.transform,
                    new List<NGUIToolsAOE.AnchorSetting>()
                    {
                        new NGUIToolsAOE.AnchorSetting(boostItemSelectButton.transform, NGUIToolsAOE.AnchorSlot.Right, NGUIToolsAOE.AnchorValue.Right, 0),
                        new NGUIToolsAOE.AnchorSetting(boostItemSelectButton.transform, NGUIToolsAOE.AnchorSlot.Left, NGUIToolsAOE.AnchorValue.Left, -7),
                        new NGUIToolsAOE.AnchorSetting(boostItemSelectButton.transform, NGUIToolsAOE.AnchorSlot.Top, NGUIToolsAOE.AnchorValue.Top, 10),
                        new NGUIToolsAOE.AnchorSetting(boostItemSelectButton.transform, NGUIToolsAOE.AnchorSlot.Bottom, NGUIToolsAOE.AnchorValue.Top, -22),
                    }
                );
            }
            // パレットグラフィック以下
            efBoostItemSale.SetDepth(100);
            UIPanel efPanel = efBoostItemSale.Target.GetComponentInChildren<UIPanel>();
            efPanel.depth = 53;
            efBoostItemSale.Play("Highlight");
        }
        else
        {
            if (efBoostItemSale != null)
            {
                efBoostItemSale.Dispose();
            }
            efBoostItemSale = null;
        }
    }
    
    /// <summary>
    /// デッキの変更に従って表示を更新する
    /// </summary>
    void RefreshDeckData()
    {
        IBattleService service = Model.Instance.D.BattleService;
        // Rebuilds the player's army data from the new deck before the screen is redrawn.
        service.SetUpMyArmyData();
        RefreshScreen();
    }

    /// <summary>
    /// 戦闘開始
    /// </summary>
    void StartBattle()
    {
        // Sends the start request for the current type with the selected boost item ids. Each
        // command reports success to OnBattleStartHandler and maps its errors to the handlers
        // above, using empty actions where nothing is shown. Sync comments are closed first: the
        // button is disabled, the list hidden and the manager disposed.
        if (enableComment)
        {
            instantMessageButton.isEnabled = false;
            InstantMessageList.Hide();
            InstantMessageManager.Instance.Dispose();
        }

        // 戦闘区分ごとに、処理を分岐
        if (isAsyncBattle)
        {
            // 通信: 非同期戦開始
            UISceneManager.Instance.ProcessLoadingIndicatorCommand(new AsyncBattleStartCommand(asyncEnemyId, isAsyncNpcBattle, selectedBoostItemIds, OnBattleStartHandler, () => { }, () => { EventRestrictedBattleErrorHandler(0); }), null, true);
        }
        else if (isBattleRob)
        {
            // 通信: 略奪戦開始
            UISceneManager.Instance.ProcessLoadingIndicatorCommand(new BattleRobStartCommand(selectedBoostItemIds, OnBattleStartHandler, () => { }, () => { }, () => { EventRestrictedBattleErrorHandler(0); }), null, true);
        }
        else if (isRevenge)
        {
            // 通信: リベンジバトル開始
            UISceneManager.Instance.ProcessLoadingIndicatorCommand(new RevengeBattleStartCommand(revengeInfo, selectedBoostItemIds, OnBattleStartHandler, () => { }, RevengeAnotherPlayerErrorHandler, RevengeTimeoutErrorHandler, () => { EventRestrictedBattleErrorHandler(0); }, NotInAllianceErrorHandler), null, true);
        }
        else if (isChronicle)
        {
            // 通信: 周想録開始
            UISceneManager.Instance.ProcessLoadingIndicatorCommand(new ChronicleBattleStartCommand(chronicleScenario, selectedBoostItemIds, OnBattleStartHandler, ChronicleFinishedErrorHandler, () => { }, () => { EventRestrictedBattleErrorHandler(0); }), null, true);
        }
        else if (isDominance)
        {
            // 通信：勢力値
            UISceneManager.Instance.ProcessLoadingIndicatorCommand(new DominanceBattleStartCommand(dominanceEnemyId, selectedBoostItemIds, allianceDominanceRevengeId, OnBattleStartHandler, () => { }, () => { EventRestrictedBattleErrorHandler(0); }, DominanceEventNotInTermErrorHandler, RevengeTimeoutErrorHandler, RevengeAnotherPlayerErrorHandler, NotInAllianceErrorHandler), null, true);
        }
        else if (isSyncBattle)
        {
            // Sync battles make no server request here; the command only loads the war background
            // and reports success, and the scene change later calls onSyncBattleStart.
            UISceneManager.Instance.ProcessLoadingIndicatorCommand(new SyncBattleStartCommand(OnBattleStartHandler), null, true);
        }
        else
        {
            // 通信: キャンペーンバトル開始
            UISceneManager.Instance.ProcessLoadingIndicatorCommand(new CampaignBattleStartCommand(campaignLevel, isEvent, selectedBoostItemIds, OnBattleStartHandler, EventFinishedErrorHandler, () => { }, () => { EventRestrictedBattleErrorHandler(0); }), null, true);
        }
    }

    /// <summary>
    /// Effectのリセット
    /// </summary>
    void ResetEffect()
    {
        if (commonEffect != null)
        {
            // Stops and drops the common and contents effects and disposes the sale effect;
            // InitAnimation and OnUnspawn both rely on this.
            commonEffect.Stop();
            commonEffect = null;
        }
        if (contentsEffect != null)
        {
            contentsEffect.Stop();
            contentsEffect = null;
        }

        // ブーストアイテム節約イベントエフェクトをココで破棄する
        if (efBoostItemSale != null)
        {
            efBoostItemSale.Dispose();
            efBoostItemSale = null;
        }
    }

    /// <summary>
    /// 略奪戦リザルト画面への移行
    /// </summary>
    void ShowRobResult(OtherPerson person)
    {
        // checkTimeUpRob tells the result screen whether the raid expired or was given up; the
        // result passed is a plain Lose.
        BattleRobLoseResultScreen.Show(
            checkTimeUpRob,
            person,
            new BattleResults(null, BattleFinishType.Lose, null, null, 0, 0, null),
            Daughters.CategoryEnum.Home,
            () =>
            {
                // The raid is over: its button goes, as at the time-up on Home.
                HomeTopUI.Instance.HideBattleRobButton();
                UISceneManager.Instance.RemoveUntilRoot();
            }
        );
    }

    /// <summary>
    /// リソースが不足しているか
    /// </summary>
    /// <returns>不足しているならtrue</returns>
    bool IsOverResources()
    {
        // Free room is capacity minus current stock for each resource. The battle's reward is
        // checked against that room, and the method returns true when it does not fit. Example:
        // capacity food 1000 and stock 900 leave 100 of room, against which a food reward of 150
        // is checked.
        IPlayerService player = Model.Instance.D.PlayerService;
        ResourceSet capacity = Model.Instance.D.City.Capacity;
        ResourceSet differ = capacity - new ResourceSet(player.Food, player.Wood, player.Stone, player.Gold);
        ResourceSet reward = new ResourceSet(0, 0, 0, 0);

        // 戦闘区分ごとの報酬を取得
        if (isAsyncBattle)
        {
            var food = 0;
            var wood = 0;
            var stone = 0;
            var gold = 0;
            // If a type appears more than once, the last entry wins, because each case assigns
            // rather than adds.
            for (int i = 0, iEnd = rewards.Count; i < iEnd; i++)
            {
                switch (rewards[i].Type)
                {
                    case GameElementType.food:
                        food = rewards[i].Amount;
                        break;
                    case GameElementType.wood:
                        wood = rewards[i].Amount;
                        break;
                    case GameElementType.stone:
                        stone = rewards[i].Amount;
                        break;
                    case GameElementType.gold:
                        gold = rewards[i].Amount;
                        break;
                }
            }
            reward = new ResourceSet(food, wood, stone, gold);
        }
        else if (isBattleRob)
        {
            reward = Model.Instance.D.BattleRobService.GetLootResourceSet();
        }
        else if (isRevenge)
        {
            reward = Model.Instance.D.AllianceService.GetRevengeResourceSet();
        }
        else if (isDominance)
        {
            IDominanceService service = Model.Instance.D.DominanceService;
            // Dominance rewards count only while the event is open; otherwise the reward stays
            // zero.
            if (service.IsOpen)
            {
                reward = service.DominanceData.GetRevengeResourceSet();
            }
        }
        else if (isSyncBattle)
        {
            // -> 何もしていない状態を維持
        }
        else
        {
            IList<ICampaignReward> rewardList;
            if (isChronicle)
            {
                rewardList = chronicleScenario.Rewards;
            }
            else
            {
                rewardList = campaignLevel.Rewards;
            }

            var food = 0;
            var wood = 0;
            var stone = 0;
            var gold = 0;
            // Campaign and chronicle rewards are read by element type in the same way; the last
            // entry of a type wins.
            for (int i = 0, iEnd = rewardList.Count; i < iEnd; i++)
            {
                switch (rewardList[i].ElementType)
                {
                    case GameElementType.food:
                        food = rewardList[i].Amount;
                        break;
                    case GameElementType.wood:
                        wood = rewardList[i].Amount;
                        break;
                    case GameElementType.stone:
                        stone = rewardList[i].Amount;
                        break;
                    case GameElementType.gold:
                        gold = rewardList[i].Amount;
                        break;
                }
            }
            reward = new ResourceSet(food, wood, stone, gold);
        }

        var isEnough = differ.IsEnough(reward);
        return !isEnough;
    }

    bool CheckDominanceOpenState()
    {
        // Returns false when it showed a dialog or started a refresh. Asynchronous tutorials
        // always pass. An asynchronous battle during an open dominance is blocked every time, or
        // confirmed once when the event is an alliance dominance.
        if (Model.Instance.D.BattleService.IsAsyncBattleTutorial)
        {
            return true;
        }

        if (isAsyncBattle)
        {
            IDominanceService dominanceService = Model.Instance.D.DominanceService;
            if (dominanceService.IsOpen)
            {
                if (dominanceService.Dominance.IsAllianceDominance)
                {
                    if (!isAlreadyShowAllianceDominanceTermAlert)
                    {
                        AsyncBattleAllianceDominanceInTermErrorHandler();
                        isAlreadyShowAllianceDominanceTermAlert = true;
                        return false;
                    }
                }
                else
                {
                    AsyncBattleDominanceInTermErrorHandler();
                    return false;
                }
            }
        }
        else if (isRevenge)
        {
            IDominanceService service = Model.Instance.D.DominanceService;
            // If an alliance dominance opened after InitRevengeBattle and the revenge has a rival
            // alliance, the data is refreshed and ShowAllianceDominanceOpen then sends the player
            // to the root.
            if (service.IsOpen && service.Dominance.IsAllianceDominance)
            {
                if (!isOpenAllianceDominance && revengeInfo.RivalAlliance != null)
                {
                    service.RefreshDominanceData(ShowAllianceDominanceOpen);
                    return false;
                }
            }
        }
        // 勢力値戦の時のみのチェック
        else if (isDominance)
        {
            IDominanceService dominanceService = Model.Instance.D.DominanceService;
            if (!dominanceService.IsOpen)
            {
                DominanceEventNotInTermErrorHandler();
                return false;
            }
            // An alliance dominance revenge is refused while the revenge status does not allow
            // battle. Otherwise the first start may show one of two timing warnings;
            // isDominanceEventTermAlert is then false and neither shows again.
            if (dominanceService.Dominance.IsAllianceDominance && allianceDominanceRevengeId > 0 && ! Model.Instance.D.AllianceService.CanRevengeBattleStatus)
            {
                RevengeAnotherPlayerErrorHandler();
                return false;
            }
            else if (isDominanceEventTermAlert)
            {
                // 集計まで残り時間がギリギリなら次へ
                if (dominanceService.Dominance.EventRemainingSeconds < Model.Instance.D.Constant.DOMINANCE_END_WARNING_MINUTES * 60)
                {
                    // ワーニングを表示しない
                    isDominanceEventTermAlert = false;

                    // The constant is in minutes and the remaining time in seconds. Example: with
                    // a 10-minute setting the threshold is 600 seconds, so 540 seconds left
                    // triggers this warning.
                    UICommonDialog.Show(
                        DMUtility.GetDicMappedString("DOMINANCE_ERROR_EVENT_TOTALIZATION_BEFORE_BATTLE_DIALOG_DES"),
                        UICommonDialog.ButtonStyle.Positive,
                        DMUtility.GetDicMappedString("DOMINANCE_ERROR_EVENT_TOTALIZATION_BEFORE_BATTLE_DIALOG_OK"),
                        null,
                        true);
                    return false;
                }
                // 次の報酬発生まで残り時間がギリギリなら次へ
                else if (dominanceService.Dominance.DailyRewardRemainingSeconds < Model.Instance.D.Constant.DOMINANCE_DAILY_REWARD_RESET_WARNING_MINUTES * 60)
                {
                    // ワーニングを表示しない
                    isDominanceEventTermAlert = false;

                    // Checked only when the event end is not close; the daily reward reset uses
                    // its own minute setting.
                    UICommonDialog.Show(
                        DMUtility.GetDicMappedString("DOMINANCE_ERROR_REWARD_RESET_BEFORE_BATTLE_DIALOG_DES"),
                        UICommonDialog.ButtonStyle.Positive,
                        DMUtility.GetDicMappedString("DOMINANCE_ERROR_REWARD_RESET_BEFORE_BATTLE_DIALOG_OK"),
                        null,
                        true);
                    return false;
                }
            }
        }

        return true;
    }

    /// <summary>
    /// ダイアログを遷移完了後に開く
    /// </summary>
    IEnumerator WaitCloseDialog(Action callback)
    {
        // Waits 0.2 seconds before running the callback, giving the closing dialog time to leave.
        yield return new WaitForSeconds(0.2f);
        callback();
    }

    IEnumerator WaitForCheckBattleRestricted(bool isRestricted, int remainTime)
    {
        // One frame passes before the indicator stops. A restricted battle shows the restriction
        // dialog with the remaining time and stops; otherwise another frame passes before the
        // checks run.
        yield return null;
        UISceneManager.StopIndicator();
        if (isRestricted)
        {
            EventRestrictedBattleErrorHandler(remainTime);
            yield break;
        }
        yield return null;
        PrepareBattleStart();
    }
    #endregion

    #region Command
    /// <summary>
    /// 非同期戦開始プリロード・コマンド
    /// </summary>
    class AsyncBattlePreloadCommand : ILoadingIndicatorCommand
    {
        /// <summary>
        /// Each load adds one to required before it starts, and its completion adds one to count;
        /// isDone is their equality. Loads started inside the rival-info callback raise required
        /// before that callback's own count increment, so isDone cannot turn true between them.
        /// </summary>
        int required = 0;
        int count = 0;

        int enemyId;

        public AsyncBattlePreloadCommand(int enemyId)
        {
            this.enemyId = enemyId;
        }

        public bool isDone
        {
            get
            {
                return required == count;
            }
        }

        public void Process()
        {
            required++;
            // The rival info must arrive first, because the background, hero sprites and map
            // object all depend on the armies and map it sets.
            Model.Instance.D.BattleService.LoadRivalInfo(enemyId, () =>
            {
                LoadBackgroundImage();
                LoadHeroSprites();
                LoadMapObject();

                count++;
            });

            required++;
            LoadThumbnailHelper.Load(() => { count++; });
            required++;
            LoadSoldierThumbnailHelper.Load(() => { count++; });

            // An asset already held is reserved and skipped, so it adds nothing to wait for.
            if (!ResourceManager.ReserveIfContains("ui-bg-smoke.unity3d|ui-bg-smoke"))
            {
                required++;
                ResourceManager.AddLoadRequest<Texture2D>("ui-bg-smoke.unity3d|ui-bg-smoke", Daughters.PriorityEnum.Asynchronous, Daughters.LifeTimeEnum.OnLevelChange, (type, name) => 
                {
                    count++;
                });
            }

            if (!ResourceManager.ReserveIfContains("Tmp/effect/ValueAnim/BoostSaleBelt"))
            {
                required++;
                ResourceManager.AddLoadRequest("Tmp/effect/ValueAnim/BoostSaleBelt", Daughters.PriorityEnum.Asynchronous, Daughters.LifeTimeEnum.OnLevelChange, (type, name) =>
                {
                    count++;
                });
            }
        }

        /// <summary>
        /// 文明ごとの背景画像ロード
        /// </summary>
        void LoadBackgroundImage()
        {
            required++;
            // Runs after rival info has arrived, so EnemyArmy and its Civ are set.
            ActiveArmy ene = BattleCondition.EnemyArmy;
            LoadBackgroundHelper.Load(ene.Civ, () => { count++; });
        }

        /// <summary>
        /// ヒーローのスプライトをロード
        /// </summary>
        void LoadHeroSprites()
        {
            // Only the first hero of each army gets its sprite loaded.
            ActiveArmy mine = BattleCondition.MyArmy;
            IHero hero0Mine = mine[0].hero;
            ActiveArmy ene = BattleCondition.EnemyArmy;
            IHero hero0Ene = ene[0].hero;

            required++;
            LoadHeroSpriteHelper.Load(hero0Mine.SpriteName, () => { count++; });
            required++;
            LoadHeroSpriteHelper.Load(hero0Ene.SpriteName, () => { count++; });
        }

        /// <summary>
        /// マップオブジェクト取得
        /// </summary>
        void LoadMapObject()
        {
            BattleMapMaster mapMaster = Model.Instance.D.BattleService.SelectedMap;
            required++;
            LoadMapObjectHelper.Load(mapMaster.map_object, () => { count++; });
        }
    }

    /// <summary>
    /// キャンペーン戦開始プリロード・コマンド
    /// </summary>
    class CampaignBattlePreloadCommand : ILoadingIndicatorCommand
    {
        /// <summary>
        /// Same counting scheme as the asynchronous preload, with no server request.
        /// </summary>
        int required = 0;
        int count = 0;

        ICampaignLevel level;
        int mapNo;

        public CampaignBattlePreloadCommand(ICampaignLevel level, int mapNo)
        {
            this.level = level;
            this.mapNo = mapNo;
        }

        public bool isDone
        {
            get
            {
                return required == count;
            }
        }

        public void Process()
        {
            // 敵情報を設定
            BattleCondition.Initialize();
            Model.Instance.D.CampaignService.SetUpDeckData(level);

            ActiveArmy mine = BattleCondition.MyArmy;
            IHero hero0Mine = mine[0].hero;
            ActiveArmy ene = BattleCondition.EnemyArmy;
            IHero hero0Ene = ene[0].hero;

            // 文明ごとの背景
            required++;
            LoadBackgroundHelper.Load(hero0Ene.CivilizationMId, () => { count++; });

            required++;
            LoadHeroSpriteHelper.Load(hero0Mine.SpriteName, () => { count++; });
            required++;
            LoadHeroSpriteHelper.Load(hero0Ene.SpriteName, () => { count++; });
            required++;
            LoadThumbnailHelper.Load(() => { count++; });
            required++;
            LoadSoldierThumbnailHelper.Load(() => { count++; });
            required++;
            LoadMapObjectHelper.Load(mapNo, () => { count++; });

            if (!ResourceManager.ReserveIfContains("ui-bg-smoke.unity3d|ui-bg-smoke"))
            {
                required++;
                ResourceManager.AddLoadRequest<Texture2D>("ui-bg-smoke.unity3d|ui-bg-smoke", Daughters.PriorityEnum.Asynchronous, Daughters.LifeTimeEnum.OnLevelChange, (type, name) =>
                {
                    count++;
                });
            }
            if (!ResourceManager.ReserveIfContains("Tmp/effect/ValueAnim/BoostSaleBelt"))
            {
                required++;
                ResourceManager.AddLoadRequest("Tmp/effect/ValueAnim/BoostSaleBelt", Daughters.PriorityEnum.Asynchronous, Daughters.LifeTimeEnum.OnLevelChange, (type, name) =>
                {
                    count++;
                });
            }
        }
    }

    /// <summary>
    /// 略奪戦整理プリロード・コマンド
    /// </summary>
    class BattleRobPreloadCommand : ILoadingIndicatorCommand
    {
        /// <summary>
        /// Same counting scheme as the asynchronous preload; the request goes to BattleRobService.
        /// </summary>
        int required = 0;
        int count = 0;

        public BattleRobPreloadCommand()
        {
        }

        public bool isDone
        {
            get
            {
                return required == count;
            }
        }

        public void Process()
        {
            // 通信
            required++;
            // Background, sprites and map wait for the rival info, as in the asynchronous preload.
            Model.Instance.D.BattleRobService.LoadRivalInfo(() =>
            {
                LoadBackgroundImage();
                LoadHeroSprites();
                LoadMapObject();

                count++;
            });

            required++;
            LoadThumbnailHelper.Load(() => { count++; });
            required++;
            LoadSoldierThumbnailHelper.Load(() => { count++; });

            if (!ResourceManager.ReserveIfContains("ui-bg-smoke.unity3d|ui-bg-smoke"))
            {
                required++;
                ResourceManager.AddLoadRequest<Texture2D>("ui-bg-smoke.unity3d|ui-bg-smoke", Daughters.PriorityEnum.Asynchronous, Daughters.LifeTimeEnum.OnLevelChange, (type, name) =>
                {
                    count++;
                });
            }
            if (!ResourceManager.ReserveIfContains("Tmp/effect/ValueAnim/BoostSaleBelt"))
            {
                required++;
                ResourceManager.AddLoadRequest("Tmp/effect/ValueAnim/BoostSaleBelt", Daughters.PriorityEnum.Asynchronous, Daughters.LifeTimeEnum.OnLevelChange, (type, name) =>
                {
                    count++;
                });
            }
        }

        /// <summary>
        /// 略奪戦用背景画像をロードする
        /// </summary>
        void LoadBackgroundImage()
        {
            // The rob background is fixed, and it is requested only when it is not already held.
            if (!ResourceManager.ReserveIfContains("ui-background.unity3d|bg-window-defense-battle"))
            {
                required++;
                LoadTextureHelper.Load("ui-background.unity3d|bg-window-defense-battle", () => { count++; });
            }
        }

        /// <summary>
        /// ヒーローのスプライトをロード
        /// </summary>
        void LoadHeroSprites()
        {
            ActiveArmy mine = BattleCondition.MyArmy;
            IHero hero0Mine = mine[0].hero;
            ActiveArmy ene = BattleCondition.EnemyArmy;
            IHero hero0Ene = ene[0].hero;

            required++;
            LoadHeroSpriteHelper.Load(hero0Mine.SpriteName, () => { count++; });
            required++;
            LoadHeroSpriteHelper.Load(hero0Ene.SpriteName, () => { count++; });
        }

        /// <summary>
        /// マップオブジェクト取得
        /// </summary>
        void LoadMapObject()
        {
            BattleMapMaster mapMaster = Model.Instance.D.BattleRobService.SelectedMap;
            required++;
            LoadMapObjectHelper.Load(mapMaster.map_object, () => { count++; });
        }
    }

    /// <summary>
    /// リベンジバトル開始プリロード・コマンド
    /// </summary>
    class RevengePreloadCommand : ILoadingIndicatorCommand
    {
        /// <summary>
        /// Same counting scheme; the request loads revenge info by id.
        /// </summary>
        int required = 0;
        int count = 0;

        long revengeId;

        public RevengePreloadCommand(long revengeId)
        {
            this.revengeId = revengeId;
        }

        public bool isDone
        {
            get
            {
                return required == count;
            }
        }

        public void Process()
        {
            required++;
            // The nested loads use the revenge's enemy army and AllianceService.SelectedMap, both
            // set by this request.
            Model.Instance.D.AllianceService.LoadRevengeInfo(revengeId, () =>
            {
                LoadBackgroundImage();
                LoadHeroSprites();
                LoadMapObject();

                count++;
            });

            required++;
            LoadThumbnailHelper.Load(() => { count++; });
            required++;
            LoadSoldierThumbnailHelper.Load(() => { count++; });

            if (!ResourceManager.ReserveIfContains("ui-bg-smoke.unity3d|ui-bg-smoke"))
            {
                required++;
                ResourceManager.AddLoadRequest<Texture2D>("ui-bg-smoke.unity3d|ui-bg-smoke", Daughters.PriorityEnum.Asynchronous, Daughters.LifeTimeEnum.OnLevelChange, (type, name) =>
                {
                    count++;
                });
            }
            if (!ResourceManager.ReserveIfContains("Tmp/effect/ValueAnim/BoostSaleBelt"))
            {
                required++;
                ResourceManager.AddLoadRequest("Tmp/effect/ValueAnim/BoostSaleBelt", Daughters.PriorityEnum.Asynchronous, Daughters.LifeTimeEnum.OnLevelChange, (type, name) =>
                {
                    count++;
                });
            }
        }

        /// <summary>
        /// 文明ごとの背景画像ロード
        /// </summary>
        void LoadBackgroundImage()
        {
            required++;
            ActiveArmy ene = BattleCondition.EnemyArmy;
            LoadBackgroundHelper.Load(ene.Civ, () => { count++; });
        }

        /// <summary>
        /// ヒーローのスプライトをロード
        /// </summary>
        void LoadHeroSprites()
        {
            ActiveArmy mine = BattleCondition.MyArmy;
            IHero hero0Mine = mine[0].hero;
            ActiveArmy ene = BattleCondition.EnemyArmy;
            IHero hero0Ene = ene[0].hero;
            
            required++;
            LoadHeroSpriteHelper.Load(hero0Mine.SpriteName, () => { count++; });
            required++;
            LoadHeroSpriteHelper.Load(hero0Ene.SpriteName, () => { count++; });
        }

        /// <summary>
        /// マップオブジェクト取得
        /// </summary>
        void LoadMapObject()
        {
            BattleMapMaster mapMaster = Model.Instance.D.AllianceService.SelectedMap;
            required++;
            LoadMapObjectHelper.Load(mapMaster.map_object, () => { count++; });
        }
    }

    /// <summary>
    /// 周想録戦開始プリロード・コマンド
    /// </summary>
    class ChronicleBattlePreloadCommand : ILoadingIndicatorCommand
    {
        /// <summary>
        /// Same counting scheme as the campaign preload, with the scenario driving the deck and the
        /// background.
        /// </summary>
        int required = 0;
        int count = 0;

        IChronicleScenario scenario;

        public ChronicleBattlePreloadCommand(IChronicleScenario scenario)
        {
            this.scenario = scenario;
        }

        public bool isDone
        {
            get
            {
                return required == count;
            }
        }

        public void Process()
        {
            // 敵情報を設定
            BattleCondition.Initialize();
            Model.Instance.D.ChronicleService.SetUpDeckData(scenario);

            ActiveArmy mine = BattleCondition.MyArmy;
            IHero hero0Mine = mine[0].hero;
            ActiveArmy ene = BattleCondition.EnemyArmy;
            IHero hero0Ene = ene[0].hero;

            // 文明ごとの背景
            required++;
            // The background comes from the scenario's graphic rather than a civilization,
            // matching SetBackgroundImage's chronicle branch.
            LoadBackgroundHelper.Load(scenario.BackgroundGraphic, () => { count++; });

            required++;
            LoadHeroSpriteHelper.Load(hero0Mine.SpriteName, () => { count++; });
            required++;
            LoadHeroSpriteHelper.Load(hero0Ene.SpriteName, () => { count++; });
            required++;
            LoadThumbnailHelper.Load(() => { count++; });
            required++;
            LoadSoldierThumbnailHelper.Load(() => { count++; });
            required++;
            // Loads by the scenario's map object number, which SetMapObject later fetches.
            LoadMapObjectHelper.Load(scenario.Map.map_object, () => { count++; });

            if (!ResourceManager.ReserveIfContains("ui-bg-smoke.unity3d|ui-bg-smoke"))
            {
                required++;
                ResourceManager.AddLoadRequest<Texture2D>("ui-bg-smoke.unity3d|ui-bg-smoke", Daughters.PriorityEnum.Asynchronous, Daughters.LifeTimeEnum.OnLevelChange, (type, name) =>
                {
                    count++;
                });
            }
            if (!ResourceManager.ReserveIfContains("Tmp/effect/ValueAnim/BoostSaleBelt"))
            {
                required++;
                ResourceManager.AddLoadRequest("Tmp/effect/ValueAnim/BoostSaleBelt", Daughters.PriorityEnum.Asynchronous, Daughters.LifeTimeEnum.OnLevelChange, (type, name) =>
                {
                    count++;
                });
            }
        }
    }

    /// <summary>
    /// Preload for synchronous battles. It makes no request, because BattleCondition already holds
    /// both armies and the map. It also loads an extra effect when the arena info shows at least
    /// one class-change win.
    /// </summary>
    class SyncBattlePreloadCommand : ILoadingIndicatorCommand
    {
        int required = 0;
        int count = 0;

        BattleType battleType;

        public SyncBattlePreloadCommand(BattleType battleType)
        {
            this.battleType = battleType;
        }

        public bool isDone
        {
            get
            {
                return required == count;
            }
        }

        public void Process()
        {
            // 通信なし
            LoadBackgroundImage();
            LoadHeroSprites();
            LoadMapObject();

            required++;
            LoadThumbnailHelper.Load(() => { count++; });
            required++;
            LoadSoldierThumbnailHelper.Load(() => { count++; });

            if (!ResourceManager.ReserveIfContains("ui-bg-smoke.unity3d|ui-bg-smoke"))
            {
                required++;
                ResourceManager.AddLoadRequest<Texture2D>("ui-bg-smoke.unity3d|ui-bg-smoke", Daughters.PriorityEnum.Asynchronous, Daughters.LifeTimeEnum.OnLevelChange, (type, name) =>
                {
                    count++;
                });
            }
            if (!ResourceManager.ReserveIfContains("Tmp/effect/ValueAnim/BoostSaleBelt"))
            {
                required++;
                ResourceManager.AddLoadRequest("Tmp/effect/ValueAnim/BoostSaleBelt", Daughters.PriorityEnum.Asynchronous, Daughters.LifeTimeEnum.OnLevelChange, (type, name) =>
                {
                    count++;
                });
            }

            // The extra effect is requested only for a positive win count, and only if it is not
            // already held.
            if (Model.Instance.D.ArenaBattleService.ArenaInfo.ClassChangeMatchWinCount > 0)
            {
                if (!ResourceManager.ReserveIfContains("Effects/Online/online007/online007_prefab"))
                {
                    required++;
                    ResourceManager.AddLoadRequest("Effects/Online/online007/online007_prefab", Daughters.PriorityEnum.Asynchronous, Daughters.LifeTimeEnum.OnLevelChange, (type, name) =>
                    {
                        count++;
                    });
                }
            }
        }

        /// <summary>
        /// 文明ごとの背景画像ロード
        /// </summary>
        void LoadBackgroundImage()
        {
            required++;
            // Mirrors SetBackgroundImage: friend battles and normal arena matches use the enemy
            // civilization, and other arena matches use the arena texture. required is raised
            // once, before either branch.
            if (battleType != BattleType.sync_arena || Model.Instance.D.ArenaBattleService.ArenaInfo.ArenaBattleType == ArenaBattleType.normal)
            {
                ActiveArmy ene = BattleCondition.EnemyArmy;
                LoadBackgroundHelper.Load(ene.Civ, () => { count++; });
            }
            else 
            {
                LoadTextureHelper.Load("ui-background.unity3d|bg-window-arena", () => { count++; });
            }
        }

        /// <summary>
        /// ヒーローのスプライトをロード
        /// </summary>
        void LoadHeroSprites()
        {
            ActiveArmy mine = BattleCondition.MyArmy;
            IHero hero0Mine = mine[0].hero;
            ActiveArmy ene = BattleCondition.EnemyArmy;
            IHero hero0Ene = ene[0].hero;

            required++;
            LoadHeroSpriteHelper.Load(hero0Mine.SpriteName, () => { count++; });
            required++;
            LoadHeroSpriteHelper.Load(hero0Ene.SpriteName, () => { count++; });
        }

        /// <summary>
        /// マップオブジェクト取得
        /// </summary>
        void LoadMapObject()
        {
            BattleMapMaster mapMaster = BattleCondition.SelectedMap;
            required++;
            LoadMapObjectHelper.Load(mapMaster.map_object, () => { count++; });
        }
    }

    /// <summary>
    /// Preload for the result view, taking both players from the result. It loads no map object,
    /// matching InitFriendBattleResult, which never calls SetMapObject.
    /// </summary>
    class SyncBattleResultPreloadCommand : ILoadingIndicatorCommand
    {
        int required = 0;
        int count = 0;

        ISyncBattleResultPerson leftPlayer;
        ISyncBattleResultPerson rightPlayer;

        public SyncBattleResultPreloadCommand(ISyncBattleResult result)
        {
            leftPlayer = result.FirstPlayer;
            rightPlayer = result.SecondPlayer;
        }

        public bool isDone
        {
            get
            {
                return required == count;
            }
        }

        public void Process()
        {
            LoadBackgroundImage();
            LoadHeroSprites();

            required++;
            LoadThumbnailHelper.Load(() => { count++; });
            required++;
            LoadSoldierThumbnailHelper.Load(() => { count++; });

            if (!ResourceManager.ReserveIfContains("ui-bg-smoke.unity3d|ui-bg-smoke"))
            {
                required++;
                ResourceManager.AddLoadRequest<Texture2D>("ui-bg-smoke.unity3d|ui-bg-smoke", Daughters.PriorityEnum.Asynchronous, Daughters.LifeTimeEnum.OnLevelChange, (type, name) =>
                {
                    count++;
                });
            }
            if (!ResourceManager.ReserveIfContains("Tmp/effect/ValueAnim/BoostSaleBelt"))
            {
                required++;
                ResourceManager.AddLoadRequest("Tmp/effect/ValueAnim/BoostSaleBelt", Daughters.PriorityEnum.Asynchronous, Daughters.LifeTimeEnum.OnLevelChange, (type, name) =>
                {
                    count++;
                });
            }
        }

        /// <summary>
        /// 文明ごとの背景画像ロード
        /// </summary>
        void LoadBackgroundImage()
        {
            required++;
            // The background follows the second player's civilization, as InitFriendBattleResult
            // draws it.
            LoadBackgroundHelper.Load(rightPlayer.CivilizationID, () => { count++; });
        }

        /// <summary>
        /// ヒーローのスプライトをロード
        /// </summary>
        void LoadHeroSprites()
        {
            required++;
            // Only the first hero of each result army gets its sprite loaded.
            LoadHeroSpriteHelper.Load(leftPlayer.Army[0].hero.SpriteName, () => { count++; });
            required++;
            LoadHeroSpriteHelper.Load(rightPlayer.Army[0].hero.SpriteName, () => { count++; });
        }
    }

    /// <summary>
    /// 勢力値戦開始プリロード・コマンド
    /// </summary>
    class DominanceBattlePreloadCommand : ILoadingIndicatorCommand
    {
        int required = 0;
        int count = 0;

        int enemyId;
        long revengeId;

        public DominanceBattlePreloadCommand(int enemyId, long revengeId)
        {
            this.enemyId = enemyId;
            this.revengeId = revengeId;
        }

        public bool isDone
        {
            get
            {
                return required == count;
            }
        }

        /// <summary>
        /// Battle data, and the assets that depend on it, load only while the event is open.
        /// Revenge info loads only for a positive revenge id.
        /// </summary>
        public void Process()
        {
            IDominanceService service = Model.Instance.D.DominanceService;
            if (service.IsOpen)
            {
                required++;
                service.DominanceData.BattlePreload(enemyId, () =>
                {
                    LoadBackgroundImage();
                    LoadHeroSprites();
                    LoadMapObject();

                    count++;
                });
            }
            if (revengeId > 0)
            {
                required++;
                Model.Instance.D.AllianceService.LoadRevengeInfoOnly(revengeId, () =>
                {
                    count++;
                });
            }
            
            required++;
            LoadThumbnailHelper.Load(() => { count++; });
            required++;
            LoadSoldierThumbnailHelper.Load(() => { count++; });
        }

        /// <summary>
        /// 文明ごとの背景画像ロード
        /// </summary>
        void LoadBackgroundImage()
        {
            required++;
            ActiveArmy ene = BattleCondition.EnemyArmy;
            LoadBackgroundHelper.Load(ene.Civ, () => { count++; });
        }

        /// <summary>
        /// ヒーローのスプライトをロード
        /// </summary>
        void LoadHeroSprites()
        {
            ActiveArmy mine = BattleCondition.MyArmy;
            IHero hero0Mine = mine[0].hero;
            ActiveArmy ene = BattleCondition.EnemyArmy;
            IHero hero0Ene = ene[0].hero;

            required++;
            LoadHeroSpriteHelper.Load(hero0Mine.SpriteName, () => { count++; });
            required++;
            LoadHeroSpriteHelper.Load(hero0Ene.SpriteName, () => { count++; });
        }

        /// <summary>
        /// マップオブジェクト取得
        /// </summary>
        void LoadMapObject()
        {
            IDominanceService dominanceService = Model.Instance.D.DominanceService;
            if (dominanceService != null)
            {
                BattleMapMaster mapMaster = dominanceService.DominanceData.SelectedMap;
                required++;
                LoadMapObjectHelper.Load(mapMaster.map_object, () => { count++; });
            }
        }
    }

    /// <summary>
    /// 非同期戦開始コマンド
    /// </summary>
    class AsyncBattleStartCommand : ILoadingIndicatorCommand
    {
        /// <summary>
        /// required is two: the war background texture and one server reply. Each reply callback,
        /// success or error, adds one to count and then forwards to the screen.
        /// </summary>
        int required = 2;
        int count = 0;
        int enemyId;
        bool isNpc;
        IList<int> itemMIds;
        Action<bool> onResponse;
        Action onNotEnoughError;
        Action onRestrictedBattleError;

        public AsyncBattleStartCommand(int enemyId, bool isNpc, IList<int> itemMIds, Action<bool> onResponse, Action onNotEnoughError, Action onRestrictedBattleError)
        {
            this.enemyId = enemyId;
            this.isNpc = isNpc;
            this.itemMIds = itemMIds;
            this.onResponse = onResponse;
            this.onNotEnoughError = onNotEnoughError;
            this.onRestrictedBattleError = onRestrictedBattleError;
        }

        public bool isDone
        {
            get
            {
                return required == count;
            }
        }

        public void Process()
        {
            // Once loaded, the texture becomes the loading screen's background.
            LoadTextureHelper.Load("ui-background.unity3d|bg-window-war", () =>
            {
                count++;
                LoadingScreen.BackgroundImage = ResourceManager.Get<Texture2D>("ui-background.unity3d|bg-window-war", Daughters.CategoryEnum.PreBattle);
            });

            // The world map focus is saved before the request is sent.
            Model.Instance.D.CampaignService.SaveLastFocusedWorldMapInfo();
            Model.Instance.D.BattleService.AsyncReportStart(
                enemyId,
                isNpc,
                0,
                itemMIds,
                (success) =>
                {
                    count++;
                    onResponse(success);
                },
                () =>
                {
                    count++;
                    onNotEnoughError();
                },
                () =>
                {
                    count++;
                    onRestrictedBattleError();
                });
        }
    }

    /// <summary>
    /// キャンペーン戦開始コマンド
    /// </summary>
    class CampaignBattleStartCommand : ILoadingIndicatorCommand
    {
        /// <summary>
        /// Same two-part count as the asynchronous start: the texture and one reply from the
        /// level's request.
        /// </summary>
        int required = 2;
        int count = 0;
        ICampaignLevel level;
        bool isEvent;
        IList<int> itemMIds;
        Action<bool> onResponse;
        Action onEventFinishedError;
        Action onNotEnoughError;
        Action onRestrictedBattleError;

        public CampaignBattleStartCommand(ICampaignLevel level, bool isEvent, IList<int> itemMIds, Action<bool> onResponse, Action onEventFinishedError, Action onNotEnoughError, Action onRestrictedBattleError)
        {
            this.level = level;
            this.isEvent = isEvent;
            this.itemMIds = itemMIds;
            this.onResponse = onResponse;
            this.onEventFinishedError = onEventFinishedError;
            this.onNotEnoughError = onNotEnoughError;
            this.onRestrictedBattleError = onRestrictedBattleError;
        }

        public bool isDone
        {
            get
            {
                return required == count;
            }
        }

        public void Process()
        {
            LoadTextureHelper.Load("ui-background.unity3d|bg-window-war", () =>
            {
                count++;
                LoadingScreen.BackgroundImage = ResourceManager.Get<Texture2D>("ui-background.unity3d|bg-window-war", Daughters.CategoryEnum.PreBattle);
            });

            Model.Instance.D.CampaignService.SaveLastFocusedWorldMapInfo();
            // The level sends the request itself, and each of its four outcomes counts once.
            level.BattleStart(isEvent, itemMIds, (success) => { count++; onResponse(success); }, () => { count++; onEventFinishedError(); }, () => { count++; onNotEnoughError(); }, () => { count++; onRestrictedBattleError(); });
        }
    }

    /// <summary>
    /// 略奪戦開始コマンド
    /// </summary>
    class BattleRobStartCommand : ILoadingIndicatorCommand
    {
        /// <summary>
        /// Same two-part count; the request goes through BattleRobService.
        /// </summary>
        int required = 2;
        int count = 0;
        IList<int> itemMIds;
        Action<bool> onResponse;
        Action onBattleRobStartError;
        Action onNotEnoughError;
        Action onRestrictedBattleError;

        public BattleRobStartCommand(IList<int> itemMIds, Action<bool> onResponse, Action onBattleRobStartError, Action onNotEnoughError, Action onRestrictedBattleError)
        {
            this.itemMIds = itemMIds;
            this.onResponse = onResponse;
            this.onBattleRobStartError = onBattleRobStartError;
            this.onNotEnoughError = onNotEnoughError;
            this.onRestrictedBattleError = onRestrictedBattleError;
        }

        public bool isDone
        {
            get
            {
                return required == count;
            }
        }

        public void Process()
        {
            LoadTextureHelper.Load("ui-background.unity3d|bg-window-war", () =>
            {
                count++;
                LoadingScreen.BackgroundImage = ResourceManager.Get<Texture2D>("ui-background.unity3d|bg-window-war", Daughters.CategoryEnum.PreBattle);
            });

            // Rob, revenge and chronicle starts set the focus to the newest campaign scenario
            // before saving the world map focus; asynchronous and campaign starts only save.
            Model.Instance.D.CampaignService.SetFocusNewestCampaignScenario();
            Model.Instance.D.CampaignService.SaveLastFocusedWorldMapInfo();
            Model.Instance.D.BattleRobService.BattleRobReportStart(0, itemMIds, (success) => { count++; onResponse(success); }, () => { count++; onBattleRobStartError(); }, () => { count++; onNotEnoughError(); }, () => { count++; onRestrictedBattleError(); });
        }
    }

    /// <summary>
    /// リベンジバトル開始コマンド
    /// </summary>
    class RevengeBattleStartCommand : ILoadingIndicatorCommand
    {
        /// <summary>
        /// Counted up as each request starts. Every server callback adds to count, then calls the
        /// screen's handler.
        /// </summary>
        int required = 0;
        int count = 0;
        IAllianceRevengeInformation revengeInfo;
        IList<int> itemMIds;
        Action<bool> onResponse;
        Action onNotEnoughError;
        Action onRevengeBattleStartError;
        Action onTimeoutError;
        Action onRestrictedBattleError;
        Action onNotInAllianceError;

        public RevengeBattleStartCommand(IAllianceRevengeInformation revengeInfo, IList<int> itemMIds, Action<bool> onResponse, Action onNotEnoughError, Action onRevengeBattleStartError, Action onTimeoutError, Action onRestrictedBattleError, Action onNotInAllianceError)
        {
            this.revengeInfo = revengeInfo;
            this.itemMIds = itemMIds;
            this.onResponse = onResponse;
            this.onNotEnoughError = onNotEnoughError;
            this.onRevengeBattleStartError = onRevengeBattleStartError;
            this.onTimeoutError = onTimeoutError;
            this.onRestrictedBattleError = onRestrictedBattleError;
            this.onNotInAllianceError = onNotInAllianceError;
        }

        public bool isDone
        {
            get
            {
                return required == count;
            }
        }

        public void Process()
        {
            // required reaches two, once for the texture and once for the server call.
            required++;
            LoadTextureHelper.Load("ui-background.unity3d|bg-window-war", () =>
            {
                count++;
                LoadingScreen.BackgroundImage = ResourceManager.Get<Texture2D>("ui-background.unity3d|bg-window-war", Daughters.CategoryEnum.PreBattle);
            });

            Model.Instance.D.CampaignService.SetFocusNewestCampaignScenario();
            Model.Instance.D.CampaignService.SaveLastFocusedWorldMapInfo();

            required++;
            Model.Instance.D.AllianceService.RevengeReportStart(
                revengeInfo.RevengeId,
                0,
                itemMIds,
                () =>
                {
                    // The success callback reports true, as the service passes no flag here.
                    onResponse(true);
                    count++;
                },
                () => { count++; onNotEnoughError(); },
                () => { count++; onRevengeBattleStartError(); },
                () => { count++; onTimeoutError(); },
                () => { count++; onRestrictedBattleError(); },
                () => { count++; onNotInAllianceError(); });
        }
    }

    /// <summary>
    /// 周想録戦開始コマンド
    /// </summary>
    class ChronicleBattleStartCommand : ILoadingIndicatorCommand
    {
        /// <summary>
        /// Same two-part count; the scenario sends the request itself.
        /// </summary>
        int required = 2;
        int count = 0;

        IChronicleScenario chronicleScenario;
        IList<int> itemMIds;
        Action<bool> onResponse;
        Action onEventFinishedError;
        Action onNotEnoughError;
        Action onRestrictedBattleError;

        public ChronicleBattleStartCommand(IChronicleScenario scenario, IList<int> itemMIds, Action<bool> onResponse, Action onEventFinishedError, Action onNotEnoughError, Action onRestrictedBattleError)
        {
            this.chronicleScenario = scenario;
            this.itemMIds = itemMIds;
            this.onResponse = onResponse;
            this.onEventFinishedError = onEventFinishedError;
            this.onNotEnoughError = onNotEnoughError;
            this.onRestrictedBattleError = onRestrictedBattleError;
        }

        public bool isDone
        {
            get
            {
                return required == count;
            }
        }

        public void Process()
        {
            LoadTextureHelper.Load("ui-background.unity3d|bg-window-war", () =>
            {
                count++;
                LoadingScreen.BackgroundImage = ResourceManager.Get<Texture2D>("ui-background.unity3d|bg-window-war", Daughters.CategoryEnum.PreBattle);
            });

            Model.Instance.D.CampaignService.SetFocusNewestCampaignScenario();
            Model.Instance.D.CampaignService.SaveLastFocusedWorldMapInfo();
            chronicleScenario.BattleStart(itemMIds, (success) => { count++; onResponse(success); }, () => { count++; onEventFinishedError(); }, () => { count++; onNotEnoughError(); }, () => { count++; onRestrictedBattleError(); });
        }
    }

    /// <summary>
    /// 勢力値戦開始コマンド
    /// </summary>
    class DominanceBattleStartCommand : ILoadingIndicatorCommand
    {
        /// <summary>
        /// Same two-part count; the dominance data sends the request, which has seven possible
        /// outcomes, each counted once.
        /// </summary>
        int required = 2;
        int count = 0;
        int enemyId;
        long revengeId;
        IList<int> itemMIds;
        Action<bool> onResponse;
        Action onNotEnoughError;
        Action onRestrictedBattleError;
        Action onNotInTermError;
        Action onRevengeTimeOver;
        Action onRevengeNotAvailable;
        Action onRevengeNotInAlliance;

        public DominanceBattleStartCommand(int enemyId, IList<int> itemMIds, long revengeId,
            Action<bool> onResponse, Action onNotEnoughError, Action onRestrictedBattleError,
            Action onNotInTermError, Action onRevengeTimeOver, Action onRevengeNotAvailable, Action onRevengeNotInAlliance)
        {
            this.enemyId = enemyId;
            this.itemMIds = itemMIds;
            this.revengeId = revengeId;
            this.onResponse = onResponse;
            this.onNotEnoughError = onNotEnoughError;
            this.onRestrictedBattleError = onRestrictedBattleError;
            this.onNotInTermError = onNotInTermError;
            this.onRevengeTimeOver = onRevengeTimeOver;
            this.onRevengeNotAvailable = onRevengeNotAvailable;
            this.onRevengeNotInAlliance = onRevengeNotInAlliance;
        }

        public bool isDone
        {
            get
            {
                return required == count;
            }
        }

        public void Process()
        {
            LoadTextureHelper.Load("ui-background.unity3d|bg-window-war", () =>
            {
                count++;
                LoadingScreen.BackgroundImage = ResourceManager.Get<Texture2D>("ui-background.unity3d|bg-window-war", Daughters.CategoryEnum.PreBattle);
            });

            IDominanceService service = Model.Instance.D.DominanceService;
            service.DominanceData.BattleStart(
                enemyId,
                0,
                itemMIds,
                revengeId,
                (success) => { count++; onResponse(success); },
                () => { count++; onNotEnoughError(); },
                () => { count++; onRestrictedBattleError(); },
                () => { count++; onNotInTermError(); },
                () => { count++; onRevengeTimeOver(); },
                () => { count++; onRevengeNotAvailable(); },
                () => { count++; onRevengeNotInAlliance(); });
        }
    }

    /// <summary>
    /// Start command for sync battles. required is one, and onResponse(true) runs right after the
    /// war background loads, with no server request.
    /// </summary>
    class SyncBattleStartCommand : ILoadingIndicatorCommand
    {
        int required = 1;
        int count = 0;
        Action<bool> onResponse;

        public SyncBattleStartCommand(Action<bool> onResponse)
        {
            this.onResponse = onResponse;
        }

        public bool isDone
        {
            get
            {
                return required == count;
            }
        }

        public void Process()
        {
            LoadTextureHelper.Load("ui-background.unity3d|bg-window-war", () =>
            {
                count++;
                LoadingScreen.BackgroundImage = ResourceManager.Get<Texture2D>("ui-background.unity3d|bg-window-war", Daughters.CategoryEnum.PreBattle);
                onResponse(true);
            });
        }
    }
    #endregion
}
