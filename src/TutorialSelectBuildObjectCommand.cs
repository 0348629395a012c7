/*
 * Highlights a placed home-city building, found by class ID, and completes once that building is
 * the selected one. The constructor resolves the class ID to an instance ID. SetUp enables object
 * picking and zooms the camera to the building; in the move's callback it computes a tap area and
 * anchors the highlight effect to the building body. Update keeps the tap area centred on the
 * effect. Complete forwards a simple tap to the building and disables picking again once the base
 * class reports the step finished.
 */
using System.Collections;
using System.Collections.Generic;

using DataModel;

using UnityEngine;

using Home;


public sealed class TutorialSelectBuildObjectCommand : AbstractTutorialCommand
{
	#region 初期化
	public TutorialSelectBuildObjectCommand(long targetBuildID,
		ITutorialNode node, UIButtonAOE button, Transform effectRoot)
		: base(node, button, effectRoot)
	{
		// Resolves the class ID to an instance ID. If several buildings match, the last one listed
		// wins; if none match, the ID stays -1.
		IList<int> allBuildID = Model.Instance.D.City.GetBuildingIds();
		foreach (int buildind_id in allBuildID) {
			IBuilding buildData = Model.Instance.D.City.GetBuilding(buildind_id);
			if (buildData.BuildingClassId == (int)targetBuildID) {
				TargetBuildID = buildData.BuildingId;
			}
		}
	}
	#endregion /* 初期化 */

	#region ITutorialCommandの実装

	public override bool NeedPreventDefault{
		get{return true;}
	}

	public override bool IsComplete{
		get{
			// True only when HomeCtrl exists and its selected building carries data whose
			// BuildingId equals the resolved target. A null anywhere along the chain yields false
			// rather than an exception.
			return (
				HomeCtrl.Instance != null &&
				HomeCtrl.Instance.SelectBuildingObject != null &&
				HomeCtrl.Instance.SelectBuildingObject.BuildData != null &&
				HomeCtrl.Instance.SelectBuildingObject.BuildData.BuildingId == TargetBuildID
			);
		}
	}

	public override bool IsChangeSceen{
		get{return true;}
	}

	//--------- 起動制御

	/// <summary>
	/// 設定
	/// </summary>
	public override void SetUp() {
		base.SetUp();

		HomeCtrl.Instance.IsPickObjectEnable = true;
		ObjectManager objManager = HomeCtrl.Instance.ObjManager;
		BuildingObject building = objManager.GetBuildingObject(TargetBuildID);
		Camera cam = Camera.main;
		HomeCamera cameraCtrl = HomeCtrl.Instance.CameraCtrl;
		UIRoot root = effectRoot.transform.root.GetComponent<UIRoot>();

		// The zoom target is the building's local position shifted by its CenterOffset.
		Vector3 basePos = building.transform.localPosition + building.CenterOffset;

		// カメラ移動
		cameraCtrl.ChangeZoomMoveForTarget(basePos, cameraCtrl.MinDistance, 350, () => 
		{
			// １ピクセルはワールド座標でどれくらいの大きさかを取得
			// fov = 視野角 画面高さから１ピクセル分は何画素か
			float pixelSize = (2 * cameraCtrl.MinDistance * Mathf.Tan(cam.fieldOfView * 0.5f * Mathf.Deg2Rad)) / Screen.height;

			//タップ範囲を指定 測定結果より
			int collisionSize = 2;
			int defSize = 10;// 1マスの半分の値
			Vector3 hitSize = new Vector3(defSize * collisionSize, defSize, defSize * collisionSize);

			// pixelSize is the world height of one screen pixel at MinDistance, the same distance
			// the zoom uses. Dividing the UIRoot pixel factor by it turns world units into UI
			// units.
			float adjustment = root.pixelSizeAdjustment / pixelSize;
			// The footprint diagonal. For hitSize (20, 10, 20) this is sqrt(800) ≈ 28.3 before
			// adjustment.
			float xz = Mathf.Sqrt(Mathf.Pow(hitSize.x, 2) + Mathf.Pow(hitSize.z, 2)) * adjustment;
			float y = hitSize.y * adjustment;
			float rad = cam.transform.eulerAngles.x * Mathf.Deg2Rad;
			// Combines height and footprint by the camera pitch. A pitch of 0 keeps only y; a
			// pitch of 90 degrees keeps only xz.
			float y_or_z = (y * Mathf.Cos(rad)) + (xz * Mathf.Sin(rad));
			size = new Vector3(xz, y_or_z, 1);

			//ベースサイズによってかわる
			BuildingObject buildObj = building.GetComponent<BuildingObject>();
			// Growth is measured from a BuildingSize of 2: size 4 adds 40 to x and y, and size 1
			// removes 20.
			size.x += (buildObj.BuildingSize - collisionSize) * defSize * collisionSize;
			size.y += (buildObj.BuildingSize - collisionSize) * defSize * collisionSize;

			ShowEffect(Vector3.zero, Quaternion.Euler(0.0f, 0.0f, 0));

			UIWidget widget = tapEffect.Target.GetComponent<UIWidget>();
			// The anchor margin is BuildingSize times 30, for example 90 for a size-3 building.
			NGUIToolsAOE.SetWidgetAnchorsToGameObjectNotRenderer(widget, buildObj.BodyObject, buildObj.BuildingSize * 30);
		});
	}


	/// <summary>
	/// コマンドが終了しているか判断する
	/// 終了した場合は終了ステートの処理を行う
	/// </summary>
	public override bool Complete() {
		ObjectManager objManager = HomeCtrl.Instance.ObjManager;
		BuildingObject building = objManager.GetBuildingObject(TargetBuildID);
		// The tap is forwarded on each call, ahead of base.Complete, whatever that returns.
		building.OnSimpleTap();

		if (base.Complete()){
			HomeCtrl.Instance.IsPickObjectEnable = false;
			return true;
		}
		return false;
	}

	/// <summary>
	/// 更新
	/// </summary>
	public override void Update() {
		base.Update();

		//エフェクトを対象に追従させる
		if (tapEffect != null && tapEffect.Target != null) {
			// Before the zoom callback runs, size is zero and tapEffect may be missing, so the tap
			// area is set only once the effect exists.
			SetTapArea(tapEffect.Target.transform.localPosition, size);
		}
	}

	#endregion /* ITutorialCommandの実装 */

	#region ----------- パラメータ --------------
	private Vector3 size;
	/// <summary>
	/// -1 until the constructor finds a building of the requested class.
	/// </summary>
	private readonly int TargetBuildID = -1;
	#endregion
}
