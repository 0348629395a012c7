/*
 * Moves the main camera to the area of a chosen building type, then runs a callback once the move
 * has finished. The constructor works out the target point once, from battle models. SetUp blocks
 * all taps and starts the camera move and zoom. The camera's arrival lambda only sets isComplete.
 * A later Update sees that flag, sets isEnd and invokes the callback. The isEnd guard stops the
 * callback from running on the Updates that follow.
 */
using BattleModel;
using UnityEngine;

/// <summary>
/// 指定の建物エリアまでカメラを移動させるコマンド
/// </summary>
public sealed class TutorialBattleCameraMoveBuildingAreaCommand : AbstractTutorialCommand
{


    /// <summary>
    /// Fixed at construction. It is Vector3.zero for building types the switch does not list, and
    /// also when no resource land exists.
    /// </summary>
    private readonly Vector3 TargetPosition;

    private readonly System.Action callback;
    private Sisters.BattleBuildingType buildingType;
    /// <summary>
    /// Set only by the camera move's arrival lambda in SetUp, and read through IsComplete.
    /// </summary>
    private bool isComplete = false;
    /// <summary>
    /// Once true, Update returns early, so the callback is never invoked a second time.
    /// </summary>
    private bool isEnd = false;

    #region constructor



    public TutorialBattleCameraMoveBuildingAreaCommand(System.Action callback, Sisters.BattleBuildingType buildingType, ITutorialNode node, UIButtonAOE button, Transform effectRoot) 
        : base(node, button, effectRoot, 0)
    {
        
        this.callback = callback;
        this.buildingType = buildingType;
        // Frontline, siege_workshop and watchtower all resolve to the same point: the player's
        // garrison centre plus (120, 0, 120). Only resource_building uses a different source.
        switch (buildingType)
        {
        case Sisters.BattleBuildingType.resource_building :
                TargetPosition = GetResourceLandBuildPosition();
                break;
            case Sisters.BattleBuildingType.frontline:
                TargetPosition = GetFrontlineBuildPosition();
                break;
            case Sisters.BattleBuildingType.siege_workshop:
                TargetPosition = GetSiegeWorkshopBuildPosition();
                break;
            case Sisters.BattleBuildingType.watchtower:
                TargetPosition = GetWatchTowerBuildPosition();
                break;
            default:
                TargetPosition = Vector3.zero;
                break;
        }
    }
    #endregion 



    #region AbstractTutorialCommand メソッド

    public override bool NeedPreventDefault { get { return true; } }
    public override bool IsComplete { get {return this.isComplete; } }
    public override bool IsChangeSceen { get { return false; } }

    public override void SetUp()
    {
        base.SetUp();



        Camera camera = Camera.main;
        var cameraCtrl = camera.GetComponent<Battle.BattleCamera>();

        // 指を動かせないように、タップ領域を最大に設定
        SetTapArea(Vector3.zero, Vector3.zero);
        // Zooms to MinDistance. The arrival lambda does not call the callback directly; it only
        // raises the flag, and Update acts on it on a later frame.
        cameraCtrl.MoveAndZoomForTarget(
            TargetPosition, cameraCtrl.MinDistance, 350, false,
            () =>
            {

                this.isComplete = true;
            }
        );
    }

    public override void Update()
    {
        base.Update();

        if (this.isEnd)
        {
            return;
        }
        // base.Update runs before this check on every frame, including frames after the callback
        // has fired.
        if (this.IsComplete)
        {
            this.isEnd = true;
            if (this.callback != null)
            {

                this.callback();
            }
        }
 
       
    }

    #endregion


    Vector3 GetResourceLandBuildPosition()
    {
        // The loop returns on its first element, so only the first resource land is used. Its
        // centre is pushed 120 along z, so (10, 0, 50) becomes (10, 0, 170). An empty collection
        // falls through to Vector3.zero.
        foreach (BattleResourceLandModel land in BattleResourceLandModel.ResourceLands)
        {
            var pos = land.CenterPosition; 
            pos.z = pos.z + 120;
            return pos;
           
        }
        return Vector3.zero;
    }

    Vector3 GetFrontlineBuildPosition()
    {
        // Looks up the garrison of the player's own army group. A centre of (0, 0, 0) yields (120,
        // 0, 120).
        var myGarrison = BattleGarrisonModel.Get(DataModel.BattleCondition.MyArmy.GroupID);
      
            Vector3 centerPos =  myGarrison.CenterPosition;
            centerPos = centerPos + new Vector3(120, 0, 120);
            return centerPos;
        
    }

    Vector3 GetSiegeWorkshopBuildPosition()
    {
        var myGarrison = BattleGarrisonModel.Get(DataModel.BattleCondition.MyArmy.GroupID);

        Vector3 centerPos = myGarrison.CenterPosition;
        centerPos = centerPos + new Vector3(120, 0, 120);
        return centerPos;

    }

    Vector3 GetWatchTowerBuildPosition()
    {
        var myGarrison = BattleGarrisonModel.Get(DataModel.BattleCondition.MyArmy.GroupID);

        Vector3 centerPos = myGarrison.CenterPosition;
        centerPos = centerPos + new Vector3(120, 0, 120);
        return centerPos;

    }
}
