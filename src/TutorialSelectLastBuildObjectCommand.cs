/*
 * Highlights the building that ObjectManager lists last and completes once that building is
 * selected. Unlike the class-ID variants, the target is chosen in SetUp: the building at index
 * GetBuildingNum() - 1 supplies TargetBuildID. The camera then zooms to it, and the move's
 * callback sizes the tap area and anchors the effect. Update keeps the tap area on the effect.
 * Complete taps the building and disables picking once the base class reports completion.
 */
using DataModel;

using UnityEngine;

using Home;


public sealed class TutorialSelectLastBuildObjectCommand : AbstractTutorialCommand
{
	#region 初期化
	public TutorialSelectLastBuildObjectCommand(ITutorialNode node, UIButtonAOE button, Transform effectRoot)
		: base(node, button, effectRoot)
	{
	}
	#endregion /* 初期化 */

	#region ITutorialCommandの実装

	public override bool NeedPreventDefault{
		get{return true;}
	}

	public override bool IsComplete{
		get{
			// False unless a selected building exists and its data's BuildingId matches the ID
			// captured in SetUp. Each null in the chain short-circuits to false.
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
		// TargetBuildID is set here, so IsComplete compares against -1 until SetUp has run.
		BuildingObject building = objManager.GetBuildingTarget(objManager.GetBuildingNum() - 1);
		TargetBuildID = building.BuildData.BuildingId;
		Camera cam = Camera.main;
		HomeCamera cameraCtrl = HomeCtrl.Instance.CameraCtrl;
		UIRoot root = effectRoot.transform.root.GetComponent<UIRoot>();

		Vector3 basePos = building.transform.localPosition + building.gameObject.GetComponent<BuildingObject>().CenterOffset;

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

			// Ratio of the UIRoot pixel factor to the world size of one screen pixel at
			// MinDistance; it converts the world hit box into UI units.
			float adjustment = root.pixelSizeAdjustment / pixelSize;
			// With hitSize (20, 10, 20) the footprint diagonal is sqrt(400 + 400) ≈ 28.3 before
			// scaling.
			float xz = Mathf.Sqrt(Mathf.Pow(hitSize.x, 2) + Mathf.Pow(hitSize.z, 2)) * adjustment;
			float y = hitSize.y * adjustment;
			float rad = cam.transform.eulerAngles.x * Mathf.Deg2Rad;
			// Camera pitch mixes height and diagonal. At 0 degrees the result is y; at 90 degrees
			// it is xz.
			float y_or_z = (y * Mathf.Cos(rad)) + (xz * Mathf.Sin(rad));
			size = new Vector3(xz, y_or_z, 1);

			//ベースサイズによってかわる
			BuildingObject buildObj = building.GetComponent<BuildingObject>();
			// Relative to a BuildingSize of 2, each step changes x and y by 20. For example, size
			// 3 gives +20.
			size.x += (buildObj.BuildingSize - collisionSize) * defSize * collisionSize;
			size.y += (buildObj.BuildingSize - collisionSize) * defSize * collisionSize;

			ShowEffect(Vector3.zero, Quaternion.Euler(0.0f, 0.0f, 0));

			UIWidget widget = tapEffect.Target.GetComponent<UIWidget>();
			// The margin passed is BuildingSize times 30, for example 60 for size 2.
			NGUIToolsAOE.SetWidgetAnchorsToGameObjectNotRenderer(widget, buildObj.BodyObject, buildObj.BuildingSize * 30);
		});
	}


	/// <summary>
	/// コマンドが終了しているか判断する
	/// 終了した場合は終了ステートの処理を行う
	/// </summary>
	public override bool Complete() {
		ObjectManager objManager = HomeCtrl.Instance.ObjManager;
		// The building is fetched again by last index rather than by TargetBuildID, so the tap
		// goes to whichever building is last when Complete runs.
		BuildingObject building = objManager.GetBuildingTarget(objManager.GetBuildingNum() - 1);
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
			// size is zero until the zoom callback has computed it, and the effect may not exist
			// yet, so both are guarded.
			SetTapArea(tapEffect.Target.transform.localPosition, size);
		}
	}
	#endregion /* ITutorialCommandの実装 */

	#region ---------------- パラメータ ------------------
	private Vector3 size;
	/// <summary>
	/// Not readonly because SetUp assigns it; -1 until then.
	/// </summary>
	private int TargetBuildID = -1;
	#endregion /* パラメータ */

}
