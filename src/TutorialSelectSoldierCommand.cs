/*
 * Highlights one soldier type in the training list and, on completion, presses its cell and pauses
 * the producing building. SetUp stores the list content, JIT list, soldier data and building from
 * the node target, then starts a coroutine that waits until the JIT list has cells. TutorialStart
 * then selects the soldier and scrolls its row to the centre. In the scroll callback, SetEffect
 * captures the row's button and shows the effect.
 */
using System.Collections;
using System.Collections.Generic;

using DataModel;
using UnityEngine;

using Home;


public sealed class TutorialSelectSoldierCommand : AbstractTutorialCommand
{
	#region 初期化
	public TutorialSelectSoldierCommand( long targetSoldierId,
										 ITutorialNode node, UIButtonAOE button, Transform effectRoot)
		: base(node, button, effectRoot)
	{
		TargetSoldierID = targetSoldierId;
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
		get{ return true; }
	}
	
	//--------- 起動制御
	
	/// <summary>
	/// 設定
	/// </summary>
	public override void SetUp(){
		base.SetUp();
		// The node target must be a list of at least four entries, in the order read below.
		IList<object> setUpData = node.GetTarget() as List<object>;

        targetContent = setUpData[0] as TrainingSoldierListContent;
        targetJit = setUpData[1] as UIJITContent;
        targetSoldiers = setUpData[2] as List<SoldierListContentBase.SoldierData>;
        proBuilding = setUpData[3] as IProduceSoldierBuilding;

        // jitの準備ができてからコマンドを起動
        Game.Instance.Launcher.Launch( WaitForJitSettings());
	}

    public override bool Complete() {
        if (base.Complete()) {
            EventDelegate.Execute(target.buttonEvent.onClick);
			ObjectManager objManager = HomeCtrl.Instance.ObjManager;
            // The BuildingCtrl is found through the building object whose ID matches proBuilding.
            // Its progress is paused after the click handlers have run.
            BuildingCtrl buildCtrl = objManager.GetBuildingObject(proBuilding.BuildingId).GetComponent<BuildingCtrl>();
            buildCtrl.PauseProgress();
            return true;
        }
        return false;
    }

    #endregion /* ITutorialCommandの実装 */

	#region jitの管理
	IEnumerator WaitForJitSettings() { 
		// 更新が終わるまで待つ
		while (targetJit.Cells.Count == 0) { 
			// Checks again each frame; the coroutine keeps waiting for as long as the JIT list has
			// no cells.
			yield return null;
        }
		TutorialStart();
		yield break;
    }

	void TutorialStart() {
		targetContent.SelectedCell(true, (int)TargetSoldierID);

		// The last matching soldier row wins; with no match, index 0 is used.
		int jitIndex = 0;
		for (int i = 0, max = targetSoldiers.Count; i < max; i++){
			if (targetSoldiers[i].soldierID == TargetSoldierID) {
				jitIndex = i;
			}
		}

		targetJit.ScrollTargetlToCenter(jitIndex, (w) => { SetEffect(w); });
    }

    private void SetEffect(UIWidget widget) 
    {
        Vector3 position = widget.transform.localPosition;
        // Sums the localPositions from the row's parent up to and including the scene root.
        for (Transform temp = widget.transform; temp != UISceneManager.Instance.Root.transform; temp = temp.parent) {
			position += temp.parent.localPosition;
        }

		// Complete uses this button, so the scroll callback must have run before the step
		// completes.
		target = widget.GetComponent<UIButtonAOE>();
        CloneTarget(target);
        
		ShowEffect(position, Quaternion.Euler(0.0f, 0.0f, 180.0f));
    }
    #endregion

	#region GuiReferences
    UIButtonAOE target = null;
	TrainingSoldierListContent targetContent;
    UIJITContent targetJit;
	List<SoldierListContentBase.SoldierData> targetSoldiers;
    IProduceSoldierBuilding proBuilding;
	#endregion

	#region パラメータ
	private readonly long TargetSoldierID;
	#endregion /* パラメータ */
}
