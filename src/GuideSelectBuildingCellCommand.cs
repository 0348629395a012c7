/*
 * Guides selection of one building in the horizontal building list. Validate finds the target
 * among available buildings, picks the end screen from its build status, and blocks taps. SetUp
 * unpacks the list screen's guide target, scrolls the target cell to center, then places the
 * effect, re-enables taps and starts listening for a drag. Update keeps the effect on the cell
 * each frame. The first drag, or the cell going inactive, fails the command through isScrollEnd.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 一覧から建物を選択させる
/// </summary>
public sealed class GuideSelectBuildingCellCommand : AbstractGuideObjectiveCommand
{
	/// <summary>
	/// 開始ノードの画面設定
	/// </summary>
	private static Type[] startNodes = new Type[] { typeof(HomeHorizontalListUI) };

	/// <summary>
	/// ターゲットオブジェクトのTransform
	/// </summary>
	private Transform target;

	/// <summary>
	/// ScrollView
	/// </summary>
	private UIScrollView scrollView;

	/// <summary>
	/// 終了時の画面Node
	/// </summary>
	private Type endNode;

	/// <summary>
	/// Set by the first drag or by the target cell going inactive; once true, Update stops tracking
	/// and CheckState returns Fail.
	/// </summary>
	private bool isScrollEnd;

	/// <summary>
	/// コンストラクタ
	/// </summary>
	/// <param name="parent">親Obj</param>
	/// <param name="target">tutorial.csvから読み込んだターゲットオブジェクトID</param>
	public GuideSelectBuildingCellCommand(Transform parent, long? target)
		: base(parent, target)
	{
	}

	/// <summary>
	/// 開始可能なScreenNodeを取得する。
	/// </summary>
	protected override Type[] StartNodes
	{
		get { return startNodes; }
	}

	/// <summary>
	/// 最後を取る画面Node呼応Modalウィンドウ
	/// </summary>
	protected override Type EndNode
	{
		get { return this.endNode; }
	}

	/// <summary>
	/// Update
	/// </summary>
	public override void Update()
	{
		base.Update();

		if (this.target == null || this.tapEffect == null || this.isScrollEnd)
		{
			return;
		}

		if (this.target.gameObject.activeSelf)
		{
			// Follows the cell in world space each frame, since the list can still move after the
			// effect was spawned.
			this.tapEffect.CachedTransform.position = this.target.position;
		}
		else
		{
			this.HideEffect();
			this.isScrollEnd = true;
		}
	}

	/// <summary>
	/// 対象建物が建造可能な一覧にあるかを検証し、建造状態から終了画面を決める。
	/// </summary>
	/// <returns>true:対象建物が存在する</returns>
	public override bool Validate()
	{
		var model = Model.Instance.D.City.GetAvailableBuildingClassData();

		for (int i = 0, l = model.Count; i < l; i++)
		{
			var bm = model[i];
			if (bm.BuildingClassID == this.targetId)
			{
				var status = Model.Instance.D.City.GetStatusBuild(this.targetId);
				// Build status fixes where a tap on the cell must lead; e.g. RESOURCE_NOT_ENOUGH
				// on a building whose IsCharged is false completes only on a transition to
				// ResourcePurchaseDialog.
				switch (status)
				{
					case DataModel.BuildingClasses.BuildStatus.AVAILABLE:
						this.endNode = typeof(UIHomeScene);
						break;

					case DataModel.BuildingClasses.BuildStatus.MAX_SAME_TIME_BUILD_NUM:
						this.endNode = typeof(ShorteningConfirmDialog);
						break;

					case DataModel.BuildingClasses.BuildStatus.RESOURCE_NOT_ENOUGH:
						if (bm.IsCharged)
						{
							this.endNode = typeof(UICommonDialog);
						}
						else
						{
							this.endNode = typeof(ResourcePurchaseDialog);
						}
						break;

					default:
						this.endNode = typeof(UICommonDialog);
						break;
				}

				// タップ処理無効化
				GuideObjectiveUI.Instance.SetPrevent(true);

				// Taps stay blocked from here until the scroll callback in SetUp re-enables them;
				// a false return leaves them untouched.
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// 対象セルまでスクロールし、エフェクトを出す
	/// </summary>
	protected override void SetUp()
	{
		HomeHorizontalListUI current = UISceneManager.Instance.Current as HomeHorizontalListUI;

		if (current == null)
		{
			throw new UnityException("current node is not HomeHorizontalListUI...Where you are??");
		}

		IList<object> tupleContent = current.GetGuideTarget() as IList<object>;

		// Expects at least four entries in this order: list content, JIT content, building data
		// list, scroll view.
		if (tupleContent == null || tupleContent.Count < 4)
		{
			throw new UnityException("target args is not the assumption...return value is not a list... > " + current.GetType().FullName);
		}

		// 引数型検査
		var hbl = tupleContent[0] as HomeBuildingListContent;
		var jitContent = tupleContent[1] as UIJITContent;
		var list = tupleContent[2] as IList<DataModel.IBuildingClassData>;
		this.scrollView = tupleContent[3] as UIScrollView;

		if (hbl == null || jitContent == null || list == null || this.scrollView == null)
		{
			throw new UnityException("arguments type is not assumption... > " + current.GetType().FullName);
		}

		// listから対象のインデックス検索を行う。
		int targetIndex = -1;

		for (int i = 0, l = list.Count; i < l; i++)
		{
			if (list[i].BuildingClassID == this.targetId)
			{
				targetIndex = i;
				break;
			}
		}

		if (targetIndex < 0)
		{
			throw new UnityException("target building does not exist on cell data... > (" + this.targetId + ")" + current.GetType().FullName);
		}

		//Tutorial:コード
		jitContent.ScrollTargetlToCenter(targetIndex, (w) =>
		{
			// The callback may fire after Hide; then no effect is spawned, but taps are still
			// re-enabled below.
			if (!this.IsAlreadyHide)
			{
				// ここから演出を出す為の位置を求める 積算が必要
				Vector3 pos = w.transform.localPosition;
				for (Transform t = w.transform; t != UISceneManager.Instance.Root.transform; t = t.parent)
				{
					pos = pos + t.parent.localPosition;
				}

				this.target = w.transform;

				// やや右上180度に出す。
				this.ShowEffect(pos, Quaternion.Euler(0f, 0f, 180f));

				// 始めてスクロールするタイミングで破棄
				UIScrollView scrollView = this.scrollView;
				scrollView.onDragStarted += this.OnScroll;
			}

			// タップ処理有効化
			GuideObjectiveUI.Instance.SetPrevent(false);
		});
	}

	/// <summary>
	/// 状態取得
	/// </summary>
	/// <returns></returns>
	protected override Status CheckState()
	{
		if (this.isScrollEnd)
		{
			return Status.Fail;
		}

		// トランジションの制御
		// 別ウィンドウに飛ぶので応手が必要
		var ts = this.transitionStatus;

		if (ts == TransStatus.WaitTrans)
		{
			return Status.Run;
		}
		else if (ts == TransStatus.TransWrongNode)
		{
			return Status.Fail;
		}

		return Status.Complete;
	}

	/// <summary>
	/// ScrollView スクロールされたら破棄
	/// </summary>
	private void OnScroll()
	{
		this.isScrollEnd = true;

		UIScrollView scrollView = this.scrollView;
		// Unsubscribes on the first drag, so the handler runs at most once per subscription.
		scrollView.onDragStarted -= this.OnScroll;
	}
}
