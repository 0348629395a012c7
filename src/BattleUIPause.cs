/*
 * Runs the battle pause dialog. One of two Setup overloads calls Initialize to store the mode and
 * close callback, fills up to three win rows and three lose rows through SetupDisplay and
 * SetupConditions, and then fades the panel in. Tapping the screen, returning to battle and
 * confirming give-up all start a FadeDialog fade-out, which then runs the combined close callback;
 * giving up also ends the battle as a loss. The isFading flag stays true for the whole of a fade,
 * and the tap and return handlers ignore input while it is set. Outside sync battles, the return
 * and give-up buttons do nothing unless BattleBaseCtrl reports Pause status.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using BattleModel;
using Common;


public class BattleUIPause : MonoBehaviour {
    private const string PreBattleConditionsTitleKey = "CAMPAIGN_BATTLE_DATA_CHECK_CONDITION_CHECK_TITLE";
    private const string BattleConditionsTitleKey = "CAMPAIGN_BATTLE_PAUSE_TITLE";

    private const string AsyncBattleWinConditionKey = "UI_SKIRMISH_BATTLE_CONDITION_VICTORY_CONDITION_DES";
    private const string AsyncBattleLoseConditionKey = "UI_SKIRMISH_BATTLE_CONDITION_DEFEAT_CONDITION_DES";

    private const string AsyncBattleWinConditionIconName = "img-thumbnail-condition-win-destroy";
    private const string AsyncBattleLoseConditionIconName = "img-thumbnail-condition-lose-destroy";

    private const string BattleTutorialWinConditionKey = "TUTORIAL_BATTLE_CONDITION_VICTORY_CONDITION_DES";
    private const string BattleTutorialLoseConditionKey = "TUTORIAL_BATTLE_CONDITION_DEFEAT_CONDITION_DES";

    private const string CampaignReturnBattleButtonKey = "CAMPAIGN_BATTLE_PAUSE_RETURN_BATTLE_BTN";
    private const string CampaignGiveupButtonKey = "CAMPAIGN_BATTLE_PAUSE_GIVE_UP_BTN";

    private const string SyncReturnBattleButtonKey = "BATTLE_SYNC_PAUSE_RETURN_BATTLE";
    private const string SyncGiveupButtonKey = "BATTLE_SYNC_PAUSE_GIVEUP";

    /// <summary>
    /// Number of condition rows filled on each side. SetupConditions indexes winConditionLabels and
    /// loseConditionLabels from 0 to 2, so each serialized list must hold at least three labels.
    /// </summary>
    private const int MaxConditionsCount = 3;

    /// <summary>
    /// PreBattle shows preBattleObj and every other mode shows battleObj. AsyncBattle, and
    /// SyncBattle in the BattleWinLoseCondition overload, ignore the passed conditions and show
    /// fixed localized texts instead.
    /// </summary>
    public enum BattleMode {
        PreBattle,
        AsyncBattle,
        CampaignBattle,
        SyncBattle,
    }

    [SerializeField]
    private UIPanel mainPanel;

    [SerializeField]
    private GameObject preBattleObj;

    [SerializeField]
    private GameObject battleObj;

    [SerializeField]
    private GameObject conditionObj;

    [SerializeField]
    private GameObject boostItemsObj;

    [SerializeField]
    private GameObject viewChangeButton;

    [SerializeField]
    private List<BattleConditionLabel> winConditionLabels;

    [SerializeField]
    private List<BattleConditionLabel> loseConditionLabels;

    [SerializeField]
    private UIButtonAOE giveupButton;

    [SerializeField]
    private UILabel returnButtonLabel;

    [SerializeField]
    private UILabel giveupButtonLabel;

    [SerializeField]
    private BoostItemCtrl[] boostItems;

    [SerializeField]
    private GameObject noUseBoostItemText;

    private BattleMode battleMode;

    /// <summary>
    /// Multicast delegate built in Initialize: OnCommonCloseCallback first, then the caller's
    /// callback if one was given. It is invoked only at the end of a fade-out.
    /// </summary>
    private Action closeCallback;

    /// <summary>
    /// Passed to BattleResume when the battle is resumed. When true, the BattleWinLoseCondition
    /// overload shows the panel at full alpha with no fade-in.
    /// </summary>
    private bool isResume;

    private bool isFading;

    private bool isPreBattle
    {
        get
        {
            return battleMode == BattleMode.PreBattle;
        }
    }

    private bool isBattle
    {
        get
        {
            return !isPreBattle;
        }
    }

    private bool isAsyncBattle
    {
        get
        {
            return battleMode == BattleMode.AsyncBattle;
        }
    }

    private bool isCampaignBattle
    {
        get
        {
            return battleMode == BattleMode.CampaignBattle;
        }
    }

    private bool isSyncBattle
    {
        get
        {
            return battleMode == BattleMode.SyncBattle;
        }
    }

    /// <summary>
    /// Campaign-condition overload. It always fades in, and it resets isResume so a value from an
    /// earlier Setup call is not passed to BattleResume.
    /// </summary>
    public void Setup(BattleMode mode, IList<DataModel.ICampaignCondition> winConditions, IList<DataModel.ICampaignCondition> loseConditions, Action closeCallback = null)
    {
        isResume = false;
        Initialize(mode, closeCallback);
        SetupDisplay(winConditions, loseConditions);
        StartCoroutine(FadeDialog(true));
    }

    public void Setup(BattleMode mode, IList<BattleWinLoseCondition> winConditions, IList<BattleWinLoseCondition> loseConditions, Action closeCallback = null, bool isResume = false)
    {
        Initialize(mode, closeCallback);
        SetupDisplay(winConditions, loseConditions);
        // Assigned after Initialize and SetupDisplay, but before the alpha-or-fade choice below.
        this.isResume = isResume;

        if (isResume)
        {
            mainPanel.alpha = 1.0f;
        }
        else
        {
            StartCoroutine(FadeDialog(true));
        }
    }

    /// <summary>
    /// Fades the dialog out without resuming the battle, so only the close callback runs. It is
    /// ignored during any fade, so repeated taps cannot stack fade coroutines.
    /// </summary>
    public void OnScreenTapped()
    {
        if (isFading)
        {
            return;
        }
        StartCoroutine(FadeDialog(false));
    }

    public void OnReturnBattleClick()
    {
        if (isFading)
        {
            return;
        }

        // Sync battles skip the status check. Other modes ignore the click unless the controller
        // is in Pause status.
        if (!isSyncBattle)
        {
            if (Battle.BattleBaseCtrl.Instance.CurrentStatus != Battle.BattleBaseCtrl.Status.Pause)
            {
                return;
            }
        }

        ResumeBattle();
    }

    /// <summary>
    /// Unlike the tap and return handlers, this one does not check isFading.
    /// </summary>
    public void OnGiveUpClick()
    {
        if (!isSyncBattle)
        {
            if (Battle.BattleBaseCtrl.Instance.CurrentStatus != Battle.BattleBaseCtrl.Status.Pause)
            {
                return;
            }
        }

        // Both branches build the same Negative/Positive dialog with different text keys and share
        // OnGiveupConfirmCallback, which treats button index 0 as cancel.
        if (isSyncBattle)
        {
            UICommonDialog.Show(
                DMUtility.GetDicMappedString("BATTLE_SYNC_DIALOG_GIVEUP_CONFIRM_DES"),
                UICommonDialog.ButtonStyle.Negative,
                DMUtility.GetDicMappedString("BATTLE_SYNC_DIALOG_GIVEUP_CONFIRM_NO"),
                UICommonDialog.ButtonStyle.Positive,
                DMUtility.GetDicMappedString("BATTLE_SYNC_DIALOG_GIVEUP_CONFIRM_OK"),
                OnGiveupConfirmCallback, true);
        }
        else
        {
            UICommonDialog.Show(
                DMUtility.GetDicMappedString("CAMPAIGN_DIALOG_CONFIRM_REWARD_DES"),
                UICommonDialog.ButtonStyle.Negative,
                DMUtility.GetDicMappedString("CAMPAIGN_DIALOG_CONFIRM_REWARD_NO"),
                UICommonDialog.ButtonStyle.Positive,
                DMUtility.GetDicMappedString("CAMPAIGN_DIALOG_CONFIRM_REWARD_OK"),
                OnGiveupConfirmCallback, true);
        }
    }

    /// <summary>
    /// Swaps the condition panel and the boost-item panel. conditionObj takes boostItemsObj's state
    /// before boostItemsObj flips, so if they start opposite, exactly one stays visible.
    /// </summary>
    public void OnViewChangeClick()
    {
        conditionObj.SetActive(boostItemsObj.activeSelf);
        boostItemsObj.SetActive(!boostItemsObj.activeSelf);
    }

    /// <summary>
    /// Using = rather than += drops callbacks from a previous Setup before the new one is appended.
    /// The give-up button is enabled and brightened only once tutorial progress has ended. NGUI
    /// input on the battle camera is switched on here, and OnCommonCloseCallback may switch it off
    /// on close.
    /// </summary>
    private void Initialize(BattleMode mode, Action closeCallback = null)
    {
        battleMode = mode;
        this.closeCallback = OnCommonCloseCallback;
        if (closeCallback != null)
        {
            this.closeCallback += closeCallback;
        }

        preBattleObj.SetActive(isPreBattle);
        battleObj.SetActive(isBattle);
        giveupButton.isEnabled = Model.Instance.TutorialModel.IsEndTutorialProgress;
        giveupButton.SetBrightnessImmediate(Model.Instance.TutorialModel.IsEndTutorialProgress);
        returnButtonLabel.text = DMUtility.GetDicMappedString(isSyncBattle ? SyncReturnBattleButtonKey : CampaignReturnBattleButtonKey) ;
        giveupButtonLabel.text = DMUtility.GetDicMappedString(isSyncBattle ? SyncGiveupButtonKey : CampaignGiveupButtonKey) ;
        Battle.BattleCamera.EnableNgui(true);

        // The view-change button appears only outside the battle tutorial and never in PreBattle
        // or SyncBattle. When it is shown, the condition panel starts visible and the boost list
        // is filled.
        bool isActiveViewChange = Model.Instance.TutorialModel.Progress != TutorialModel.ProgressEnum.BattleTutorial;

        viewChangeButton.SetActive(isActiveViewChange && mode != BattleMode.PreBattle && mode != BattleMode.SyncBattle);

        if (viewChangeButton.activeSelf)
        {
            conditionObj.SetActive(true);
            boostItemsObj.SetActive(false);
            SetupBoostItem();
        }
    }

    private void SetupDisplay(IList<DataModel.ICampaignCondition> winConditions, IList<DataModel.ICampaignCondition> loseConditions)
    {
        SetupConditions(winConditions, loseConditions);
    }

    private void SetupDisplay(IList<BattleWinLoseCondition> winConditions, IList<BattleWinLoseCondition> loseConditions)
    {
        // Tutorial battles put the panel at depth 201 instead of 60, so it draws above panels with
        // lower depth.
        mainPanel.depth = DataModel.BattleCondition.IsTutorial ? 201 : 60;
        SetupConditions(winConditions, loseConditions);
    }

    /// <summary>
    /// For async battles, row 0 gets the fixed localized win and lose texts with their icons, and
    /// rows 1 and 2 are blanked. Otherwise row i shows condition i if it exists and is blanked if
    /// not; for example, two win conditions fill rows 0 and 1 and clear row 2. The icon name comes
    /// from wrapping each condition in a BattleWinLoseCondition with its index.
    /// </summary>
    private void SetupConditions(IList<DataModel.ICampaignCondition> winConditions, IList<DataModel.ICampaignCondition> loseConditions)
    {
        conditionObj.SetActive(true);
        for (int i = 0; i < MaxConditionsCount; ++i)
        {
            if (isAsyncBattle)
            {
                if (i == 0)
                {
                    winConditionLabels[i].Setup(DMUtility.GetDicMappedString(AsyncBattleWinConditionKey), AsyncBattleWinConditionIconName);
                    loseConditionLabels[i].Setup(DMUtility.GetDicMappedString(AsyncBattleLoseConditionKey), AsyncBattleLoseConditionIconName);
                }
                else
                {
                    winConditionLabels[i].Setup(string.Empty, string.Empty);
                    loseConditionLabels[i].Setup(string.Empty, string.Empty);
                }
            }
            else
            {
                if (i < winConditions.Count)
                {
                    var winLoseCondition = new BattleWinLoseCondition(winConditions[i], i);
                    winConditionLabels[i].Setup(winConditions[i].Description, DMUtility.GetConditionBackgroundName(winLoseCondition.IsWinCondition, winLoseCondition));
                }
                else
                {
                    winConditionLabels[i].Setup(string.Empty, string.Empty);
                }

                if (i < loseConditions.Count)
                {
                    var winLoseCondition = new BattleWinLoseCondition(loseConditions[i], i);
                    loseConditionLabels[i].Setup(loseConditions[i].Description, DMUtility.GetConditionBackgroundName(winLoseCondition.IsWinCondition, winLoseCondition));
                }
                else
                {
                    loseConditionLabels[i].Setup(string.Empty, string.Empty);
                }
            }
        }
    }

    /// <summary>
    /// Same row layout as the campaign overload, except that sync battles also get the fixed texts,
    /// tutorial battles use the tutorial keys, and the labels are set straight from the condition
    /// objects.
    /// </summary>
    private void SetupConditions(IList<BattleWinLoseCondition> winConditions, IList<BattleWinLoseCondition> loseConditions)
    {
        conditionObj.SetActive(true);
        for (int i = 0; i < MaxConditionsCount; ++i)
        {
            if (isAsyncBattle || isSyncBattle)
            {
                if (i == 0)
                {
                    string winConditionKey = DataModel.BattleCondition.IsTutorial ? BattleTutorialWinConditionKey : AsyncBattleWinConditionKey;
                    winConditionLabels[i].Setup(DMUtility.GetDicMappedString(winConditionKey), AsyncBattleWinConditionIconName);
                    string loseConditionKey = DataModel.BattleCondition.IsTutorial ? BattleTutorialLoseConditionKey : AsyncBattleLoseConditionKey;
                    loseConditionLabels[i].Setup(DMUtility.GetDicMappedString(loseConditionKey), AsyncBattleLoseConditionIconName);
                }
                else
                {
                    winConditionLabels[i].Setup(string.Empty, string.Empty);
                    loseConditionLabels[i].Setup(string.Empty, string.Empty);
                }
            }
            else
            {
                if (i < winConditions.Count)
                {
                    winConditionLabels[i].Setup(winConditions[i]);
                }
                else
                {
                    winConditionLabels[i].Setup(string.Empty, string.Empty);
                }

                if (i < loseConditions.Count)
                {
                    loseConditionLabels[i].Setup(loseConditions[i]);
                }
                else
                {
                    loseConditionLabels[i].Setup(string.Empty, string.Empty);
                }
            }
        }
    }

    /// <summary>
    /// With no boost items in use, only the "no item" text is shown and the boostItems controls
    /// keep their previous active state. Otherwise the first min(length, boostItems.Length) slots
    /// are filled, the rest are hidden, and any items past the last slot are not shown. For
    /// example, two items and four slots leave slots 0 and 1 active and slots 2 and 3 hidden.
    /// </summary>
    private void SetupBoostItem()
    {
        DataModel.IMyItem[] useItems = DataModel.BattleCondition.UsingBoostItem;
        int length = useItems.Length;

        if (length == 0)
        {
            noUseBoostItemText.SetActive(true);
            return;
        }

        noUseBoostItemText.SetActive(false);

        for (int i = 0, max = boostItems.Length; i < max; i++)
        {
            BoostItemCtrl boostItemCtrl = boostItems[i];

            boostItemCtrl.gameObject.SetActive(i < length);

            if (i < length)
            {
                DataModel.IMyItem item = useItems[i];
                boostItemCtrl.Setup(item.Atlas, Daughters.CategoryEnum.Battle, item.Graphic, item.Name, item.UseMessage);
            }
        }
    }

    /// <summary>
    /// The model resume is called at once rather than after the fade finishes. Sync battles only
    /// fade.
    /// </summary>
    private void ResumeBattle()
    {
        StartCoroutine(FadeDialog(false));

        if (!isSyncBattle)
        {
            BattleMainModel.Instance.BattleResume(isResume);
        }
    }

    /// <summary>
    /// Index 0 is the Negative button and leaves the dialog open. Any other index resumes the
    /// battle and then ends it as a loss.
    /// </summary>
    private void OnGiveupConfirmCallback(int index)
    {
        if (index == 0)
        {
            return;
        }

        ResumeBattle();

        BattleMainModel.Instance.BattleEnd(BattleFinishType.Lose, false, true, false, null);
    }

    /// <summary>
    /// Turns NGUI input on the battle camera back off, but only when a build ring menu exists.
    /// </summary>
    private void OnCommonCloseCallback()
    {
        if (Battle.UI.BuildRingMenu.Menu != null)
        {
            Battle.BattleCamera.EnableNgui(false);
        }
    }

    /// <summary>
    /// Linear fade over 0.3 s measured with NGUI's RealTime.deltaTime, which does not depend on
    /// Time.timeScale. The rate is computed before time advances, so the first frame shows the
    /// start alpha. The loop stops after the frame whose rate reached 1, and because Lerp clamps,
    /// that frame sets the end alpha exactly. For example, after 0.1 s a fade-in gives rate 0.333
    /// and alpha 0.333.
    /// </summary>
    private IEnumerator FadeDialog(bool isFadeIn)
    {
        var spf = new WaitForEndOfFrame();
        float time = 0;
        float rate = 0;

        int from = isFadeIn ? 0 : 1;
        int to = isFadeIn ? 1 : 0;

        isFading = true;

        while (rate < 1f)
        {
            rate = time / 0.3f;

            float alpha = Mathf.Lerp(from, to, rate);

            mainPanel.alpha = alpha;

            yield return spf;

            time += RealTime.deltaTime;

        }

        isFading = false;

        if (!isFadeIn && closeCallback != null)
        {
            closeCallback();
        }
    }
}
