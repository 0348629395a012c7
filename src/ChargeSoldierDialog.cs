/*
 * Shows a confirmation dialog before battle for refilling missing deck soldiers, or for only
 * shortening their training time, with the gem cost. Show first runs a loading command that makes
 * sure the unit resource bundle is available. It then opens the prefab, stores the five callbacks
 * and calls Init. Init decides the mode and fills the text, the buttons and one thumbnail per
 * short soldier. The click handlers close the screen and report the outcome through the stored
 * callbacks. OnClickCharge checks validation, shortening and gems in turn before it spends
 * anything.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using DataModel;

public class ChargeSoldierDialog : UISceneNode {
    [SerializeField]
    private BatchTrainingSoldierThumbnailCtrl[] soldierThumbnails;
    [SerializeField]
    private UISmartGrid thumbnailGrid;
    [SerializeField]
    private UILabel cost;
    [SerializeField]
    private UILabel current;
    [SerializeField]
    private UILabel description;
    [SerializeField]
    private GameObject cancelBtn;
    [SerializeField]
    private GameObject battleBtn;
    [SerializeField]
    private GameObject chargeBtn;
    [SerializeField]
    private UILabel chargeBtnLabel;


    /// <summary>
    /// True when only the training time is shortened instead of soldiers being charged. It selects
    /// the cost, the button text, the description and the action in OnClickCharge.
    /// </summary>
    private bool isShortenTimeOnly;
    /// <summary>
    /// Gem cost of the chosen action; InitGemLabel sets it and OnClickCharge compares it to the
    /// player's gems.
    /// </summary>
    private int allCost;
    private Action onChargeConfirmed;
    private Action onChargeSkipped;
    private Action onChargeCanceled;
    private Action onBackFromGemShop;
    private Func<bool> onValidated;

    #region CreateScreen
    public override string Name { get { return "ChangeSoldierDialog"; } }

    public override UISceneAttributes Attributes { get { return UISceneAttributes.StrongDialog; } }

    /// <summary>
    /// The command finishes when count reaches required. If the bundle is already held, required
    /// stays 1 and Process's own increment finishes it. Otherwise required becomes 2 and the load
    /// callback supplies the second increment.
    /// </summary>
    private class ChargeSoldierDialogLoadingCommand : ILoadingIndicatorCommand {
        int count = 0;
        int required = 1;
        public bool isDone { get { return required == count; } }


        public void Process() {
            if(!ResourceManager.ReserveIfContains("ui-units.unity3d|units", null)) {
                required++;
                ResourceManager.AddLoadRequest<GameObject>("ui-units.unity3d|units", Daughters.PriorityEnum.Asynchronous, Daughters.LifeTimeEnum.OnLevelChange, delegate(Type type, string name) {
                    count++;
                });
            }
            count++;
        }
    }

    /// <summary>
    /// onValidated is optional. When it is given and returns false, pressing charge just closes the
    /// dialog.
    /// </summary>
    public static void Show(Action onChargeCanceled, Action onChargeConfirmed, Action onChargeSkipped, Action onBackFromGemShop, Func<bool> onValidated = null) {
        UISceneManager.Instance.ProcessLoadingIndicatorCommand(new ChargeSoldierDialogLoadingCommand(), delegate {
            UISceneManager.Instance.AddScreen("Prefabs/PreBattle/ChargeSoldierDialog", new TransitionDialog(), Daughters.CategoryEnum.PreBattle, delegate(GameObject go) {
                ChargeSoldierDialog dialog = go.GetComponent<ChargeSoldierDialog>();
                dialog.onChargeCanceled = onChargeCanceled;
                dialog.onChargeConfirmed = onChargeConfirmed;
                dialog.onChargeSkipped = onChargeSkipped;
                dialog.onBackFromGemShop = onBackFromGemShop;
                dialog.onValidated = onValidated;
                dialog.Init();
            });
        }, true);
    }
    #endregion

    private void Init() {
        IBattleService IBattleService = Model.Instance.D.BattleService;
        isShortenTimeOnly = IBattleService.CalcProducingSoldiersShortenDeckFull();

        allCost = int.MaxValue;

        InitGemLabel();
        // The button label and the description below both depend on the mode and on whether battle
        // can start now, giving four description texts.
        if(isShortenTimeOnly) {
            chargeBtnLabel.text = DMUtility.GetDicMappedString("BATTLE_MILITARY_CONFIRM_DIALOG_SHOTER");
        } else {
            chargeBtnLabel.text = DMUtility.GetDicMappedString("BATTLE_MILITARY_CONFIRM_DIALOG_CHARGE");
        }

        SetupButtons(IBattleService.CanStartBattle);

        // 描述
        if(isShortenTimeOnly) {
            if(IBattleService.CanStartBattle) {
                description.text = DMUtility.GetDicMappedString("BATTLE_MILITARY_CONFIRM_DIALOG_SHOTER_ALERT_DES");
            } else {
                description.text = DMUtility.GetDicMappedString("BATTLE_MILITARY_CHARGE_DIALOG_SHOTER_ATTENTION_DES");
            }
        } else {
            if(IBattleService.CanStartBattle) {
                description.text = DMUtility.GetDicMappedString("BATTLE_MILITARY_CONFIRM_DIALOG_ALERT_DES");
            } else {
                description.text = DMUtility.GetDicMappedString("BATTLE_MILITARY_CHARGE_DIALOG_ATTENTION_DES");
            }
        }

        int slotIndex = 0;
        IList<IHeroSoldier> heroSoldiers = Model.Instance.D.DeckService.ActiveDeck.GetHeroSoldiers();
        Dictionary<int, int> soldierShortage = IBattleService.SoldierShortage;
        List<int> soldierIDList = new List<int>();
        // Builds one thumbnail per distinct deck soldier ID with a positive shortage, in deck
        // order. Null entries, soldiers with no shortage entry and repeated IDs are skipped. The
        // number of such IDs must not exceed soldierThumbnails.Length, since slotIndex indexes the
        // array directly.
        foreach(IHeroSoldier hc in heroSoldiers) {
            if(hc == null) {
                continue;
            }
            if(hc.GetSoldier() == null) {
                continue;
            }

            int soldierID = hc.GetSoldier().ID;
            if(!soldierShortage.ContainsKey(soldierID)) {
                continue;
            }

            if(soldierIDList.Contains(soldierID)) {
                continue;
            }

            // The ID is recorded before the shortage check, so a later duplicate of a
            // zero-shortage soldier is also skipped.
            soldierIDList.Add(soldierID);

            int shortage = soldierShortage[soldierID];
            if(shortage > 0) {
                soldierThumbnails[slotIndex].SetupThumbnail(soldierID, shortage, Daughters.CategoryEnum.PreBattle);
                soldierThumbnails[slotIndex].gameObject.SetActive(true);
                slotIndex++;
            }
        }

        // Hides the slots left unused, then repositions the grid so the visible thumbnails close
        // up.
        for(; slotIndex < soldierThumbnails.Length; slotIndex++) {
            soldierThumbnails[slotIndex].gameObject.SetActive(false);
        }
        thumbnailGrid.Reposition();
    }


    private void InitGemLabel() {
        IBattleService IBattleService = Model.Instance.D.BattleService;
        if(isShortenTimeOnly) {
            allCost = IBattleService.CalcShortenTimeOnlyCost;
        } else {
            allCost = IBattleService.ChargeSoldierCost;
        }
        cost.text = allCost.ToString();

        int virtualMoney = Model.Instance.D.PlayerService.VirtualMoney;
        current.text = virtualMoney.ToString();

        // 不足していたら赤く表示
        if(allCost > virtualMoney) {
            current.GetComponent<UILabelAOE>().FontColor = UILabelAOE.FontColorType.Warning;
        } else {
            current.GetComponent<UILabelAOE>().FontColor = UILabelAOE.FontColorType.Brown;
        }
    }

    public void OnClickCancel() {
        UISceneManager.Instance.RemoveScreen();
        if(onChargeCanceled != null) {
            onChargeCanceled();
        }
    }

    public void OnClickBattle() {
        UISceneManager.Instance.RemoveScreen();
        if(onChargeSkipped != null) {
            onChargeSkipped();
        }
    }

    /// <summary>
    /// Checks run in order, and each early return leaves the action undone: failed validation
    /// closes the dialog; in shorten mode a cost of zero or less means training already finished,
    /// so an error is shown and the dialog stays open; too few gems opens the gem purchase dialog,
    /// whose third callback is OnClickCancel.
    /// </summary>
    public void OnClickCharge() {
        if(onValidated != null && !onValidated()) {
            UISceneManager.Instance.RemoveScreen();
            return;
        }

        IBattleService IBattleService = Model.Instance.D.BattleService;

        if(isShortenTimeOnly && IBattleService.CalcShortenTimeOnlyCost <= 0) {
            UICommonDialog.Show(DMUtility.GetDicMappedString("CITY_ERROR_DIALOG_SOLDIER_TRAINING_FINISHED_DES"), UICommonDialog.ButtonStyle.Positive, DMUtility.GetDicMappedString("CITY_ERROR_DIALOG_SOLDIER_TRAINING_FINISHED_OK"), null);
            return;
        }

        if(allCost > Model.Instance.D.PlayerService.VirtualMoney) {
            SimpleBuyingDialog.ShowVirtualMoney(allCost, onBackFromGemShop, onBackFromGemShop, (Action)OnClickCancel);
            return;
        }


        if(isShortenTimeOnly) {
            IBattleService.ShortTimeAllProducingSoldiers();
            UISceneManager.Instance.RemoveScreen();
            if(onChargeConfirmed != null) {
                onChargeConfirmed();
            }
        } else {
            // Only AutoChargeRequired charges soldiers. The two limit states show a two-button
            // notice instead, and any other status does nothing.
            switch(IBattleService.ChargeSoldierStatus) {
                case BattleAutoChargeLogicType.LimitSoldierPool:
                    UICommonDialog.Show(
                        DMUtility.GetDicMappedString("BATTLE_MILITARY_CONFIRM_LIMIT_KEEP_SOLDIER_DES"),
                        UICommonDialog.ButtonStyle.Negative, DMUtility.GetDicMappedString("BATTLE_MILITARY_CONFIRM_LIMIT_KEEP_SOLDIER_NO"),
                        UICommonDialog.ButtonStyle.Neutral, DMUtility.GetDicMappedString("BATTLE_MILITARY_CONFIRM_LIMIT_KEEP_SOLDIER_MAP"), delegate(int type) {
                            // Button type 1 removes every screen down to the root; any other
                            // choice reports a cancel.
                            if(type == 1) {
                                UISceneManager.Instance.RemoveUntilRoot();
                            } else {
                                if(onChargeCanceled != null) {
                                    onChargeCanceled();
                                }
                            }
                        }, true);
                    break;
                case BattleAutoChargeLogicType.LimitBuildCapacity:
                    UICommonDialog.Show(
                        DMUtility.GetDicMappedString("BATTLE_MILITARY_CONFIRM_TRAINING_LIMIT_BUILD_CAPACITY_DES"),
                        UICommonDialog.ButtonStyle.Negative, DMUtility.GetDicMappedString("BATTLE_MILITARY_CONFIRM_TRAINING_LIMIT_BUILD_CAPACITY_NO"),
                        UICommonDialog.ButtonStyle.Neutral, DMUtility.GetDicMappedString("BATTLE_MILITARY_CONFIRM_TRAINING_LIMIT_BUILD_CAPACITY_MAP"), delegate(int type) {
                            if(type == 1) {
                                UISceneManager.Instance.RemoveUntilRoot();
                            } else {
                                if(onChargeCanceled != null) {
                                    onChargeCanceled();
                                }
                            }
                        }, true);
                    break;
                case BattleAutoChargeLogicType.AutoChargeRequired:
                    IBattleService.ChargeSoldier();
                    UISceneManager.Instance.RemoveScreen();
                    if(onChargeConfirmed != null) {
                        onChargeConfirmed();
                    }
                    break;
            }
        }
    }

    public override void OnBackKey() {
        OnClickCancel();
    }

    /// <summary>
    /// The battle button appears only when battle can start. Cancel and charge then move to ±200 to
    /// make room for it in the middle, and otherwise sit at ±100.
    /// </summary>
    private void SetupButtons(bool canBattle) {
        battleBtn.SetActive(canBattle);
        if(canBattle) {
            cancelBtn.transform.localPosition = Vector3.left * 200f;
            chargeBtn.transform.localPosition = Vector3.right * 200f;
        } else {
            cancelBtn.transform.localPosition = Vector3.left * 100f;
            chargeBtn.transform.localPosition = Vector3.right * 100f;
        }
    }
}
