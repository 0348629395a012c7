/*
 * Confirms a change of civilization: when enabled it shows the gem cost, the player's gems and the
 * remaining time. Init must set the target civilization ID before the change button is used.
 * Change opens the gem purchase dialog when money is short and otherwise runs onChangeCallback.
 * Cancel closes the screen and then runs onCancelCallback.
 */
using System;
using UnityEngine;
using DataModel;

public class CivilizationChangeDialog : UISceneNode {
    public Action onChangeCallback;
    public Action onCancelCallback;

    [SerializeField]
    private UILabel cost;
    [SerializeField]
    private UILabel current;
    [SerializeField]
    private UILabel time;

    private int civilizationId;

    private int costGem;
    private int currentGem;

    #region CreateScreen
    public override string Name { get { return "CivilizationChangeDialog"; } }

    public override UISceneAttributes Attributes { get { return UISceneAttributes.StrongDialog; } }

    #endregion

    public void Init(int civilizationId) {
        this.civilizationId = civilizationId;
    }

    public void OnClickCancel() {
        UISceneManager.Instance.RemoveScreen();
        if(onCancelCallback != null) {
            onCancelCallback();
        }
        ClearCallback();
    }

    /// <summary>
    /// On the success path this method does not remove the screen itself; it only runs the callback
    /// and then clears both callbacks so neither fires twice.
    /// </summary>
    public void OnClickChange() {
        DataModel.ChangeCivilizationStatus status =  Model.Instance.D.City.PlayerCivilization.GetChangeCivilizationStatus(civilizationId);

        if(status == DataModel.ChangeCivilizationStatus.MONEY_NOT_ENOUGH) {
            SimpleBuyingDialog.ShowVirtualMoney(costGem, null, null, null);
        } else {
            if(onChangeCallback != null) {
                onChangeCallback();
            }
            ClearCallback();
        }
    }


    public override void OnBackKey() {
        OnClickCancel();
    }

    private void ClearCallback () {
        onChangeCallback = null;
        onCancelCallback = null;
    }

    /// <summary>
    /// Values are re-read every time the object is enabled, so the labels reflect the current cost
    /// and gems each time it is shown.
    /// </summary>
    private void OnEnable () {
        costGem = Model.Instance.D.City.PlayerCivilization.CostChangeCivilization;
        currentGem = Model.Instance.D.PlayerService.VirtualMoney;

        long timeMillis =  Model.Instance.D.City.PlayerCivilization.RemainingTimeCivilization;

        cost.text = costGem.ToString();
        current.text = currentGem.ToString();
        time.text = TimeFormat.RemainTime(timeMillis);
    }
}
