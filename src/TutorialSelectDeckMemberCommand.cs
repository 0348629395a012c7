/*
 * Highlights a single button handed over by the tutorial node and, once the step completes, runs
 * that button's click handlers. SetUp walks the button's ancestors to place the effect in
 * scene-root space, clones the button and shows the effect there.
 */
using UnityEngine;

/// <summary>
/// 部隊選択時に特定の部隊をハイライトするコマンド
/// </summary>
public sealed class TutorialSelectDeckMemberCommand : AbstractTutorialCommand
{
	#region 初期化
	public TutorialSelectDeckMemberCommand( ITutorialNode node, UIButtonAOE button, Transform effectRoot)
		: base(node, button, effectRoot)
	{
	}
	#endregion /* 初期化 */
	
	#region ITutorialCommandの実装
	public override bool NeedPreventDefault{
		get{
			return true;
		}
	}

	public override bool IsComplete{
		get{
			return true;
		}
	}
	
	public override bool IsChangeSceen{
		get{
			return true;
		}
	}
	
	//--------- 起動制御
	
	/// <summary>
	/// 設定
	/// </summary>
	public override void SetUp(){
		base.SetUp();
		
		// The node's target must itself be the UIButtonAOE; for any other type the as-cast yields
		// null.
		target = node.GetTarget() as UIButtonAOE;

        Vector3 position = target.transform.localPosition;
        // Sums the localPositions from the button's parent up to and including the scene root, so
        // the position is expressed in that root's space.
        for (Transform temp = target.transform; temp != UISceneManager.Instance.Root.transform; temp = temp.parent) {
			position += temp.parent.localPosition;
        }

		CloneTarget(target);

		ShowEffect(position, Quaternion.Euler(0.0f, 0.0f, 0.0f));
    }

    /// <summary>
    /// コマンドが終了しているか判断する
    /// 終了した場合は終了ステートの処理を行う
    /// </summary>
    public override bool Complete(){
        if (base.Complete()){
            // Runs the button's onClick delegates directly, once the base class reports
            // completion.
            EventDelegate.Execute(target.buttonEvent.onClick);
            return true;
        }
        return false;
    }
    #endregion
    
	#region パラメータ
	UIButtonAOE target;
	#endregion
}
