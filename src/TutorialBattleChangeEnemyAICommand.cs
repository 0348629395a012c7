/*
 * Switches the enemy battalion's AI on or off during SetUp. On the first Update after that, it
 * marks itself complete and invokes the callback. The isSetup and isComplete flags together make
 * the callback run at most once, and never before SetUp.
 */
using BattleModel;

using System;

public sealed class TutorialBattleChangeEnemyAICommand : AbstractTutorialCommand
{
   private  System.Action callback;

    private bool aiActive;

    private bool isSetup = false;
    private bool isComplete = false;

    #region constructor

    public TutorialBattleChangeEnemyAICommand(System.Action callback, int active, ITutorialNode node, UIButtonAOE button, UnityEngine.Transform effectRoot) 
        : base(node, button, effectRoot, 0)
    {
        this.callback = callback;
        // Any nonzero value enables the AI, and 0 disables it.
        this.aiActive = active == 0 ? false : true;
        this.isComplete = false;
    }
    #endregion 



    #region AbstractTutorialCommand メソッド

    public override bool NeedPreventDefault { get { return true; } }
    public override bool IsComplete { get { return this.isComplete; } }
    public override bool IsChangeSceen { get { return false; } }

    public override void SetUp()
    {
        base.SetUp();

        // The enemy is taken to be the battalion that is not the player's own group. If its
        // display object is not a Battle.Battalion, the AI state is left alone, but the command
        // still completes.
        BattleBattalionModel enemyBattalion = BattleBattalionModel.GetOtherBattalion(DataModel.BattleCondition.MyArmy.GroupID);

        var battalion = Battle.DisplayObject.GetDisplayObject(enemyBattalion) as Battle.Battalion;
        if (battalion != null)
        {

            battalion.ActiveAI(this.aiActive);
        }


        SetTapArea(UnityEngine.Vector3.zero, UnityEngine.Vector3.zero);
        this.isSetup = true;
    }


    public override void Update()
    {
        base.Update();


        // Without isSetup, an Update arriving before SetUp would complete the step before the AI
        // change had happened.
        if (this.isSetup == false || this.isComplete == true)
        {
            return;
        }
        this.isComplete = true;
        if (this.callback != null)
        {
            this.callback();
        }
    }

    #endregion
}
