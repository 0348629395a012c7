/// <summary>
/// In the horizontal list UI, scrolls the list until the soldier with targetId is centered and
/// marks that cell with a tap effect. Validate requires the soldier type to be available and turns
/// on SetPrevent, which the scroll callback turns off again. SetUp reads content, JIT content,
/// soldier data and scroll view from the node's four-entry guide target. When the previous node is
/// the deck screen it uses deck data and expects the deck screen as end node; otherwise it uses
/// training data and NodeSpinner. The effect follows the cell until the user drags or the cell goes
/// inactive.
/// </summary>
public sealed class GuideSelectSoldierCommand : AbstractGuideObjectiveCommand
{
	private UnityEngine.Transform target;
	private UIJITContent jit;
	private UIScrollView scrollView;
	/// <summary>
	/// Once true, Update stops moving the effect. It is set by the first drag or by the cell going
	/// inactive.
	/// </summary>
	private bool isScrollEnd;

	private static System.Type[] startNodes = new System.Type[] { typeof(HomeHorizontalListUI) };
	protected override System.Type[] StartNodes { get { return startNodes; } }

	private System.Type endNode;
	protected override System.Type EndNode { get { return endNode; } }

	public GuideSelectSoldierCommand(UnityEngine.Transform parent, long? target) : base(parent, target)
	{
	}

	public override void Update()
	{
		base.Update();
		if (target == null || tapEffect == null || isScrollEnd)
		{
			return;
		}

		// 스크롤하고 사라진 상태로 돌아오는 경우 draw call이 너무 많아지므로 가이드를 종료한다.
		if (target.gameObject.activeSelf)
		{
			tapEffect.CachedTransform.position = target.position;
		} else
		{
			HideEffect();
			isScrollEnd = true;
		}
	}

	public override bool Validate()
	{
		var list = Model.Instance.D.City.GetAvailableSoldierTypeData(DataModel.TroopsClasses.SoldierSortType.IDDesc);
		for (int i = 0, cacheI = list.Count; i < cacheI; i++)
		{
			if(list[i].SoldierTypeId == targetId)
			{
				// Prevention stays on until the callback in WaitForJitSettings clears it.
				GuideObjectiveUI.Instance.SetPrevent(true);
				return true;
			}
		}

		return false;
	}

	protected override void SetUp()
    {
		bool isDeckSelect = false;
		// 덱 용 말 태그는 스폰너 기능을 사용할 수 없다.
		endNode = typeof(NodeSpinner);
		if(CheckPrevNode(typeof(DeckScreen)))
		{
			// 덱 말 선택하기로 이동 후 preUI만 변경 후 이동하므로 발생하는 현상이다.
			// NodeSpinner 노드는 포트에 의해서 관리되는 노드지만 동일한 리스트 콘텐츠로 제작되므로 사용 가능하다.
			// 다만, 가이드 이펙트 차이를 주기 위해서 분기처리하고 노드는 리스트의 값이 할당되기 때문에 다른 target data로 변경해야한다.
			endNode = typeof(DeckScreen);
			isDeckSelect = true;
		}

		var currentNode = UISceneManager.Instance.Current as HomeHorizontalListUI;
		if(currentNode == null)
        {
			throw new UnityEngine.UnityException("current node is not HomeHorizontalListUI...Where you are??");
        }

		var list = currentNode.GetGuideTarget() as System.Collections.Generic.IList<object>;
		// Expected entries: 0 is the list content, 1 the JIT content, 2 the soldier data in list
		// order, and 3 the scroll view.
		if (list == null || list.Count < 4)
		{
			throw new UnityEngine.UnityException("target args is not the assumption...return value is not a list... > " + currentNode.GetType().FullName);
		}

		bool isTypeError;
		int scrollIndex = -1;
		if (isDeckSelect)
		{
			isTypeError = (list[0] as DeckSoldierListContent) == null;
			// Deck data is matched by ISoldier.ID and training data by soldierID. The matching row
			// index i drives the scroll.
			var solderIDs = list[2] as System.Collections.Generic.IList<DataModel.ISoldier>; //리스트 데이터, 리스트 순서대로 정렬되어 있다.
			for (int i = 0, cacheI = solderIDs.Count; i < cacheI; i++)
			{
				if (solderIDs[i].ID == targetId)
				{
				    scrollIndex = i;
					break;
				}
            }
        }
		else
		{
			isTypeError = (list[0] as TrainingSoldierListContent) == null;
			var solderIDs = list[2] as System.Collections.Generic.IList<SoldierListContentBase.SoldierData>;
			for (int i = 0, cacheI = solderIDs.Count; i < cacheI; i++)
			{
				if (solderIDs[i].soldierID == targetId)
				{
					scrollIndex = i;
					break;
				}
			}
		}
		jit = list[1] as UIJITContent;
		scrollView = list[3] as UIScrollView;
		// A soldier missing from the list leaves scrollIndex at -1, which throws here as well.
		if (isTypeError || scrollIndex < 0 || jit == null || scrollView == null)
		{
			throw new UnityEngine.UnityException("arguments type is not assumption... > " + currentNode.GetType().FullName);
		}

		// Placement runs in a coroutine because it has to wait until the JIT content has built
		// cells.
		Game.Instance.Launcher.Launch(WaitForJitSettings(scrollIndex));
	}

	protected override Status CheckState()
	{
		switch (transitionStatus)
		{
			case TransStatus.WaitTrans:
				return Status.Run;
			case TransStatus.TransWrongNode:
				return Status.Fail;
		}

		//목표가 필요없이 완료하면 완료임
		return Status.Complete;
	}

	private System.Collections.IEnumerator WaitForJitSettings(int index)
	{
		// Waits one frame at a time until the JIT content has at least one cell.
		while(jit.Cells.Count == 0)
		{
			yield return null;
		}

		// The callback receives the centered cell. If the guide was hidden during the scroll, no
		// effect is shown, but prevention is released either way.
		jit.ScrollTargetlToCenter(index, w =>
		{
			if (!IsAlreadyHide)
			{
				UnityEngine.Vector3 tapEffectPosition = w.transform.localPosition;
				for (var target = w.transform; target != UISceneManager.Instance.Root.transform; target = target.parent)
				{
					tapEffectPosition += target.parent.localPosition;
				}

				this.target = w.transform;
				ShowEffect(tapEffectPosition, UnityEngine.Quaternion.Euler(0, 0, 180));
				// Subscribes only after the effect is shown; OnScroll unsubscribes itself on the
				// first drag.
				scrollView.onDragStarted += OnScroll;
			}
			GuideObjectiveUI.Instance.SetPrevent(false);
		});
	}

	private void OnScroll()
	{
		isScrollEnd = true;
		scrollView.onDragStarted -= OnScroll;
	}
}
