/*
 * Guides the player to a building type in a building list. SetUp reads the list content, a
 * scrolling list and the building class data from the node's target, then selects the matching
 * cell and scrolls its row to the centre. The scroll callback records the row's button, marks the
 * step complete and shows the effect over it. Complete then fires that button's click handlers.
 */
using System.Collections;
using System.Collections.Generic;

using DataModel;

using UnityEngine;


public sealed class TutorialSelectBuildingCommand : AbstractTutorialCommand
{
	#region 初期化
	public TutorialSelectBuildingCommand( long targetBuildID,
										ITutorialNode node, UIButtonAOE button, Transform effectRoot)
		: base(node, button, effectRoot)
	{
		TargetBuildID = targetBuildID;
	}
	#endregion /* 初期化 */
	
	#region ITutorialCommandの実装
	public override bool NeedPreventDefault{
		get{return true;}
	}

	public override bool IsComplete{
		get{return isComplete;}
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
		
		// The node target must be a list holding, in order, the list content, the JIT content and
		// the class data list.
		List<object> setUpData = node.GetTarget() as List<object>;
		HomeBuildingListContent buildingListContent = setUpData[0] as HomeBuildingListContent;
		 UIJITContent jitContent = setUpData[1] as UIJITContent;
        IList<IBuildingClassData> buildList = setUpData[2] as IList<IBuildingClassData>;

		buildingListContent.SelectedCell((int)TargetBuildID);

		// The last row whose class ID matches is used. With no match, the first row (index 0) is
		// scrolled to.
		int jitIndex = 0;
		for( int i = 0, max = buildList.Count; i < max; i++){
			if (buildList[i].BuildingClassID == TargetBuildID){
				jitIndex = i;
            }
        }
		jitContent.ScrollTargetlToCenter(jitIndex, (w) => { SetEffect(w); });
    }

    //エフェクトの設定を行う
    private void SetEffect(UIWidget widget)
    {
        target = widget.GetComponent<UIButtonAOE>();
        // IsComplete stays false until this scroll callback has run.
        isComplete = true;

        Vector3 position = widget.transform.localPosition;
        // Adds each ancestor's localPosition, up to and including the scene root's own, to give
        // the widget's offset in that root's space. The widget must sit below that root, or the
        // walk reaches null.
        for (Transform temp = widget.transform; temp != UISceneManager.Instance.Root.transform; temp = temp.parent) {
			position += temp.parent.localPosition;
        }

        CloneTarget(target);

		ShowEffect(position, Quaternion.Euler(0.0f, 0.0f, 180));
    }

    /// <summary>
    /// コマンドが終了しているか判断する
    /// 終了した場合は終了ステートの処理を行う
    /// </summary>
    public override bool Complete(){
        if (base.Complete()){
            // The click handlers run only after base.Complete succeeds, using the button captured
            // in SetEffect.
            EventDelegate.Execute(target.buttonEvent.onClick);
            return true;
        }
        return false;
    }

    #endregion /* ITutorialCommandの実装 */


    #region -------------- パラメータ --------------
    private UIButtonAOE target;
    /// <summary>
    /// Set by SetEffect and returned by IsComplete.
    /// </summary>
    private bool isComplete;
    private readonly long TargetBuildID;
	#endregion
}
