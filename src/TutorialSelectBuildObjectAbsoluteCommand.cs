/*
 * Drives one tutorial step that points at a placed building in the home city, chosen by its class
 * ID. The constructor scans the city's buildings to turn that class ID into an instance ID. SetUp
 * zooms the camera onto the building and, when the move's callback runs, sizes a tap area and
 * anchors the highlight effect to the building. Update keeps the tap area on the effect each
 * frame. Complete sends a simple tap to the building before the base class decides whether the
 * step is done, and turns object picking off again once it is.
 */
using System.Collections;
using System.Collections.Generic;

using DataModel;

using UnityEngine;

using Home;


public sealed class TutorialSelectBuildObjectAbsoluteCommand : AbstractTutorialCommand
{
	#region 初期化
	public TutorialSelectBuildObjectAbsoluteCommand(long targetBuildID,
												ITutorialNode node, UIButtonAOE button, Transform effectRoot)
		: base(node, button, effectRoot)
	{
		// Converts the class ID to an instance ID. When several buildings share the class, the
		// last one in GetBuildingIds wins; when none does, TargetBuildID keeps its -1 default.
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
		get{return true;}
	}

	public override bool IsChangeSceen{
		get{return false;}
	}

	//--------- 起動制御

	/// <summary>
	/// 設定
	/// </summary>
	public override void SetUp(){
		base.SetUp();

		HomeCtrl.Instance.IsPickObjectEnable = true;
		ObjectManager objManager = HomeCtrl.Instance.ObjManager;
		BuildingObject building = objManager.GetBuildingObject(TargetBuildID);
		Camera cam = Camera.main;
		HomeCamera cameraCtrl = HomeCtrl.Instance.CameraCtrl;
		UIRoot root = effectRoot.transform.root.GetComponent<UIRoot>();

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

			// Converts world units into UI units. pixelSize is the world height one screen pixel
			// covers at MinDistance, which is the distance the zoom was given. The UIRoot factor
			// then scales screen pixels into UI pixels.
			float adjustment = root.pixelSizeAdjustment / pixelSize;
			// This is the diagonal of the footprint. With hitSize (20, 10, 20) it is sqrt(400 +
			// 400) ≈ 28.3 world units before scaling.
			float xz = Mathf.Sqrt(Mathf.Pow(hitSize.x, 2) + Mathf.Pow(hitSize.z, 2)) * adjustment;
			float y = hitSize.y * adjustment;
			float rad = cam.transform.eulerAngles.x * Mathf.Deg2Rad;
			// Projects the box height and the footprint diagonal onto the screen's vertical axis
			// using the camera pitch. At a pitch of 0 only y counts; at 90 degrees only xz counts.
			float y_or_z = (y * Mathf.Cos(rad)) + (xz * Mathf.Sin(rad));
			size = new Vector3(xz, y_or_z, 1);

			//ベースサイズによってかわる
			BuildingObject buildObj = building.GetComponent<BuildingObject>();
			// A BuildingSize of 2 keeps the base box. Each size step above or below 2 adds or
			// removes 20 on both axes, so size 3 adds 20 and size 1 subtracts 20.
			size.x += (buildObj.BuildingSize - collisionSize) * defSize * collisionSize;
			size.y += (buildObj.BuildingSize - collisionSize) * defSize * collisionSize;

			ShowEffect(Vector3.zero, Quaternion.Euler(0.0f, 0.0f, 0));

			UIWidget widget = tapEffect.Target.GetComponent<UIWidget>();
			// Anchors the effect widget to the building body. The third argument grows by 30 per
			// BuildingSize step, giving 60 for size 2.
			NGUIToolsAOE.SetWidgetAnchorsToGameObjectNotRenderer(widget, buildObj.BodyObject, buildObj.BuildingSize * 30);
		});
	}


	/// <summary>
	/// コマンドが終了しているか判断する
	/// 終了した場合は終了ステートの処理を行う
	/// </summary>
	public override bool Complete(){
		ObjectManager objManager = HomeCtrl.Instance.ObjManager;
		BuildingObject building = objManager.GetBuildingObject(TargetBuildID);
		// The tap is sent on every call, before base.Complete decides, so it also happens on calls
		// that return false.
		building.OnSimpleTap();

		if (base.Complete()){
			// Picking was enabled in SetUp and is turned off only once the step finishes.
			HomeCtrl.Instance.IsPickObjectEnable = false;
			return true;
		}
		return false;
	}

	/// <summary>
	/// 更新
	/// </summary>
	public override void Update(){
		base.Update();

		//エフェクトを対象に追従させる
		if (tapEffect != null && tapEffect.Target != null) {
			// Until the camera callback has run, size is still the zero vector and tapEffect may
			// not exist yet, hence the guard.
			SetTapArea(tapEffect.Target.transform.localPosition, size);
		}
	}

	#endregion /* ITutorialCommandの実装 */

	#region ----------- パラメータ --------------
	private Vector3 size;
	/// <summary>
	/// Instance ID of the target building. It stays -1 unless the constructor finds a building of
	/// the requested class.
	/// </summary>
	private readonly int TargetBuildID = -1;
	#endregion
}
