/*
 * Highlights one technology cell in the technology tree and clicks it on completion. SetUp looks
 * the technology up by ID, takes its cell from the tile controller, and shows the effect and tap
 * area at the cell centre, expressed relative to the tree camera. It then moves the camera to the
 * cell. Update recomputes that position every frame from the stored root-space basePos, so the
 * effect and tap area follow the camera as it moves.
 */
using System.Collections;
using System.Collections.Generic;

using DataModel;

using UnityEngine;

public sealed class TutorialSelectTechnologyCellCommand : AbstractTutorialCommand
{
    #region 初期化
    public TutorialSelectTechnologyCellCommand( long targetTechnologyID,
										 ITutorialNode node, UIButtonAOE button, Transform effectRoot)
		: base(node, button, effectRoot)
	{
        TargetTechnologyID = targetTechnologyID;
	}
	#endregion /* 初期化 */
	
	#region ITutorialCommandの実装
	
	public override bool NeedPreventDefault{
		get{ return true; }
	}

	public override bool IsComplete{
		get{ return true; }
	}
	
	public override bool IsChangeSceen{
		get{ return false; }
	}
	
	//--------- 起動制御
	
	/// <summary>
	/// 設定
	/// </summary>
	public override void SetUp(){
		base.SetUp();

		// The node target must be a list with the tile controller first and the tree camera
		// controller second.
		IList<object> setUpData = node.GetTarget() as List<object>;
		TechnologyTreeTileCtrl tileCtrl = setUpData[0] as TechnologyTreeTileCtrl;
        cameraCtrl = setUpData[1] as TechnologyTreeCameraCtrl;

        ITechnology tech = Model.Instance.D.City.TechnologyTree.GetTechnology((int)TargetTechnologyID);
        target = tileCtrl.GetCellCtrl(tech) as TechnologyTreeCell;
        // Throws if the cell is missing or is not a TechnologyTreeCell.
        if (target == null) { throw new UnityException("try to setup a unclickable tile in tutorial"); }

        // The tap area takes the size of the cell's BoxCollider; a collider of any other type
        // makes the as-cast null.
        Vector3 size = (target.collider as BoxCollider).size;

        Vector3 position = target.CenterObject.localPosition;
        // Sums the localPositions from CenterObject's parent up to and including the NGUI root,
        // giving the cell centre in root space.
        for (Transform root = NGUITools.GetRoot(target.gameObject).transform, tr = target.CenterObject; tr != root; tr = tr.parent) {
            position += tr.parent.localPosition;
        }

        basePos = position;
        // Subtracts the camera position so the effect sits where the cell appears on screen. For
        // example, a cell at (300, 0) seen by a camera at (100, 0) gives (200, 0).
        position = basePos - cameraCtrl.TargetCamera.transform.localPosition;

        ShowEffect(position, Quaternion.Euler(0.0f, 0.0f, 0.0f));

        SetTapArea(position, size);

        // The move target is the cell centre plus TechnologyTreeCtrl.ShowDialogCellPosition, at
        // the camera's minimum scale.
        cameraCtrl.Move(target.CenterObject.parent.localPosition + target.CenterObject.localPosition + TechnologyTreeCtrl.ShowDialogCellPosition, cameraCtrl.MinScale, snap:false, focus:false);
	}

    /// <summary>
    /// コマンドが終了しているか判断する
    /// 終了した場合は終了ステートの処理を行う
    /// </summary>
    public override bool Complete() {
        if (base.Complete()){
            // The cell's own click handler runs only after base.Complete succeeds.
            target.OnCellClick();
            return true;
        }
        return false;
    }

    public override void Update() {
        base.Update();

        // Uses the same formula as SetUp, repeated every frame so the effect and tap area track
        // camera pans.
        Vector3 position = basePos - cameraCtrl.TargetCamera.transform.localPosition;
        // The collider size is also re-read each frame.
        Vector3 size = (target.collider as BoxCollider).size;

        if (tapEffect != null) {
            tapEffect.Target.transform.localPosition = position;
        }

        SetTapArea(position, size);
    }
    #endregion /* ITutorialCommandの実装 */
    
	#region パラメータ
	TechnologyTreeCell target;
    TechnologyTreeCameraCtrl cameraCtrl;
    Vector3 basePos;
    private readonly long TargetTechnologyID;
	#endregion
}
