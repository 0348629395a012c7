/*
 * Shows another alliance's profile and lets the player apply to join it, withdraw a pending
 * application, or open its member list. Show loads the background texture asynchronously and adds
 * the screen only once the load finishes; the add callback then runs Setup, which caches the
 * alliance, fills the labels and calls PrepareButtons. PrepareButtons compares the player's own
 * alliance and pending application with the cached alliance to choose which buttons are visible
 * and which recruit wording is used. A join first passes CheckFunction checks and a confirmation
 * dialog, then HandleJoinDialogButton sends the application, with one success callback and several
 * failure callbacks. Withdrawing follows the same confirm-then-request pattern.
 */
using UnityEngine;

public class OtherAllianceProfile : BasicAllianceWidget
{
    [SerializeField]
    private UISprite allianceCountryFlag;
    [SerializeField]
    private UILabel allianceName;
    [SerializeField]
    private UISprite emblem;
    [SerializeField]
    private UILabel level;
    [SerializeField]
    private UILabel memberCount;
    [SerializeField]
    private UILabel ranking;
    [SerializeField]
    private UILabel totalPoints;
    [SerializeField]
    private UISprite admissionIcon;
    [SerializeField]
    private UILabel admission;
    [SerializeField]
    private UILabel leaderName;
    [SerializeField]
    private UILabel frequency;
    [SerializeField]
    private UILabel stance;
    [SerializeField]
    private UILabel recruitComment;
    [SerializeField]
    private UIScrollViewMod recruitCommentScrollViewMod;
    [SerializeField]
    private UILabel recruit;
    [SerializeField]
    private UILabel recruitLabel;
    [SerializeField]
    private GameObject memberButton;
    [SerializeField]
    private GameObject joinRequest;
    [SerializeField]
    private GameObject cancelButton;
    [SerializeField]
    private UISmartGrid buttonGrid;
    /// <summary>
    /// Alliance given to Setup; PrepareButtons and the tap handlers read its ID and IsScouting from
    /// here.
    /// </summary>
    private Sisters.OtherAlliance allianceCache;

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
            UISceneAttributes attrs = UISceneAttributes.ButtonClose
                                        | UISceneAttributes.WeakHeader
                                        | UISceneAttributes.WeakFrame;
            // The resources bar is added only when the root scene is the home scene.
            if (UISceneManager.Instance.Root.Name == UIHomeScene.HomeName)
            {
                attrs = attrs | UISceneAttributes.ResourcesUI;
            }
            return attrs;
        }
    }

    public static void Show(Sisters.OtherAlliance alliance)
    {
        // The screen is added inside the load callback, so Setup's ResourceManager.Get with the
        // same key runs after the texture request completes; the texture lives until the level
        // changes.
        ResourceManager.AddLoadRequest<Texture2D>("ui-background.unity3d|bg-window-hero",
            Daughters.PriorityEnum.Asynchronous,
            Daughters.LifeTimeEnum.OnLevelChange,
            (type, name) =>
            {
                UISceneManager.Instance.AddScreen("Prefabs/Alliance/OtherAlliance", new TransitionBottom(), Daughters.CategoryEnum.Alliance, (GameObject go) =>
                {
                    var allianceProfile = go.GetComponent<OtherAllianceProfile>();
                    allianceProfile.Setup(alliance);
                });
            });
    }

    /// <summary>
    /// Recruit wording used when the player is not applying to this alliance, matching the keys
    /// Setup writes first.
    /// </summary>
    public void OnAllianceProfile()
    {
        recruit.text = DMUtility.GetDicMappedString("ALLIANCE_OTHER_ALLIANCE_PROFILE_RECRUIT_INDICATE");
        var recruitLbl = allianceCache.IsScouting ? DMUtility.GetDicMappedString("ALLIANCE_OTHER_ALLIANCE_PROFILE_DISPLAY_RECRUIT_ON") : DMUtility.GetDicMappedString("ALLIANCE_OTHER_ALLIANCE_PROFILE_DISPLAY_RECRUIT_OFF");
        recruitLabel.text = recruitLbl;
    }

    /// <summary>
    /// Recruit wording used while the player's pending application targets this alliance.
    /// </summary>
    public void OnApplyingList()
    {
        recruit.text = DMUtility.GetDicMappedString("ALLIANCE_SEARCH_ALLIANCE_RECRUIT_INDICATE");
        var recruitLbl = allianceCache.IsScouting ? DMUtility.GetDicMappedString("ALLIANCE_SEARCH_ALLIANCE_RECRUIT_ON") : DMUtility.GetDicMappedString("ALLIANCE_SEARCH_ALLIANCE_RECRUIT_OFF");
        recruitLabel.text = recruitLbl;
    }

    /// <summary>
    /// Checks run in this order: CanJoin, then a block with an explanation dialog if the player
    /// leads their own alliance, then CanLeave only when the player is in an alliance; only after
    /// all of these pass is a confirmation dialog shown.
    /// </summary>
    public void OnJoinTapped()
    {
        if (!CheckFunction(CanJoin))
        {
            return;
        }
        var myAlliance = Model.Instance.D.AllianceService.MyAlliance;
        // True only when the player has an alliance and is its master person.
        bool isLeader = myAlliance != null && Model.Instance.D.AllianceService.MyAlliance.MasterPerson.ID == Model.Instance.D.PlayerService.ID;
        if (isLeader)
        {
            UICommonDialog.Show(
                DMUtility.GetDicMappedString("ALLIANCE_ERROR_DIALOG_APPLY_LEADER_TRANSFER_DES"),
                UICommonDialog.ButtonStyle.Positive,
                DMUtility.GetDicMappedString("ALLIANCE_ERROR_DIALOG_APPLY_LEADER_TRANSFER_OK"));
            return;
        }
        if (myAlliance != null && !CheckFunction(CanLeave))
        {
            return;
        }
        var dict = Model.Instance.D.UIDicMapping;
        // An existing application to any alliance switches to the change-application wording; both
        // dialogs send their answer to HandleJoinDialogButton.
        if (Model.Instance.D.AllianceService.GetAllianceApplicationFromMe() != null)
        {
            UICommonDialog.Show(
            dict.Get("ALLIANCE_DIALOG_CONFIRM_CHANGE_APPLY_DES"), 
            dict.Get("ALLIANCE_DIALOG_CONFIRM_CHANGE_APPLY_OK"),
            dict.Get("ALLIANCE_DIALOG_CONFIRM_CHANGE_APPLY_NO"),
            null,
            UICommonDialog.ButtonType.Positive | UICommonDialog.ButtonType.Negative,
            HandleJoinDialogButton);
        }
        else
        {
            UICommonDialog.Show(
            dict.Get("ALLIANCE_DIALOG_CONFIRM_APPLY_DES"), 
            dict.Get("ALLIANCE_DIALOG_CONFIRM_APPLY_OK"),
            dict.Get("ALLIANCE_DIALOG_CONFIRM_APPLY_NO"),
            null,
            UICommonDialog.ButtonType.Positive | UICommonDialog.ButtonType.Negative,
            HandleJoinDialogButton);
        }
    }

    public void OnMembersTapped()
    {
        BasicAllianceListUI.ShowAllianceMemberList(allianceCache);
    }

    /// <summary>
    /// The withdrawal request is sent only after the player confirms in HandleCancelDialogButton.
    /// </summary>
    public void OnCancelTapped()
    {
        var dict = Model.Instance.D.UIDicMapping;
        UICommonDialog.Show(
            dict.Get("ALLIANCE_DIALOG_CONFIRM_WITHDRAW_DES"),
            dict.Get("ALLIANCE_DIALOG_CONFIRM_WITHDRAW_OK"),
            dict.Get("ALLIANCE_DIALOG_CONFIRM_WITHDRAW_NO"), 
            null, 
            UICommonDialog.ButtonType.Positive | UICommonDialog.ButtonType.Negative,
            HandleCancelDialogButton);
    }

    protected override void OnShowing()
    {
        base.OnShowing();
        // Brightness is restored on every showing because DisabledJoinButton dims the join button,
        // and PrepareButtons then recomputes which buttons are visible.
        joinRequest.GetComponent<UIButtonAOE>().SetBrightnessImmediate(true);
        PrepareButtons();
    }

    private void Setup(Sisters.OtherAlliance alliance)
    {
        allianceCache = alliance;
        allianceCountryFlag.spriteName = alliance.Country.SymbolGraphic;
        allianceName.text = alliance.name;
        emblem.spriteName = alliance.CurrentEmblem.graphic;
        level.text = alliance.level.ToString();
        memberCount.text = string.Format("{0} / {1}", alliance.MemberCount, alliance.MaxMember);
        ranking.text = alliance.Rank == null ? "------" : alliance.Rank.Rank.ToString();
        totalPoints.text = alliance.TotalAlliancePoint.ToString();
        admissionIcon.spriteName = alliance.auto_join ? "icon-auto-approval-on" : "icon-auto-approval-off";
        admission.text = DMUtility.AutoJoinToLocalizedString(alliance.auto_join);
        leaderName.text = alliance.master_person.name;

        var recruitLbl = alliance.IsScouting ? DMUtility.GetDicMappedString("ALLIANCE_OTHER_ALLIANCE_PROFILE_DISPLAY_RECRUIT_ON") : DMUtility.GetDicMappedString("ALLIANCE_OTHER_ALLIANCE_PROFILE_DISPLAY_RECRUIT_OFF");
        recruitLabel.text = recruitLbl;

        frequency.text = DMUtility.ToLocalizedString(alliance.play_style);
        stance.text = DMUtility.ToLocalizedString(alliance.play_motivation);
        recruitComment.text = alliance.scout_comment;
        textureBG.mainTexture = ResourceManager.Get<Texture2D>("ui-background.unity3d|bg-window-hero", Daughters.CategoryEnum.Alliance);
        PrepareButtons();
        // Scroll position is reset after the comment text is replaced.
        recruitCommentScrollViewMod.ResetPosition();
    }

    /// <summary>
    /// Member button is always shown. A member of this alliance sees neither join nor cancel; an
    /// applicant to this alliance sees cancel; anyone else sees join, dimmed if they lead their own
    /// alliance. The grid is repositioned last so it lays out only the active buttons.
    /// </summary>
    private void PrepareButtons()
    {
        memberButton.SetActive(true);
        bool isInAlliance = Model.Instance.D.AllianceService.MyAlliance != null
            && Model.Instance.D.AllianceService.MyAlliance.id == allianceCache.ID;
        bool isLeader = Model.Instance.D.AllianceService.MyAlliance != null
            && Model.Instance.D.AllianceService.MyAlliance.MasterPerson.ID == Model.Instance.D.PlayerService.ID;

        if (!isInAlliance)
        {
            var now = Model.Instance.D.AllianceService.GetAllianceApplicationFromMe();
            // Only an application to this alliance counts; an application elsewhere still shows
            // the join button.
            bool isApplyingAlliance = now != null && now.alliance.id == allianceCache.ID;
            if (isApplyingAlliance)
            {
                joinRequest.SetActive(false);
                cancelButton.SetActive(true);
                OnApplyingList();
            }
            else
            {
                joinRequest.SetActive(true);
                cancelButton.SetActive(false);
                OnAllianceProfile();
                if (isLeader)
                {
                    DisabledJoinButton();
                }
            }
        }
        else
        {
            joinRequest.SetActive(false);
            cancelButton.SetActive(false);
            OnAllianceProfile();
        }

        buttonGrid.Reposition();
    }

    /// <summary>
    /// Only the positive button proceeds. CanJoin and CanLeave are checked again because this runs
    /// later than the checks in OnJoinTapped.
    /// </summary>
    private void HandleJoinDialogButton(UICommonDialog.ButtonType btn)
    {
        if (btn != UICommonDialog.ButtonType.Positive)
        {
            return;
        }
        if (!CheckFunction(CanJoin))
        {
            return;
        }
        // Captured before the request so the final callback knows whether the CanLeave check
        // applies.
        bool isTransferAlliance = Model.Instance.D.AllianceService.MyAlliance != null;
        if (isTransferAlliance && !CheckFunction(CanLeave))
        {
            return;
        }

        // The first seven callbacks below each stop this indicator.
        UISceneManager.StartIndicator(true);

        Model.Instance.D.AllianceService.SendJoinApplication(
            allianceCache.ID,
            (info) =>
            {
                UISceneManager.StopIndicator();
                var dict = Model.Instance.D.UIDicMapping;
                // A null info is treated as automatic admission: after the banner, the buttons are
                // refreshed and the own-alliance profile opens. A non-null info means the
                // application is pending, so PrepareButtons then shows cancel.
                NotificationBanner.Show(info == null ? dict.Get("ALLIANCE_DIALOG_COMPLETE_APPROVE_AUTO_ADMISSION_DES") : dict.Get("ALLIANCE_DIALOG_COMPLETE_APPLY_DES"), () =>
                {
                    PrepareButtons();
                    if (info == null)
                    {
                        AllianceProfileCtrl.Show(null);
                    }
                });
            },
            () =>
            {
                UISceneManager.StopIndicator();
                // Each failure callback shows its own error dialog and then dims the join button,
                // which stays visible until the next showing restores its brightness.
                UICommonDialog.Show(
                   DMUtility.GetDicMappedString("ALLIANCE_ERROR_DIALOG_APPLY_ALREADY_BREAK_UP_DES"),
                   UICommonDialog.ButtonStyle.Positive,
                   DMUtility.GetDicMappedString("ALLIANCE_ERROR_DIALOG_APPLY_ALREADY_BREAK_UP_OK"));
                DisabledJoinButton();
            },
            () =>
            {
                UISceneManager.StopIndicator();
                UICommonDialog.Show(
                    DMUtility.GetDicMappedString("ALLIANCE_ERROR_DIALOG_APPLY_LEADER_TRANSFER_DES"),
                    UICommonDialog.ButtonStyle.Positive,
                    DMUtility.GetDicMappedString("ALLIANCE_ERROR_DIALOG_APPLY_LEADER_TRANSFER_OK"));
                DisabledJoinButton();
            },
            () =>
            {
                UISceneManager.StopIndicator();
                UICommonDialog.Show(
                    DMUtility.GetDicMappedString("ALLIANCE_ERROR_DIALOG_APPLY_LIMIT_DESTINATION_DES"),
                    UICommonDialog.ButtonStyle.Positive,
                    DMUtility.GetDicMappedString("ALLIANCE_ERROR_DIALOG_APPLY_LIMIT_DESTINATION_OK"));
                DisabledJoinButton();
            },
            () =>
            {
                UISceneManager.StopIndicator();
                UICommonDialog.Show(
                    DMUtility.GetDicMappedString("ALLIANCE_ERROR_DIALOG_APPLY_LIMIT_DESTINATION_AUTO_ADMISSION_DES"),
                    UICommonDialog.ButtonStyle.Positive,
                    DMUtility.GetDicMappedString("ALLIANCE_ERROR_DIALOG_APPLY_LIMIT_DESTINATION_AUTO_ADMISSION_OK"));
                DisabledJoinButton();
            },
            () =>
            {
                UISceneManager.StopIndicator();
                UICommonDialog.Show(
                    DMUtility.GetDicMappedString("ALLIANCE_DIALOG_GUIDANCE_ALLIANCE_DES"),
                    UICommonDialog.ButtonStyle.Positive,
                    DMUtility.GetDicMappedString("ALLIANCE_DIALOG_GUIDANCE_ALLIANCE_OK"));
                DisabledJoinButton();
            },
            () =>
            {
                UISceneManager.StopIndicator();
                UICommonDialog.Show(
                    DMUtility.GetDicMappedString("ALLIANCE_ERROR_DIALOG_RESIGN_LIMIT_DES"),
                    UICommonDialog.ButtonStyle.Positive,
                    DMUtility.GetDicMappedString("ALLIANCE_ERROR_DIALOG_RESIGN_LIMIT_OK"));
                DisabledJoinButton();
            },
            () =>
            {
                // The checks run again here and their results are ignored; the CanLeave check runs
                // only when the player was in an alliance at request time.
                CheckFunction(CanJoin);
                if (isTransferAlliance)
                {
                    CheckFunction(CanLeave);
                }
            });
    }

    /// <summary>
    /// Only dims the button; it stays active and tappable, and OnJoinTapped still applies its own
    /// checks.
    /// </summary>
    private void DisabledJoinButton()
    {
        joinRequest.GetComponent<UIButtonAOE>().SetBrightnessImmediate(false);
    }

    /// <summary>
    /// On success a banner is shown and PrepareButtons then swaps cancel back to join. On failure
    /// an already-approved dialog is shown, and after it closes the alliance cache is cleared and
    /// the scene stack returns to its root.
    /// </summary>
    private void HandleCancelDialogButton(UICommonDialog.ButtonType btn)
    {
        if (btn != UICommonDialog.ButtonType.Positive)
        {
            return;
        }

        UISceneManager.StartIndicator(true);

        Model.Instance.D.AllianceService.WithdrawJoinApplication(
            () =>
            {
                UISceneManager.StopIndicator();
                NotificationBanner.Show(Model.Instance.D.UIDicMapping.Get("ALLIANCE_DIALOG_COMPLETE_WITHDRAW_DES"), PrepareButtons);
            },
            () =>
            {
                UISceneManager.StopIndicator();
                UICommonDialog.Show(Model.Instance.D.UIDicMapping.Get("ALLIANCE_ERROR_DIALOG_WITHDRAW_ALREADY_APPROVE_DES"), UICommonDialog.ButtonType.Positive,
                (buttonType) =>
                {
                    Model.Instance.D.AllianceService.ClearAllianceCache();
                    UISceneManager.Instance.RemoveUntilRoot();
                });
            });
    }
}
