/// <summary>
/// From the home menu dialog, puts a tap effect rotated 180 degrees on the button that the current
/// node returns as its guide target. CheckState completes only when the node after the current one
/// offers an EnchantHeroSelectCtrl as its guide target; any other next node fails.
/// </summary>
public sealed class GuideSelectEnchantCommand : AbstractGuideObjectiveCommand
{
	private static System.Type[] startNodes = new System.Type[] { typeof(HomeMenuDialog) };
	protected override System.Type[] StartNodes { get { return startNodes; } }
	protected override System.Type EndNode { get { return typeof(HeroListScreen); } }

	public GuideSelectEnchantCommand(UnityEngine.Transform parent, long? target) : base(parent, target)
	{
	}

	protected override void SetUp()
	{
		var currentNode = UISceneManager.Instance.Current as IGuideObjectiveNode;
		if (currentNode == null)
		{
			throw new UnityEngine.UnityException("this is not startNodes?? > " + UISceneManager.Instance.Current.GetType().FullName);
		}
		var button = currentNode.GetGuideTarget() as UIButtonAOE;
		if (button == null)
		{
			throw new UnityEngine.UnityException("this node GetGuideTarget is not assumption.. > " + UISceneManager.Instance.Current.GetType().FullName);
		}

		// Adds local positions up the parent chain to the UI root to get a root-relative position,
		// ignoring parent rotation and scale.
		UnityEngine.Vector3 tapEffectPosition = button.transform.localPosition;
        for (var target = button.transform; target != UISceneManager.Instance.Root.transform; target = target.parent)
        {
			tapEffectPosition += target.parent.localPosition;
		}

		ShowEffect(tapEffectPosition, UnityEngine.Quaternion.Euler(0, 0, 180));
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

        // Completion is judged from the node after the current one, not from the current node.
        var nextNode = UISceneManager.Instance.Current.Next as IGuideObjectiveNode;
        if (nextNode == null)
        {
            return Status.Fail;
        }

        return nextNode.GetGuideTarget() is EnchantHeroSelectCtrl ? Status.Complete : Status.Fail;
    }
}
