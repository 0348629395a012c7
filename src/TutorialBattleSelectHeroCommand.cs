/*
 * Points the player at the first sortied hero of their own group and lets the completing tap
 * select it. SetUp moves the camera to the hero at CameraDistance. On arrival, it sizes the tap
 * effect from the hero's sphere collider and places the effect at the hero's screen position.
 * Update keeps the tap area on the effect. Complete first releases the group's garrison selection
 * and then taps the hero.
 */
using BattleModel;
using UnityEngine;

/// <summary>
/// 指定したユニットを選択するコマンド
/// </summary>
public sealed class TutorialBattleSelectHeroCommand : AbstractTutorialCommand
{
    /// <summary>
    /// Tap-area size in NGUI units. It is zero until the camera's arrival lambda computes it.
    /// </summary>
    private Vector3 size;

    /// <summary>目標のユニット</summary>
    private readonly BattleHeroModel TargetHeroModel;

    #region constructor

    /// <summary>
    /// The hero is chosen by the first model that is both sortied and in the player group. The
    /// heroIndex argument is not consulted.
    /// </summary>
    public TutorialBattleSelectHeroCommand(int heroIndex,  ITutorialNode node, UIButtonAOE button, Transform effectRoot) 
        : base(node, button, effectRoot, 0)
    {

        foreach (var model in BattleHeroModel.HeroModels)
        {
            if (model.IsSortying() && model.IsPlayerGroup())
            { 
                this.TargetHeroModel = model;
                break;
            }
        }

        if(this.TargetHeroModel == null)
        {
            // Construction fails if no hero of the player's group has sortied.
            throw new UnityEngine.UnityException("target hero model is not found...");
        }

    }
    #endregion 



    #region AbstractTutorialCommand メソッド

    public override bool NeedPreventDefault { get {return true; }}
    public override bool IsComplete { get {return true; }}
    public override bool IsChangeSceen { get { return false; } }

    public override void SetUp()
    {
        base.SetUp();

        Camera camera = Camera.main;
        var cameraCtrl = camera.GetComponent<Battle.BattleCamera>();
        UIRoot root = this.effectRoot.transform.root.GetComponent<UIRoot>();

        Battle.DisplayObject heroObject = Battle.DisplayObject.GetDisplayObject(TargetHeroModel);

        // 指を動かせないように、タップ領域を最大に設定
        SetTapArea(Vector3.zero, Vector3.zero);

        Vector3 pos = TargetHeroModel.CenterPosition;

        cameraCtrl.MoveAndZoomForTarget(
            pos, cameraCtrl.CameraDistance, 350, false,
            () =>
            {
                // NGUIにおいて、オブジェクトのサイズはPixel単位でなくワールド単位を用いて表す。
                // 対象のスクリーンサイズは設定値で変化し得る。
                // これを考慮に入れたうえで、NGUIオブジェクトのサイズを求める。
                // なお、計算ではZ軸回転はないことを前提とする。

                // カメラの視界角度を考慮した、1Pixelあたりの長さ
                float lengthPerPixel = (2 * cameraCtrl.CameraDistance * Mathf.Tan((camera.fieldOfView * 0.5f) * Mathf.Deg2Rad)) / Screen.height;

                // 注目対象（ここではユニット）のコライダーサイズから、NGUIオブジェクトのワールド単位でのサイズに変換する
                var collider = heroObject.GetComponentInChildren<SphereCollider>();
                // Converts world units to NGUI units. It uses CameraDistance, the same distance
                // the camera move above was asked for, so the per-pixel length matches the final
                // view.
                float scaleFactor = root.pixelSizeAdjustment / lengthPerPixel;
                // Treats the sphere as a square footprint with side equal to the radius, giving a
                // width of radius·√2. A radius of 2 with a scale factor of 10 gives about 28.28.
                float widthXZ = Mathf.Sqrt(
                    Mathf.Pow(collider.radius, 2f) + Mathf.Pow(collider.radius, 2f)
                ) * scaleFactor;
                float height = collider.radius * scaleFactor;

                // カメラの注視点高さ（Scene01の場合0）に対象物が、カメラに向かって垂直方向に存在すると仮定して、
                // 垂直方向の長さをカメラの角度から求める
                float theta = camera.transform.eulerAngles.x * Mathf.Deg2Rad; // カメラの傾斜角度
                // Continuing that example with θ = 30° and height 20: 20·0.866 + 28.28·0.5 ≈
                // 31.46.
                float heightVertical = height * Mathf.Cos(theta) + widthXZ * Mathf.Sin(theta); // 垂直方向高さ

                // effectのスケールを計算
                size = new Vector3(widthXZ, heightVertical, 1f);


                // effect
                ShowEffect(Vector3.zero, Quaternion.Euler(0F, 0F, 0F));

                // 座標調整 NGUIの座標系に変換したいので変換
                Vector3 targetPosition = cameraCtrl.WorldToNGUIScreen(TargetHeroModel.CenterPosition);
                // z is zeroed so the effect sits on the UI plane.
                targetPosition.z = 0f;

                tapEffect.Target.transform.localPosition = targetPosition;
            });
        

    }

    public override bool Complete()
    {
        if (base.Complete())
        {
            // When the garrison display object exists, its selection is released before the hero
            // is tapped.
            BattleGarrisonModel model = BattleGarrisonModel.Get(TargetHeroModel.GroupId);
            Battle.Garrison garrison = Battle.DisplayObject.GetDisplayObject(model) as Battle.Garrison;
            if(garrison != null)
            {
                garrison.DeviateOufOfSelectWithoutGauge();
            }

            Battle.DisplayObject heroObject = Battle.DisplayObject.GetDisplayObject(TargetHeroModel);
            heroObject.OnSimpleTap();
            return true;
        }
        return false;
    }

    /// <summary>
    /// Re-aims the tap area at the effect on every frame once the effect has been created.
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
