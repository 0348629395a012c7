/*
 * Guides a tap on the age button of the building menu. SetUp, run once HomeBuildMenuUI is current,
 * asks that node for its guide target, which must be a UIButtonAOE, and places the effect at the
 * button's summed local position. The command completes when the UI transitions to EvolveAgeDialog
 * and fails on a transition anywhere else.
 */
using System;
using UnityEngine;

/// <summary>
/// AGEボタンを押させる系列のコード。
/// </summary>
public sealed class GuideSelectAgeEvolveCommand : AbstractGuideObjectiveCommand
{
	/// <summary>
	/// コンストラクタ
	/// </summary>
	/// <param name="parent">親Obj</param>
	/// <param name="target">tutorial.csvから読み込んだターゲットオブジェクトID</param>
	public GuideSelectAgeEvolveCommand(Transform parent, long? target)
		: base(parent, target)
	{
	}

	/// <summary>
	/// 開始ノードの画面設定
	/// </summary>
	private static Type[] startNodes = new Type[] { typeof(HomeBuildMenuUI) };

	/// <summary>
	/// 開始可能なScreenNodeを取得する。
	/// </summary>
	protected override Type[] StartNodes
	{
		get { return startNodes; }
	}

	/// <summary>
	/// 最後を取る画面Node
	/// </summary>
	protected override Type EndNode
	{
		get { return typeof(EvolveAgeDialog); }
	}

	/// <summary>
	/// AGEボタンにエフェクトを出す
	/// </summary>
	protected override void SetUp()
	{
		// CurrentUI の実態が不確かなのであった場合検証を挟み込む。
		IGuideObjectiveNode node = UISceneManager.Instance.Current as IGuideObjectiveNode;
		if (node == null)
		{
			throw new UnityException("current node is not IGuideObjectiveNode.");
		}

		UIButtonAOE ageButton = node.GetGuideTarget() as UIButtonAOE;
		if (ageButton == null)
		{
			throw new UnityException("target doesn't implement correctly...do you want this menu to have a age button?? > " + node.GetType().FullName);
		}

		// 演出を出す為の位置を求める 積算が必要
		Vector3 pos = ageButton.transform.localPosition;
		// Adds each ancestor's local position up to the scene root, root included; the button must
		// sit under the root.
		for (Transform t = ageButton.transform; t != UISceneManager.Instance.Root.transform; t = t.parent)
		{
			pos = pos + t.parent.localPosition;
		}

		// やや右上180度に出す。
		this.ShowEffect(pos, Quaternion.Euler(0f, 0f, 180f));
	}

	/// <summary>
	/// 遷移が終了したか状態のチェック
	/// </summary>
	/// <returns></returns>
	protected override Status CheckState()
	{
		var status = this.transitionStatus;

		// シーケンス系の進行は1つ前の画面が決まることが多いので
		// その時間情報を取得する
		if (status == TransStatus.WaitTrans)
		{
			return Status.Run;
		}

		if (status == TransStatus.TransWrongNode)
		{
			return Status.Fail;
		}

		// Reached for TransEndNode and also for CheckBack.
		return Status.Complete;
	}
}
