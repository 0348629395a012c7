/*
 * Shows the player's alliance profile screen: alliance stats, notification badges, the three
 * newest activity entries and role-dependent controls such as rename, leave and dissolve. The
 * static Show runs PreloadCommand behind a loading indicator, which fetches the alliance, its
 * activity list and the needed assets. It then either shows a guidance dialog or spawns the screen
 * and calls InitAllianceProfile. While the screen is open, OnUpdate re-fetches the activity list
 * about once a minute and redraws through the same InitAllianceProfile and LoadAllianceActivity
 * path. Leaders save pending configuration when the screen closes, because the close button is
 * rerouted through OnSaveChange.
 */
using DataModel;
using Chat;
using Sisters;
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Screen controller; the serialized fields are wired in the AllianceProfile prefab, and everything
/// else is filled from the alliance service each time the profile is (re)initialised.
/// </summary>
public class AllianceProfileCtrl : BasicAllianceWidget
{

    #region プロパティ

    /// <summary>
    /// Container for the unread BBS badge; it is hidden entirely when the count is zero rather than
    /// showing a zero badge.
    /// </summary>
    [SerializeField]
    GameObject unreadBbsObj;
    [SerializeField]
    BadgeCtrl unreadBbsBadge;

    /// <summary>
    /// Shown when new members plus pending join applications add up to more than zero.
    /// </summary>
    [SerializeField]
    GameObject newRequestObj;
    [SerializeField]
    BadgeCtrl newRequestBadge;

    /// <summary>
    /// Shown only while the service reports new revenge entries.
    /// </summary>
    [SerializeField]
    GameObject revengeCountObj;
    [SerializeField]
    BadgeCtrl revengeCountBadge;

    /// <summary>
    /// Parent grid for the spawned activity cells; LoadAllianceActivity repositions it after
    /// respawning.
    /// </summary>
    [SerializeField]
    GameObject activityGrid;

    [SerializeField]
    UISprite countryFlagSprite;
    /// <summary>
    /// Rename text field; it stays hidden until OnRenameClick enables it and is hidden again on
    /// submit or by SetAllianceStatus.
    /// </summary>
    [SerializeField]
    UIInputAOE aoeNameInput;
    /// <summary>
    /// Visible only to the leader; its brightness reflects whether a rename is currently allowed,
    /// not whether it can be pressed.
    /// </summary>
    [SerializeField]
    GameObject reNameButton;

    /// <summary>
    /// Enabled only for the leader; members see the emblem but cannot open the change screen.
    /// </summary>
    [SerializeField]
    UIButtonAOE emblemButton; // エンブレムボタン

    [SerializeField]
    GameObject leaveButton; // 退団ボタン
    [SerializeField]
    GameObject scoutSettingButton; // リクルート設定ボタン
    [SerializeField]
    GameObject memberSettingButton; // メンバー設定（一般）ボタン
    [SerializeField]
    GameObject dissolveButton; // 解散ボタン

    [SerializeField]
    UILabel levelLabel; // アライアンスレベル
    [SerializeField]
    UILabel expLabel; // 経験値
    [SerializeField]
    UILabel memberCountLabel; // メンバー/最大数
    [SerializeField]
    UILabel rankingLabel; // ランキング
    [SerializeField]
    UILabel pointTotalLabel; // 総獲得ポイント
    [SerializeField]
    UILabel pointPossessionLabel; // 所有ポイント
    [SerializeField]
    UILabel leaderLabel; // リーダー
    [SerializeField]
    UILabel allianceNameInfoLabel; // アライアンス名
    [SerializeField]
    UISprite emblemSprite; // エンブレム

    /// <summary>
    /// Shown when a resource-not-consumed event of type All or Async is active.
    /// </summary>
    [SerializeField]
    UISprite resourceNotConsumeEventBadge; //リソース消費なしの通信イベントバッジ

    /// <summary>
    /// Re-read from the preloaded emblem atlas prefab on every LoadAllianceActivity call.
    /// </summary>
    UIAtlas allianceAtlas;
    UIAtlas heroThumbAtlas;
    /// <summary>
    /// Activity cells spawned from the pool; they must be unspawned before the list is cleared, or
    /// pooled objects would leak under the grid.
    /// </summary>
    List<GameObject> activityList = new List<GameObject>();


    #endregion

    #region 変数

    /// <summary>
    /// Frames since the last periodic refresh; OnUpdate fires a refresh whenever this is a multiple
    /// of frameTick.
    /// </summary>
    int frameCount;
    /// <summary>
    /// Refresh period in frames, set in OnAwake to one minute at the target frame rate, e.g. 30 fps
    /// gives 1800 frames.
    /// </summary>
    int frameTick;

    /// <summary>
    /// Cached from the last SetAllianceStatus call; OnSaveChange uses it to decide whether closing
    /// must save configuration first.
    /// </summary>
    private bool isLeader;
    /// <summary>
    /// Latest activity entries; LoadAllianceActivity renders at most the first three, and null is
    /// treated as empty.
    /// </summary>
    private IList<AllianceBbs> bbsList;
    /// <summary>
    /// Set by Show right after spawning so the first OnShowing loads activity cells instead of
    /// doing a refresh.
    /// </summary>
    public bool IsFirstShowing;

    #endregion

    #region オーバーライド

    /// <summary>
    /// Read straight from the service on each access, so it reflects the server cooldown at the
    /// moment of use.
    /// </summary>
    public bool CanRename
    {
        get { return Model.Instance.D.AllianceService.CanRename; }
    }

    public override string Name
    {
        get
        {
            return "ALLIANCE_PROFILE_MAIN_TITLE";
        }
    }

    public override UISceneAttributes Attributes
    {
        get
        {
            return UISceneAttributes.ButtonClose
                | UISceneAttributes.ResourcesUI
                | UISceneAttributes.WeakHeader
                | UISceneAttributes.WeakFrame
                | UISceneAttributes.SubRoot;
        }
    }


    /// <summary>
    /// Static entry point: without an embassy it only shows a guidance dialog and loads nothing;
    /// cleanCache forces a fresh fetch; isFromSubmenu picks between the not-in-alliance error and
    /// the join/found guidance dialog.
    /// </summary>
    public static void Show(Transition transition = null, bool cleanCache = true, bool isFromSubmenu = false)
    {
        if (!Model.Instance.D.AllianceService.HasEmbassy())
        {
            UICommonDialog.Show(DMUtility.GetDicMappedString("ALLIANCE_DIALOG_GUIDANCE_ALLIANCE_DES"), UICommonDialog.ButtonStyle.Positive, DMUtility.GetDicMappedString("ALLIANCE_DIALOG_GUIDANCE_ALLIANCE_OK"));
            return;
        }

        if (cleanCache)
        {
            Model.Instance.D.AllianceService.ClearAllianceCache();
        }

        PreloadCommand loadCommand = new PreloadCommand();
        // The callback runs only after PreloadCommand.isDone, so allianceRes and bbsLists are
        // final by then.
        UISceneManager.Instance.ProcessLoadingIndicatorCommand(loadCommand, new Action(
            () =>
            {
                // A null alliance after preload means the player belongs to no alliance, so the
                // screen is never spawned.
                if (loadCommand.allianceRes == null)
                {
                    if (isFromSubmenu == false)
                    {
                        OnNotInAlliance();
                    }
                    else
                    {
                        // アライアンスに所属していない時に | エンバシーありの場合
                        UICommonDialog.Show(DMUtility.GetDicMappedString("ALLIANCE_DIALOG_GUIDANCE_BUILD_EMBASSY_DES"), UICommonDialog.ButtonStyle.Negative, DMUtility.GetDicMappedString("ALLIANCE_DIALOG_GUIDANCE_BUILD_EMBASSY_CANCEL"),
                                                                                                                        UICommonDialog.ButtonStyle.Neutral, DMUtility.GetDicMappedString("ALLIANCE_DIALOG_GUIDANCE_BUILD_EMBASSY_SEARCH"),
                                                                                                                        UICommonDialog.ButtonStyle.Neutral, DMUtility.GetDicMappedString("ALLIANCE_DIALOG_GUIDANCE_BUILD_EMBASSY_FOUND"),
                                                                                                                        index =>
                                                                                                                        {
                                                                                                                            // Index 1 and 2 are the two neutral buttons (search,
                                                                                                                            // found); index 0 is the cancel button and does
                                                                                                                            // nothing.
                                                                                                                            if (index == 1)
                                                                                                                            {
                                                                                                                                // 参加するアライアンスの検索
                                                                                                                                BasicAllianceListUI.ShowAllianceScoutBoard();
                                                                                                                            }
                                                                                                                            else if (index == 2)
                                                                                                                            {
                                                                                                                                // アライアンス設立画面
                                                                                                                                AllianceEstablishDialog.Show();
                                                                                                                            }
                                                                                                                        });
                    }
                }
                else
                {
                    UISceneManager.Instance.AddScreen("Prefabs/Alliance/AllianceProfile", transition, Daughters.CategoryEnum.Alliance, (go) =>
                    {
                        AllianceProfileCtrl allianceProfileCtrl = go.GetComponent<AllianceProfileCtrl>();
                        // Must be set before the first OnShowing so the screen loads its activity
                        // cells instead of taking the refresh path.
                        allianceProfileCtrl.IsFirstShowing = true;
                        // The background texture was reserved or loaded by PreloadCommand, so this
                        // Get is expected to find it.
                        allianceProfileCtrl.textureBG.mainTexture = ResourceManager.Get<Texture2D>("ui-background.unity3d|bg-window-hero", Daughters.CategoryEnum.Alliance);
                        allianceProfileCtrl.InitAllianceProfile(loadCommand.allianceRes, loadCommand.bbsLists);
                    });
                }
            }), true);
    }

    /// <summary>
    /// Leadership is decided here by comparing the alliance master's ID with the local player ID,
    /// and the result drives which buttons SetAllianceStatus shows. The list is stored for
    /// LoadAllianceActivity, which this method does not call itself.
    /// </summary>
    public void InitAllianceProfile(PrivateAlliance myAlliance, IList<AllianceBbs> list)
    {
        // Labels and buttons are refreshed before bbsList is replaced; callers that need new
        // activity cells call LoadAllianceActivity afterwards.
        SetAllianceStatus(myAlliance, myAlliance.MasterPerson.ID == Model.Instance.D.PlayerService.ID);

        bbsList = list;
        // Brightness only signals the cooldown; pressing the button while it is dim still reaches
        // OnRenameClick, which explains the remaining time.
        reNameButton.GetComponent<UIButtonAOE>().SetBrightnessImmediate(CanRename);
    }

    /// <summary>
    /// アライアンスの基本情報をセットする
    /// </summary>
    /// <param name="alliance"></param>
    public void SetAllianceStatus(PrivateAlliance alliance, bool isLeader)
    {
        this.isLeader = isLeader;

        levelLabel.text = alliance.Level.ToString();
        expLabel.text = string.Format("{0} / {1}", alliance.CurrentExp, alliance.NextExp);
        memberCountLabel.text = string.Format("{0} / {1}", alliance.MemberCount, alliance.MaxMember);
        // A null Rank means the alliance is unranked, shown as a dashed placeholder instead of a
        // number.
        rankingLabel.text = alliance.Rank == null ? "------" : alliance.Rank.Rank.ToString();
        pointTotalLabel.text = alliance.TotalAlliancePoint.ToString();
        pointPossessionLabel.text = alliance.CurrentAlliancePoint.ToString();
        emblemSprite.spriteName = alliance.CurrentEmblem.graphic;

        IAllianceService allianceService = Model.Instance.D.AllianceService;

        // Two counters share one badge, e.g. 2 new members plus 3 join applications shows 5.
        int newNotificationCount = allianceService.AlliancNewestMemberCount + allianceService.AllianceJoinApplicationCount;
        newRequestObj.SetActive(newNotificationCount > 0);
        newRequestBadge.Value = newNotificationCount;

        int revengeNotificationCount = allianceService.NewRevengeCount;
        if (revengeNotificationCount > 0)
        {
            revengeCountObj.SetActive(true);
            revengeCountBadge.Value = revengeNotificationCount;
        }
        else
        {
            revengeCountObj.SetActive(false);
        }

        int bbsPostCount = allianceService.NewBbsPostCount;
        if (bbsPostCount > 0)
        {
            unreadBbsObj.SetActive(true);
            unreadBbsBadge.Value = bbsPostCount;
        }
        else
        {
            unreadBbsObj.SetActive(false);
        }

        // The four buttons pair up: leaders get scout settings and dissolve, members get member
        // settings and leave, so exactly one of each pair is visible.
        scoutSettingButton.SetActive(isLeader);
        memberSettingButton.SetActive(!isLeader);
        dissolveButton.SetActive(isLeader);
        leaveButton.SetActive(!isLeader);
        emblemButton.isEnabled = isLeader;
        reNameButton.SetActive(isLeader);

        // The button grid must be repositioned after toggling, or hidden buttons would leave gaps
        // in the layout.
        scoutSettingButton.transform.parent.GetComponent<UISmartGrid>().Reposition();

        leaderLabel.text = alliance.MasterPerson.Name;
        countryFlagSprite.spriteName = alliance.Country.SymbolGraphic;
        // Leaves edit mode on every refresh, which drops any unsubmitted text in the rename field.
        aoeNameInput.gameObject.SetActive(false);
        SetNameLabels(alliance.Name);

        ResourceNotConsumeEvent noneConsumeMail = Model.Instance.D.BattleService.GetResourceNotConsumeEvent(false);

        // Async and All are the event types that apply here; other types or no event hide the
        // badge.
        bool show = (noneConsumeMail != null
                        && (noneConsumeMail.EventType == ResourceNotConsumeEventType.All
                            || noneConsumeMail.EventType == ResourceNotConsumeEventType.Async));

        resourceNotConsumeEventBadge.gameObject.SetActive(show);
    }

    /// <summary>
    /// Shared failure handler: after the player acknowledges, it drops the cached alliance,
    /// re-syncs the alliance chat channel and unwinds the scene stack to root, since every alliance
    /// screen is now stale.
    /// </summary>
    public static void OnNotInAlliance()
    {
        UICommonDialog.Show(DMUtility.GetDicMappedString("ALLIANCE_ERROR_DIALOG_ALLIANCE_NOT_FOUND_DES"), UICommonDialog.ButtonStyle.Positive, DMUtility.GetDicMappedString("ALLIANCE_ERROR_DIALOG_ALLIANCE_NOT_FOUND_OK"),
            index =>
            {
                Model.Instance.D.AllianceService.ClearAllianceCache();
                ChatManager.Instance.RefreshChannel(ChatType.alliance);
                UISceneManager.Instance.RemoveUntilRoot();
            });
    }

    /// <summary>
    /// Like OnNotInAlliance, but the player is still a member, so the chat channel is left alone.
    /// </summary>
    public static void OnNotMasterOfAlliance()
    {
        UICommonDialog.Show(DMUtility.GetDicMappedString("ALLIANCE_ERROR_DIALOG_NOT_LEADER_DES"), UICommonDialog.ButtonStyle.Positive, DMUtility.GetDicMappedString("ALLIANCE_ERROR_DIALOG_NOT_LEADER_OK"),
            index =>
            {
                Model.Instance.D.AllianceService.ClearAllianceCache();
                UISceneManager.Instance.RemoveUntilRoot();
            });
    }

    #endregion

    #region Btn Action

    /// <summary>
    /// When renaming is allowed it only switches to edit mode; the actual save happens later
    /// through OnAllianceNameSubmit.
    /// </summary>
    public void OnRenameClick()
    {
        if (CanRename)
        {
            EnableInputLabel(true);
            return;
        }

        // 変更可能日時を過ぎていない場合
        string message = string.Format(Model.Instance.D.UIDicMapping.Get("ALLIANCE_ERROR_DIALOG_CANT_CHANGE_ALLIANCE_NAME_DES"), TimeFormat.RemainTime(Model.Instance.D.AllianceService.CanRenameRemainTime));
        UICommonDialog.Show(message, UICommonDialog.ButtonStyle.Positive, DMUtility.GetDicMappedString("ALLIANCE_ERROR_DIALOG_CANT_CHANGE_ALLIANCE_NAME_OK"));
    }

    /// <summary>
    /// name changed
    /// </summary>
    public void OnAllianceNameSubmit()
    {
        EnableInputLabel(false);
        // land here when input is submitted or loses focus
        var namingStatus = Model.Instance.D.TextService.GetNamingStatus(aoeNameInput.value);
        // SetNameLabels also writes FinalText back into the input, so later comparisons and
        // SaveName use the filtered text, not what was typed.
        SetNameLabels(namingStatus.FinalText);

        // Submitting the unchanged name, or just losing focus, needs no dialog and no request.
        if (Model.Instance.D.AllianceService.MyAlliance.Name == aoeNameInput.value)
        {
            return;
        }

        if (namingStatus.Status == TextStatus.SHORT)
        {
            UICommonDialog.Show(DMUtility.GetDicMappedString("INPUT_DIALOG_SHORTAGE_DES"), UICommonDialog.ButtonStyle.Positive, DMUtility.GetDicMappedString("INPUT_DIALOG_SHORTAGE_OK"),
                                                                                        index =>
                                                                                        {
                                                                                            SetNameLabels(Model.Instance.D.AllianceService.MyAlliance.Name);
                                                                                        });
        }
        else if (namingStatus.Status == TextStatus.NGWORD)
        {
            UICommonDialog.Show(string.Format(DMUtility.GetDicMappedString("INPUT_DIALOG_NGWORD_DES"), namingStatus.IncludedNgWord), UICommonDialog.ButtonStyle.Positive, DMUtility.GetDicMappedString("INPUT_DIALOG_NGWORD_OK"),
                                                                                        index =>
                                                                                        {
                                                                                            SetNameLabels(Model.Instance.D.AllianceService.MyAlliance.Name);
                                                                                        });
        }
        else if (aoeNameInput.IsOverflow)
        {
            //HACK 変換したテキストをセットしないと表示が壊れる
            SetNameLabels(aoeNameInput.label.processedText);

            UICommonDialog.Show(DMUtility.GetDicMappedString("INPUT_DIALOG_ERROR_OVER_NUMBER_OF_CHARACTERS"), UICommonDialog.ButtonStyle.Positive, DMUtility.GetDicMappedString("INPUT_DIALOG_ERROR_OVER_NUMBER_OF_CHARACTERS_OK"),
                index =>
                {
                    // 保存している変更を破棄！
                    if (aoeNameInput.value == Model.Instance.D.AllianceService.MyAlliance.Name)
                    {
                        return;
                    }

                    ShowAllianceNameChangeConfirmDialog();
                });
        }
        else
        {
            ShowAllianceNameChangeConfirmDialog();
        }

    }

    /// <summary>
    /// The change screen is opened unconditionally; for members the emblem button is disabled, so
    /// only leaders reach this.
    /// </summary>
    public void OnChangeEmblemClick()
    {
        BasicAllianceListUI.ShowAllianceEmblem();
    }

    public void OnRankingClick()
    {
        BasicAllianceListUI.ShowAllianceRanking();
    }

    public void OnMemberClick()
    {
        //メンバー一覧
        BasicAllianceListUI.ShowAllianceMemberList();
    }

    public void OnBBSClick()
    {
        //掲示板
        BasicAllianceListUI.ShowBbsBoard();
    }

    public void OnActivityLogClick()
    {
        //活動ログ
        BasicAllianceListUI.ShowActivityLog();
    }

    public void OnRevengeClick()
    {
        //雪辱対象一覧
        BasicAllianceListUI.ShowAllianceRevengeBoard();
    }

    public void OnDonationClick()
    {
        //貢献度一覧＆寄付
        BasicAllianceListUI.ShowAllianceContribution(AllianceContributionCtrl.Tabs.Contribute);
    }

    /// <summary>
    /// The CanLeave check runs both before the dialog and again after confirmation, because state
    /// can change while the dialog is open.
    /// </summary>
    public void OnLeaveClick()
    {
        if (!CheckFunction(CanLeave))
            return;

        UICommonDialog.Show(Model.Instance.D.UIDicMapping.Get("ALLIANCE_DIALOG_CONFIRM_RESIGN_DES"), UICommonDialog.ButtonStyle.Negative, Model.Instance.D.UIDicMapping.Get("ALLIANCE_DIALOG_CONFIRM_RESIGN_NO"), UICommonDialog.ButtonStyle.Positive, Model.Instance.D.UIDicMapping.Get("ALLIANCE_DIALOG_CONFIRM_RESIGN_OK"),
            buttonIndex =>
            {
                // Button index 1 is the positive OK button; the negative cancel button (index 0)
                // does nothing.
                if (buttonIndex != 1)
                    return;

                if (!CheckFunction(CanLeave))
                    return;

                // The callbacks are, in order: success, an ignored error, already-not-a-member
                // (treated as success), the leave cooldown has not passed, and the leader tried to
                // leave.
                Model.Instance.D.AllianceService.LeaveAlliance(
                    OnLeaveSuccess,
                    () =>
                    {
                    },
                    OnLeaveSuccess, //あなたは既にこのアライアンスの団員ではありません
                    () => //アライアンスを抜けれる時間をすぎていない時に返る
                    {
                        UICommonDialog.Show(string.Format(DMUtility.GetDicMappedString("ALLIANCE_ERROR_DIALOG_TIME_LIMIT_SECESSION_DES"), TimeFormat.RemainTime(Model.Instance.D.AllianceService.CanLeaveRemainTime)), 
                                            UICommonDialog.ButtonStyle.Positive, DMUtility.GetDicMappedString("ALLIANCE_ERROR_DIALOG_TIME_LIMIT_SECESSION_OK"));
                    },
                    () => //リーダーがアライアンスを抜こうとしたときに返る
                    {
                        // Re-running the CanLeave check makes the client react to the server's
                        // leader rejection in the same way as the pre-dialog check.
                        CheckFunction(CanLeave);
                    }
                );

            });
    }

    public void OnRecuitSettingClick()
    {
        AllianceRecruitSetting.Show();
    }

    /// <summary>
    /// Dissolving requires passing CanDissolve, two separate confirmations, and a second
    /// CanDissolve check between them.
    /// </summary>
    public void OnDissolveClick()
    {
        if (!CheckFunction(CanDissolve))
            return;
        UICommonDialog.Show(Model.Instance.D.UIDicMapping.Get("ALLIANCE_DIALOG_CONFIRM_BREAK_UP_DES"), UICommonDialog.ButtonStyle.Negative, Model.Instance.D.UIDicMapping.Get("ALLIANCE_DIALOG_CONFIRM_BREAK_UP_NO"), UICommonDialog.ButtonStyle.Positive, Model.Instance.D.UIDicMapping.Get("ALLIANCE_DIALOG_CONFIRM_BREAK_UP_OK"),
                            buttonIndex =>
                            {
                                if (buttonIndex != 1)
                                    return;

                                if (!CheckFunction(CanDissolve))
                                    return;

                                UICommonDialog.Show(Model.Instance.D.UIDicMapping.Get("ALLIANCE_DIALOG_CONFIRM_AGAIN_BREAK_UP_DES"), UICommonDialog.ButtonStyle.Negative, Model.Instance.D.UIDicMapping.Get("ALLIANCE_DIALOG_CONFIRM_AGAIN_BREAK_UP_NO"), UICommonDialog.ButtonStyle.Positive, Model.Instance.D.UIDicMapping.Get("ALLIANCE_DIALOG_CONFIRM_AGAIN_BREAK_UP_OK"),

                                    ButtonIndex =>
                                    {
                                        if (ButtonIndex != 1)
                                            return;

                                        // Callbacks are, in order: success, not in alliance, not
                                        // leader, and a last case that re-runs the CanDissolve
                                        // check.
                                        Model.Instance.D.AllianceService.DissolveAlliance(
                                            () =>
                                            {
                                                NotificationBanner.Show(Model.Instance.D.UIDicMapping.Get("ALLIANCE_DIALOG_COMPLETE_BREAK_UP_DES"), () =>
                                                {
                                                    // The alliance no longer exists, so every alliance
                                                    // screen above root is closed once the banner
                                                    // finishes.
                                                    UISceneManager.Instance.RemoveUntilRoot();
                                                });
                                            },
                                            OnNotInAlliance,
                                            OnNotMasterOfAlliance,
                                            () =>
                                            {
                                                CheckFunction(CanDissolve);
                                            }
                                        );
                                    });
                            });
    }

    #endregion

    #region 内部処理

    /// <summary>
    /// The first show builds the activity cells after thumbnails load. Later shows, e.g. returning
    /// from a sub-screen, redraw from cached data and force an immediate network refresh.
    /// </summary>
    protected override void OnShowing()
    {
        base.OnShowing();

        if (IsFirstShowing)
        {
            IsFirstShowing = false;
            frameCount = 0;
            LoadThumbnailHelper.Load(LoadAllianceActivity);
        }
        else
        {
            RefreshAllianceInfo();
        }
    }

    /// <summary>
    /// Closing goes through OnSaveChange so a leader's pending configuration is saved before the
    /// screen is removed.
    /// </summary>
    protected override void OnAwake()
    {
        buttonCloseOverride = OnSaveChange;

        // Example: targetFrameRate 60 gives 3600, so OnUpdate refreshes every 3600 frames, about
        // once a minute.
        frameTick = Application.targetFrameRate * 60;
    }

    /// <summary>
    /// Pooled cells are returned and the list emptied, so a respawned instance starts with no stale
    /// cells.
    /// </summary>
    public override void OnUnspawn()
    {
        base.OnUnspawn();
        // アクティビティリストをクリーンアップ
        foreach (GameObject obj in activityList)
        {
            if (obj != null)
            {
                ResourceManager.Unspawn(obj);
            }
        }
        activityList.Clear();
    }

    /// <summary>
    /// Example: after RefreshAllianceInfo sets frameCount to -1, the first update makes it 0 and 0
    /// % frameTick is 0, so a refresh fires at once; after a first show it starts at 0 and waits a
    /// full frameTick.
    /// </summary>
    protected override void OnUpdate()
    {
        frameCount++;

        if (frameCount % frameTick == 0)
        {
            UISceneManager.StartIndicator(true);
            // The lambda parameter hides the field of the same name; InitAllianceProfile stores it
            // into the field, which LoadAllianceActivity then reads.
            Model.Instance.D.AllianceService.GetLatestActivityList(bbsList =>
            {
                UISceneManager.StopIndicator();
                InitAllianceProfile(Model.Instance.D.AllianceService.MyAlliance, bbsList);
                LoadAllianceActivity();
            },
            OnNotInAlliance);
        }
    }

    /// <summary>
    /// Leaders close only after AllianceConfiguration succeeds, and any error keeps the screen open
    /// behind a dialog. Members close immediately.
    /// </summary>
    void OnSaveChange()
    {
        if (isLeader)
        {
            Model.Instance.D.AllianceService.AllianceConfiguration(
                () =>
                {
                    UISceneManager.Instance.RemoveScreen();
                },
                OnNotInAlliance,
                OnNotMasterOfAlliance,
                () =>
                {
                    UICommonDialog.Show(Model.Instance.D.UIDicMapping.Get("INPUT_DIALOG_SHORTAGE_DES"), UICommonDialog.ButtonType.Positive);
                },
                () =>
                {
                    UICommonDialog.Show(Model.Instance.D.UIDicMapping.Get("ALLIANCE_ERROR_DIALOG_CANT_CHANGE_ALLIANCE_NAME_DES"), UICommonDialog.ButtonType.Positive);
                },
                () =>
                {
                    UICommonDialog.Show(Model.Instance.D.UIDicMapping.Get("INPUT_DIALOG_NGWORD_DES"), UICommonDialog.ButtonType.Positive);
                }, true
            );
        }
        else
        {
            UISceneManager.Instance.RemoveScreen();
        }
    }

    /// <summary>
    /// Rebuilds the activity cells from scratch: it unspawns the old cells, then spawns one per
    /// entry up to three and repositions the grid. It relies on the emblem atlas that
    /// PreloadCommand loaded.
    /// </summary>
    void LoadAllianceActivity()
    {
        var emblemAtlasPrefab = ResourceManager.Get<GameObject>("Prefabs/Atlas/ui-EmblemAtlas", Daughters.CategoryEnum.Alliance);

        allianceAtlas = emblemAtlasPrefab.GetComponent<UIAtlas>();

        foreach (GameObject obj in activityList)
        {
            if (obj != null)
            {
                ResourceManager.Unspawn(obj);
            }
        }
        activityList.Clear();

        // Caps the cells at three, e.g. a list of 7 entries gives cells "0", "1", "2"; a null list
        // gives none.
        int count = bbsList == null ? 0 : Mathf.Min(bbsList.Count, 3);
        for (int i = 0; i < count; i++)
        {
            AllianceBbs bbs = bbsList[i];

            //アクティビティのオブジェクトを作成
            GameObject aCell = ResourceManager.Spawn("Prefabs/Alliance/AllianceActivityCell", activityGrid.transform, Daughters.CategoryEnum.Alliance, false);
            // Cells are named by index so the grid orders them like the list.
            aCell.name = i + "";

            heroThumbAtlas = LoadThumbnailHelper.Get(bbs.Sender.IconGraphic, Daughters.CategoryEnum.Alliance);

            aCell.GetComponent<AllianceActivityCellCtrl>().SetupActivityCell(bbs);
            aCell.SetActive(true);
            activityList.Add(aCell);
        }

        activityGrid.GetComponent<UISmartGrid>().Reposition();
    }

    /// <summary>
    /// Redraws from the cached MyAlliance and current bbsList without fetching, and sets frameCount
    /// so the next OnUpdate fetches fresh data.
    /// </summary>
    void RefreshAllianceInfo()
    {
        frameCount = -1;
        InitAllianceProfile(Model.Instance.D.AllianceService.MyAlliance, bbsList);
    }

    /// <summary>
    /// The positive button (index 1) confirms and passes control to SaveName; any other index
    /// restores the saved name.
    /// </summary>
    void ShowAllianceNameChangeConfirmDialog()
    {
        UICommonDialog.Show(DMUtility.GetDicMappedString("ALLIANCE_DIALOG_ALLIANCE_NAME_CHANGE_ATTENTION_DES"), UICommonDialog.ButtonStyle.Negative, DMUtility.GetDicMappedString("ALLIANCE_DIALOG_ALLIANCE_NAME_CHANGE_ATTENTION_NO"), UICommonDialog.ButtonStyle.Positive, DMUtility.GetDicMappedString("ALLIANCE_DIALOG_ALLIANCE_NAME_CHANGE_ATTENTION_OK"), SaveName);
    }

    /// <summary>
    /// Sends the name in the input field with the configuration request. Every failure path and the
    /// cancel path restore the displayed name to the saved alliance name, and the cooldown error
    /// also dims the rename button.
    /// </summary>
    void SaveName(int index)
    {
        if (index == 1)
        {
            // 変更保存
            Model.Instance.D.AllianceService.AllianceConfiguration(() =>
                {
                    NotificationBanner.Show(Model.Instance.D.UIDicMapping.Get("ALLIANCE_DIALOG_COMPLETE_CHANGE_ALLIANCE_NAME_DES"), () =>
                    {
                        // A successful rename starts the cooldown, so the button is dimmed once
                        // the banner finishes.
                        reNameButton.GetComponent<UIButtonAOE>().SetBrightnessImmediate(false);
                    });
                },
                OnNotInAlliance,
                OnNotMasterOfAlliance,
                () => //文字数が足りない時に返る
                {
                    UICommonDialog.Show(Model.Instance.D.UIDicMapping.Get("INPUT_DIALOG_SHORTAGE_DES"), UICommonDialog.ButtonType.Positive, buttonType => { SetNameLabels(Model.Instance.D.AllianceService.MyAlliance.Name); });
                },
                () => //期限を迎えていない時
                {
                    UICommonDialog.Show(Model.Instance.D.UIDicMapping.Get("ALLIANCE_ERROR_DIALOG_CANT_CHANGE_ALLIANCE_NAME_DES"), UICommonDialog.ButtonType.Positive,
                        buttonType =>
                        {
                            SetNameLabels(Model.Instance.D.AllianceService.MyAlliance.Name);
                            reNameButton.GetComponent<UIButtonAOE>().SetBrightnessImmediate(false);
                        });
                },
                () => //NGワードを含んでいる場合
                {
                    UICommonDialog.Show(Model.Instance.D.UIDicMapping.Get("INPUT_DIALOG_NGWORD_DES"), UICommonDialog.ButtonType.Positive,
                        buttonType =>
                        {
                            SetNameLabels(Model.Instance.D.AllianceService.MyAlliance.Name);
                        }
                    );
                },
                true,
                aoeNameInput.value
            );
        }
        else
        {
            SetNameLabels(Model.Instance.D.AllianceService.MyAlliance.Name);
        }
    }

    /// <summary>
    /// Edit mode and display mode are mutually exclusive: the input, its collider and its focus
    /// switch together, and the static name label takes the opposite state.
    /// </summary>
    void EnableInputLabel(bool flg)
    {
        aoeNameInput.gameObject.SetActive(flg);
        aoeNameInput.GetComponent<BoxCollider>().enabled = flg;
        aoeNameInput.isSelected = flg;
        allianceNameInfoLabel.gameObject.SetActive(!flg);
    }

    /// <summary>
    /// Keeps the input value and the read-only label identical, so switching modes never shows a
    /// different name.
    /// </summary>
    void SetNameLabels(string name)
    {
        aoeNameInput.value = name;
        allianceNameInfoLabel.text = name;
    }

    /// <summary>
    /// Also used when the server says the player already left, since the end state is the same.
    /// </summary>
    private void OnLeaveSuccess()
    {
        NotificationBanner.Show(Model.Instance.D.UIDicMapping.Get("ALLIANCE_DIALOG_COMPLETE_RESIGN_DES"), () =>
        {
            UISceneManager.Instance.RemoveUntilRoot(true);
        });
    }

    public enum ShowErrorStatus
    {
        NO_EMBASSY,
        NO_ALLIANCE
    }

    #endregion

    #region プリロード

    /// <summary>
    /// Counts pending async steps: required grows by one per asset not already reserved, plus two
    /// for alliance info and activity list, plus one for thumbnails, and done grows as each
    /// completes. Example: with both assets cached, required is 3; with neither cached, it is 5.
    /// </summary>
    public class PreloadCommand : ILoadingIndicatorCommand
    {
        int required = 0;
        int done = 0;
        public PrivateAlliance allianceRes = null;
        public IList<AllianceBbs> bbsLists = null;

        public bool isDone
        {
            // The loading indicator polls this; it becomes true only when every counted request
            // has called back.
            get { return done == required; }
        }

        public void Process()
        {
            // ReserveIfContains returning true means the asset is already held, so no load is
            // requested and nothing is counted.
            if (!ResourceManager.ReserveIfContains("ui-background.unity3d|bg-window-hero"))
            {
                required++;
                ResourceManager.AddLoadRequest<Texture2D>("ui-background.unity3d|bg-window-hero", Daughters.PriorityEnum.Asynchronous, Daughters.LifeTimeEnum.OnLevelChange, LoadComplete);
            }

            if (!ResourceManager.ReserveIfContains("Prefabs/Atlas/ui-EmblemAtlas"))
            {
                required++;
                ResourceManager.AddLoadRequest<GameObject>("Prefabs/Atlas/ui-EmblemAtlas", Daughters.PriorityEnum.Asynchronous, Daughters.LifeTimeEnum.OnLevelChange, LoadComplete);
            }

            // Counts the alliance info callback and the activity list callback, which is nested
            // inside it.
            required += 2;

            string allianceChannelId = ChatManager.Instance.GetChatChannelId(ChatType.alliance);
            Model.Instance.D.AllianceService.GetAllianceInfo((alliance, memberList) =>
            {
                allianceRes = alliance;
                LoadComplete();
                // Both success and failure count as done, so a failed activity fetch does not
                // leave the loading indicator waiting.
                Model.Instance.D.AllianceService.GetLatestActivityList(
                    bbsList =>
                    {
                        bbsLists = bbsList;
                        LoadComplete();
                    },
                    () =>
                    {
                        LoadComplete();
                    }
                );

                // Re-syncs the chat server when membership and the registered alliance channel
                // disagree: member without a channel, channel without membership, or a channel
                // that differs from the chat service's own.
                if (alliance != null && string.IsNullOrEmpty(allianceChannelId) // 所属しているのに、アライアンスチャンネルが登録されていない場合（Webのみメンバーの可能性あり）
                    || alliance == null && !string.IsNullOrEmpty(allianceChannelId) // 所属していないのにアライアンスチャンネルが登録されている場合
                    || alliance != null && !string.IsNullOrEmpty(allianceChannelId) && allianceChannelId != Model.Instance.D.ChatService.KMSAllianceChannelId // アライアンスチャンネルに違いがある場合
                    )
                {
                    // チャットサーバのアライアンス登録情報が間違っているかもしれないので更新する
                    ChatManager.Instance.RefreshChannel(ChatType.alliance);
                }
            });

            required++;
            // The thumbnail load counts as one step regardless of how many thumbnails it loads.
            LoadThumbnailHelper.Load(() => done++);
        }

        /// <summary>
        /// The signature matches the resource loader's completion callback, and the defaults let it
        /// also be called with no arguments.
        /// </summary>
        void LoadComplete(Type type = null, String name = null)
        {
            done++;
        }

    }

    #endregion
}
