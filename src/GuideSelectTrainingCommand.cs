/// <summary>
/// Guides from the building menu to its training button, which is the second entry of the node's
/// guide target list, and places a tap effect rotated 180 degrees at the button's root-relative
/// position. An inactive button fails the guide at setup. After the transition, the guide completes
/// only when the next node's guide target list starts with a TrainingSoldierListContent.
/// </summary>
public sealed class GuideSelectTrainingCommand : AbstractGuideObjectiveCommand
{
	private static System.Type[] startNodes = new System.Type[] { typeof(HomeBuildMenuUI) };
	protected override System.Type[] StartNodes { get { return startNodes; } }
	protected override System.Type EndNode { get { return typeof(HomeHorizontalListUI); } }
	protected override System.Type ReverseNode { get { return typeof(UIHomeScene); } }

	/// <summary>
	/// Set in SetUp when the button is inactive, and checked first in CheckState.
	/// </summary>
	private bool isAlreadyFail;

	public GuideSelectTrainingCommand(UnityEngine.Transform parent, long? target) : base(parent, target)
	{
	}

	protected override void SetUp()
	{
		var currentNode = UISceneManager.Instance.Current as IGuideObjectiveNode;
		if (currentNode == null)
		{
			throw new UnityEngine.UnityException("current node is not IGuideObjectiveNode.");
		}
		var list = currentNode.GetGuideTarget() as System.Collections.Generic.IList<object>;
		if (list == null || list.Count < 2)
		{
			throw new UnityEngine.UnityException("target doesn't implement correctly...do you want this menu to have a taining button?? > " + currentNode.GetType().FullName);
		}
		var button = list[1] as UIButtonAOE;
		if (button == null)
		{
			throw new UnityEngine.UnityException("target args is not assumption...return value is not button... > " + currentNode.GetType().FullName);
		}
		//스타트 버튼에 게임오브젝트 켜짐 상태가 거의 일정하지 않다. 코루틴 디스패치때는 켜져있던게 나오기도 한다.
		//그래서 가이드 목표 오브젝트가 안보이는 경우 실패처리한다.
		if (!button.gameObject.activeSelf)
		{
			isAlreadyFail = true;
			return;
		}

		// object localposition들 + parent localposition = parent동일 좌표 생산
		// matrix는 없어서 직접 계산.
		// localpostion은 local transform값이라서 ui 스케일 따라서 계산을 해줘야 하는데 이게 잘 될지 의문이다.
		UnityEngine.Vector3 tapEffectPosition = button.transform.localPosition;
		// Sums local positions up to the UI root, ignoring parent rotation and scale.
		for (var target = button.transform; target != UISceneManager.Instance.Root.transform; target = target.parent)
		{
			tapEffectPosition += target.parent.localPosition;
		}

		ShowEffect(tapEffectPosition, UnityEngine.Quaternion.Euler(0, 0, 180));
	}

	protected override Status CheckState()
	{
		if (isAlreadyFail)
		{
			return Status.Fail;
		}

		switch (transitionStatus)
		{
			case TransStatus.WaitTrans:
				return Status.Run;
			case TransStatus.TransWrongNode:
				return Status.Fail;
		}

		// Judges completion from the node after the current one. A missing node, a missing list or
		// any other first entry fails.
		var nextNode = UISceneManager.Instance.Current.Next as IGuideObjectiveNode;
		if(nextNode == null)
		{
			return Status.Fail;
		}
		var list = nextNode.GetGuideTarget() as System.Collections.Generic.IList<object>;
		if (list == null)
		{
			return Status.Fail;
		}
		return list[0] is TrainingSoldierListContent ? Status.Complete : Status.Fail;
	}
}
