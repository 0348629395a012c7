/*
 * Points the player at the spawn-weapon ring-menu button for a given siege type. When the step
 * completes, it presses that button, advances the battle by a zero-time step, and deselects the
 * player's workshop. The constructor looks up the workshop's display object once. SetUp places the
 * effect and clones the button. Complete uses both of these.
 */
using Battle.UI;
using BattleModel;
using UnityEngine;

/// <summary>
/// 攻城兵器を作成するコマンド
/// </summary>
public sealed class TutorialBattleSpawnWeaponCommand : AbstractTutorialCommand
{
    /// <summary>作成する兵器</summary>
    private Sisters.WeaponSiegeType weaponType;

    private UIButtonAOE target;

    /// <summary>
    /// Display object of the first player-group workshop. It stays null if the player has none.
    /// </summary>
    private Battle.DisplayObject workshopObj;

    #region constructor
    public TutorialBattleSpawnWeaponCommand(Sisters.WeaponSiegeType weaponType, ITutorialNode node, UIButtonAOE button, Transform effectRoot) 
        : base(node, button, effectRoot, 0)
    {

        this.weaponType = weaponType;


        foreach (var model in BattleBuildingModel.BuildingModels)
        {
            if (model is BattleWorkshopModel && model.IsPlayerGroup())
            {
                var workshopModel = model as BattleWorkshopModel;
                this.workshopObj = Battle.DisplayObject.GetDisplayObject(workshopModel);
                break;
            }
        }

    }
    #endregion 



    #region AbstractTutorialCommand メソッド

    public override bool NeedPreventDefault { get {return true; }}
    public override bool IsComplete { get { return true; } }
    public override bool IsChangeSceen { get { return false; } }

    public override void SetUp()
    {
        base.SetUp();

        target = SpawnWeaponRingMenu.Menu.GetButtonItem(this.weaponType);

        if (target != null)
        {
            var effectPos = target.transform.localPosition;

            // Adds each ancestor's localPosition up to and including the UI root to place the
            // effect in root space. Scale and rotation are ignored.
            for (var parent = target.transform; parent != UISceneManager.Instance.Root.transform; parent = parent.parent)
            {
                effectPos += parent.parent.localPosition;
            }

            this.CloneTarget(target);
            ShowEffect(effectPos, Quaternion.Euler(0F, 180F, 0F));
        }
    }

    public override bool Complete()
    {
        if (base.Complete())
        {
            EventDelegate.Execute(target.buttonEvent.onClick);


            // A zero-time step with the battle resumed, after which it is paused again.
            BattleModel.BattleMainModel.Instance.BattleResume(false);
            BattleModel.BattleMainModel.Instance.Execute(0F);
            BattleModel.BattleMainModel.Instance.BattlePause();

            // The workshop is taken out of selection only when one was found at construction.
            if (this.workshopObj != null)
            {
                this.workshopObj.OnDeviateOutOfSelect();
            }
            return true;
        }

        return false;
    }

    #endregion
}
