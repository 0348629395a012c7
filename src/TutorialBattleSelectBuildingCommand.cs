/*
 * Points the player at the first of their own buildings of a given type and lets the completing
 * tap select it. SetUp blocks taps and moves the camera to the building. When the camera arrives,
 * it sizes and places the tap effect from the building's box collider and the camera's view. From
 * then on, Update keeps the tappable area aligned with the effect's position and that size.
 * Complete forwards the tap to the building.
 */
using BattleModel;
using UnityEngine;

/// <summary>
/// 指定した建物を選択するコマンド
/// </summary>
public sealed class TutorialBattleSelectBuildingCommand : AbstractTutorialCommand
{


    /// <summary>
    /// Tap-area size in NGUI units. It stays zero until the camera's arrival lambda sets it.
    /// </summary>
    private Vector3 size;

    /// <summary>目標の建物</summary>
    private readonly BattleBuildingModel TargetBuildingModel;

    #region constructor

    public TutorialBattleSelectBuildingCommand(Sisters.BattleBuildingType buildingType, ITutorialNode node, UIButtonAOE button, Transform effectRoot) 
        :base(node, button, effectRoot, 0)
    {

        // Takes the first player-group building whose parameter type matches. If none matches,
        // TargetBuildingModel stays null.
        foreach (var model in BattleBuildingModel.BuildingModels)
        {

            var parameterModel = model.ParameterModel as BattleBuildingParameterModel;
            if( parameterModel.buildingType == buildingType && model.IsPlayerGroup())
            {
                this.TargetBuildingModel = model;
                break;
            }

        }

    }
    #endregion 



    #region AbstractTutorialCommand メソッド

    public override bool NeedPreventDefault { get { return true; } }
    public override bool IsComplete { get { return true; } }
    public override bool IsChangeSceen { get { return false; } }

    public override void SetUp()
    {
        base.SetUp();

        Camera camera = Camera.main;
        var cameraCtrl = camera.GetComponent<Battle.BattleCamera>();
        // The UIRoot is read from the top of the effect root's hierarchy. Its pixelSizeAdjustment
        // converts screen pixels to NGUI units.
        UIRoot root = this.effectRoot.transform.root.GetComponent<UIRoot>();

        Battle.DisplayObject buildingObject = Battle.DisplayObject.GetDisplayObject(TargetBuildingModel);

        // 指を動かせないように、タップ領域を最大に設定
        SetTapArea(Vector3.zero, Vector3.zero);

        Vector3 pos = TargetBuildingModel.CenterPosition;

        // The camera moves in to MinDistance, and the size maths below uses the same distance.
        cameraCtrl.MoveAndZoomForTarget(
            pos, cameraCtrl.MinDistance, 350, false,
            () =>
            {
                // NGUIにおいて、オブジェクトのサイズはPixel単位でなくワールド単位を用いて表す。
                // 対象のスクリーンサイズは設定値で変化し得る。
                // これを考慮に入れたうえで、NGUIオブジェクトのサイズを求める。
                // なお、計算ではZ軸回転はないことを前提とする。

                // カメラの視界角度を考慮した、1Pixelあたりの長さ
                float lengthPerPixel = (2 * cameraCtrl.MinDistance * Mathf.Tan((camera.fieldOfView * 0.5f) * Mathf.Deg2Rad)) / Screen.height;

                // 注目対象（ここでは建物）のコライダーサイズから、NGUIオブジェクトのワールド単位でのサイズに変換する
                var collider = buildingObject.GetComponentInChildren<BoxCollider>();
                // NGUI units per world unit. With distance 100, a 60° field of view and 1080
                // screen rows, lengthPerPixel is 2·100·tan30° / 1080 ≈ 0.107. A
                // pixelSizeAdjustment of 1 then gives a factor of about 9.35.
                float scaleFactor = root.pixelSizeAdjustment / lengthPerPixel;
                // Uses the diagonal of the collider's x–z footprint, so x = 3 and z = 4 give 5
                // before scaling.
                float widthXZ = Mathf.Sqrt(
                    Mathf.Pow(collider.size.x, 2f) + Mathf.Pow(collider.size.z, 2f)
                ) * scaleFactor;
                float height = collider.size.y * scaleFactor;

                // カメラの注視点高さ（Scene01の場合0）に対象物が、カメラに向かって垂直方向に存在すると仮定して、
                // 垂直方向の長さをカメラの角度から求める
                float theta = camera.transform.eulerAngles.x * Mathf.Deg2Rad; // カメラの傾斜角度
                // Projects the standing height and the ground footprint onto the screen's vertical
                // axis. With θ = 30°, height 2 and width 5, this gives 2·0.866 + 5·0.5 ≈ 4.23
                // before scaling.
                float heightVertical = height * Mathf.Cos(theta) + widthXZ * Mathf.Sin(theta); // 垂直方向高さ

                // effectのスケールを計算
                size = new Vector3(widthXZ, heightVertical, 1f);

                // effect
                ShowEffect(Vector3.zero, Quaternion.Euler(0F, 0F, 0F));

                // 座標調整 NGUIの座標系に変換したいので変換
                Vector3 targetPosition = cameraCtrl.WorldToNGUIScreen(TargetBuildingModel.CenterPosition);
                // Zeroing z keeps the effect on the UI plane, whatever depth the conversion
                // returns.
                targetPosition.z = 0f;

                tapEffect.Target.transform.localPosition = targetPosition;
            });
        

    }

    /// <summary>
    /// After base.Complete accepts the step, the building's display object receives a simple tap,
    /// as if the player had touched it directly.
    /// </summary>
    public override bool Complete()
    {
        if (base.Complete())
        {
            Battle.DisplayObject buildingObject = Battle.DisplayObject.GetDisplayObject(TargetBuildingModel);
            buildingObject.OnSimpleTap();
            return true;
        }

        return false;
    }

    /// <summary>
    /// Until the effect exists, the full-block tap area from SetUp remains in place. After that,
    /// the area follows the effect's local position on every frame.
    /// </summary>
    public override void Update()
    {
        base.Update();

        if (tapEffect != null && tapEffect.Target != null)
        {
            SetTapArea(tapEffect.Target.transform.localPosition, size);
        }
    }

    #endregion
}
