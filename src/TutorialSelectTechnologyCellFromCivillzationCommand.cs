/*
 * Highlights the technology cell that the tutorial service assigns to a given value and, after a
 * wait time handled by the base class, invokes a callback once. The constructor resolves the
 * technology ID and hands waittime to the base class. SetUp places the effect at the cell centre
 * relative to the tree camera, with a zero-size tap area, and moves the camera to the cell. Update
 * keeps the effect on the cell as the camera moves and advances the wait until IsWaitEnd lets the
 * callback run.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using DataModel;

using UnityEngine;

public class TutorialSelectTechnologyCellFromCivillzationCommand : AbstractTutorialCommand
{
    #region 初期化
    public TutorialSelectTechnologyCellFromCivillzationCommand(Action callback, int waittime, int targetValue,
                                                         ITutorialNode node, UIButtonAOE button, Transform effectRoot)
		: base(node, button, effectRoot, waittime)
	{
        this.callback = callback;

        // The value is mapped through TutorialService to a technology master ID at construction,
        // before SetUp runs.
        TargetTechnologyID = Model.Instance.D.TutorialService.GetTutorialTechnology(targetValue).TechnologyMId;
	}
	#endregion /* 初期化 */

	#region ITutorialCommandの実装

	public override bool NeedPreventDefault {
		get{ return true; }
	}

	public override bool IsComplete {
		get{ return true; }
	}
	
	public override bool IsChangeSceen {
		get{ return false; }
	}
	
	//--------- 起動制御
	
	/// <summary>
	/// 設定
	/// </summary>
	public override void SetUp() {
		base.SetUp();

		IList<object> setUpData = node.GetTarget() as List<object>;
		TechnologyTreeTileCtrl tileCtrl = setUpData[0] as TechnologyTreeTileCtrl;
        cameraCtrl = setUpData[1] as TechnologyTreeCameraCtrl;

        ITechnology tech = Model.Instance.D.City.TechnologyTree.GetTechnology((int)TargetTechnologyID);
        target = tileCtrl.GetCellCtrl(tech) as TechnologyTreeCell;
        // Throws when the technology has no cell or the cell is not a TechnologyTreeCell.
        if (target == null) { throw new UnityException("try to setup a unclickable tile in tutorial"); }

        Vector3 position = target.CenterObject.localPosition;
        // Sums the localPositions from CenterObject's parent up to and including the NGUI root to
        // get the root-space centre.
        for (Transform root = NGUITools.GetRoot(target.gameObject).transform, tr = target.CenterObject; tr != root; tr = tr.parent) {
            position += tr.parent.localPosition;
        }

        basePos = position;
        // Stores the root-space position and shows the effect relative to the current camera
        // position.
        position = basePos - cameraCtrl.TargetCamera.transform.localPosition;

        ShowEffect(position, Quaternion.Euler(0.0f, 0.0f, 0.0f));
        // A zero size is passed for the tap area, unlike the collider-sized area of the plain
        // technology cell command.
        SetTapArea(position, Vector3.zero);

        // The tile offset is added here, as in the other tile step.
        cameraCtrl.Move(target.CenterObject.parent.localPosition + target.CenterObject.localPosition, cameraCtrl.MinScale, snap: false, focus: false);
	}

    /// <summary>
    /// 更新
    /// </summary>
    public override void Update() {
        base.Update();

        if (tapEffect != null) {
            // Recomputed each frame so the effect follows the cell while the camera pans.
            Vector3 position = basePos - cameraCtrl.TargetCamera.transform.localPosition;
            tapEffect.Target.transform.localPosition = position;
        }

        // コルーチン終了後に実行
        if (isEnd) { return; }

        if (IsWaitEnd && callback != null) {
            // isEnd is set before the call so that later frames return early and the callback runs
            // at most once.
            isEnd = true;
            callback();
        }

        // The wait advances every frame until the callback has fired; with a null callback it
        // keeps advancing.
        WaitTimeUpdate();
    }
    
	#endregion /* ITutorialCommandの実装 */

    #region パラメータ
    readonly long TargetTechnologyID;
    Action callback;
    TechnologyTreeCell target;
    TechnologyTreeCameraCtrl cameraCtrl;
    Vector3 basePos;
    bool isEnd;
    #endregion /* パラメータ */
}
