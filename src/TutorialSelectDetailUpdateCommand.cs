/*
 * Points at the first button of a list supplied by the tutorial node and, on completion, presses
 * it and pauses the related building's progress. The constructor unpacks the node target, so the
 * list must already exist when the command is built. SetUp only positions the effect over a clone
 * of the button.
 */
using System.Collections.Generic;

using UnityEngine;


public sealed class TutorialSelectDetailUpdateCommand : AbstractTutorialCommand
{
	#region 初期化
	public TutorialSelectDetailUpdateCommand( ITutorialNode node, UIButtonAOE button, Transform effectRoot)
		: base(node, button, effectRoot)
	{
		List<object> setUpData = node.GetTarget() as List<object>;
		// setUpData[0] must be a non-empty List<UIButtonAOE>, of which only element 0 is used.
		// setUpData[1] supplies the building object.
		target = (setUpData[0] as List<UIButtonAOE>)[0];
		buildObj = setUpData[1] as Home.BuildingObject;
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
		get{ return true; }
	}
	
	//--------- 起動制御
	
	/// <summary>
	/// 設定
	/// </summary>
	public override void SetUp(){
		base.SetUp();

        Vector3 position = target.transform.localPosition;
        // Adds ancestor localPositions up to and including the scene root to get the button's
        // position in root space.
        for (Transform temp = target.transform; temp != UISceneManager.Instance.Root.transform; temp = temp.parent) {
			position += temp.parent.localPosition;
        }

		CloneTarget(target);

		ShowEffect(position, Quaternion.Euler(0.0f, 0.0f, 180.0f));
    }

    /// <summary>
    /// コマンドが終了しているか判断する
    /// 終了した場合は終了ステートの処理を行う
    /// </summary>
    public override bool Complete() {
        if (base.Complete()){
            // The click handlers run first. The pause is then issued on the BuildingCtrl that sits
            // on the same GameObject as buildObj.
            EventDelegate.Execute(target.buttonEvent.onClick);
			// 強化後の画面(HomeBuildingUpdateCtrl)からアップデート処理を行うため
			// ここで押下後のアップデート構築が停止しないように停止コマンドを発行
			buildObj.GetComponent<Home.BuildingCtrl>().PauseProgress();
            return true;
        }
        return false;
    }

    #endregion /* ITutorialCommandの実装 */
    
	#region パラメータ
	Home.BuildingObject buildObj;
    UIButtonAOE target;
	#endregion /* パラメータ */
}
