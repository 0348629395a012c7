/*
 * Highlights the button stored at index 3 of the node's target list and, on completion, runs its
 * click handlers. The button is read in the constructor, so the list must be filled before the
 * command is created. SetUp places the effect over a clone of the button.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public sealed class TutorialSelectTrainingCommand : AbstractTutorialCommand
{
	#region 初期化
	public TutorialSelectTrainingCommand(ITutorialNode node, UIButtonAOE button, Transform effectRoot)
		: base(node, button, effectRoot)
	{
		IList<object> setUpData = node.GetTarget() as List<object>;
		// The first three entries are not used here; a non-button at index 3 leaves target null.
		target = setUpData[3] as UIButtonAOE;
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
		get{return true;}
	}

	//--------- 起動制御
	
    /// <summary>
	/// 設定
	/// </summary>
	public override void SetUp(){
		base.SetUp();

        Vector3 position = target.transform.localPosition;
        // Sums the ancestor localPositions up to and including the scene root to place the effect
        // in root space.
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
        if (base.Complete()) {
            // The click handlers run only once base.Complete reports the step finished.
            EventDelegate.Execute(target.buttonEvent.onClick);
            return true;
        }
        return false;
    }
    #endregion /* ITutorialCommandの実装 */
    
	#region パラメータ
	UIButtonAOE target = null;
	#endregion
}
