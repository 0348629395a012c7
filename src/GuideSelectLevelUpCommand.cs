/// <summary>
/// Guides from the building menu to its level-up button, which is the first entry of the node's
/// guide target list. The expected end node depends on the selected building: MAX_LEVEL or LOCKED
/// status expects the common dialog, and any other status the detail dialog. An inactive button
/// marks the guide failed during SetUp. Otherwise the guide completes once the transition succeeds,
/// with UIHomeScene given as the reverse node.
/// </summary>
public sealed class GuideSelectLevelUpCommand : AbstractGuideObjectiveCommand
{
	private static System.Type[] startNodes = new System.Type[] { typeof(HomeBuildMenuUI) };
	protected override System.Type[] StartNodes { get { return startNodes; } }

	/// <summary>
	/// Chosen in SetUp, so EndNode returns null until setup has run.
	/// </summary>
	private System.Type endNode;
	protected override System.Type EndNode { get { return endNode; } }
	protected override System.Type ReverseNode { get { return typeof(UIHomeScene); } }

	/// <summary>
	/// Set when the button is inactive at setup. CheckState then fails before it looks at
	/// transitions.
	/// </summary>
	private bool isAlreadyFail;

	public GuideSelectLevelUpCommand(UnityEngine.Transform parent, long? target) : base(parent, target)
	{
	}

	protected override void SetUp()
	{
		if(Home.HomeCtrl.Instance == null
			|| Home.HomeCtrl.Instance.SelectBuildingObject == null
			|| Home.HomeCtrl.Instance.SelectBuildingObject.BuildData == null)
		{
			throw new UnityEngine.UnityException("home select buiding data is wrong...check implements.");
		}

		var status = Home.HomeCtrl.Instance.SelectBuildingObject.BuildData.GetStatusRaiseLevel();
		if (status == DataModel.BuildingClasses.RaiseLevelStatus.MAX_LEVEL
			|| status == DataModel.BuildingClasses.RaiseLevelStatus.LOCKED)
		{
			endNode = typeof(UICommonDialog);
		}
		else
		{
			endNode = typeof(DetailDialog);
		}

		var currentNode = UISceneManager.Instance.Current as IGuideObjectiveNode;
		if(currentNode == null)
		{
			throw new UnityEngine.UnityException("current node is not IGuideObjectiveNode.");
		}
		var list = currentNode.GetGuideTarget() as System.Collections.Generic.IList<object>;
		if(list == null || list.Count == 0)
		{
			throw new UnityEngine.UnityException("target doesn't implement correctly...do you want this menu to have a levelup button?? > " + currentNode.GetType().FullName);
		}
		var button = list[0] as UIButtonAOE;
		if(button == null)
		{
			throw new UnityEngine.UnityException("target args is not the assumption...return value is not button... > " + currentNode.GetType().FullName);
		}
		if (!button.gameObject.activeSelf)
		{
			isAlreadyFail = true;
			return;
		}

		// object localposition들 + parent localposition = parent동일 좌표 생산
		// matrix는 없어서 직접 계산.
		// localpostion은 local transform값이라서 ui 스케일 따라서 계산을 해줘야 하는데 이게 잘 될지 의문이다.
		UnityEngine.Vector3 tapEffectPosition = button.transform.localPosition;
		// Sums local positions up to the UI root. The result is root-relative only while the
		// ancestors have no rotation or scale.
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

		return Status.Complete;
	}
}
