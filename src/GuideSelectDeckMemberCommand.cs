/// <summary>
/// On the deck screen, puts the tap effect on the soldier button of one hero slot in the deck for
/// the current page. SetUp starts from the favorite deck index, and Update re-targets whenever the
/// page changes. The effect is hidden for pages at or past the enabled count and for slots with no
/// button. Slot choice prefers the initial soldier and otherwise takes the first non-null member.
/// The guide completes as soon as the transition to the end node succeeds.
/// </summary>
public sealed class GuideSelectDeckMemberCommand : AbstractGuideObjectiveCommand
{
	private UnityEngine.Transform target;
	private DeckScreen screen; // 재사용에 값이 변경되는 것을 방지
	/// <summary>
	/// Holds the last deck index handled; repeated calls with the same index return early. Starting
	/// at -1 lets a first call with any index from 0 up run.
	/// </summary>
	private int preIndex = -1;

	private static System.Type[] startNodes = new System.Type[] { typeof(DeckScreen) };
	protected override System.Type[] StartNodes { get { return startNodes; } }
	protected override System.Type EndNode { get { return typeof(HomeHorizontalListUI); } }

	public GuideSelectDeckMemberCommand(UnityEngine.Transform parent, long? target) : base(parent, target)
	{
	}

	public override void Update()
	{
		base.Update();
		if(screen == null)
		{
			return;
		}

		// Page numbers are 1-based and deck indices 0-based, so page 1 maps to deck 0.
		SetTapEffect(screen.Page - 1);
		if (target == null || tapEffect == null)
		{
			return;
		}

		// After the first placement in local space, the effect follows the button each frame in
		// world space.
		tapEffect.CachedTransform.position = target.position;
	}

	protected override void SetUp()
	{
		SetTapEffect(Model.Instance.D.DeckService.FavoriteIndex);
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

		return Status.Complete;
	}

	private void SetTapEffect(int deckIndex)
	{
		if (preIndex == deckIndex)
		{
			return;
		}
		preIndex = deckIndex;

		// Indices at or past DeckEnablePage have no usable deck. With 3 enabled pages, index 3
		// clears the target and hides the effect.
		if(Model.Instance.D.DeckService.DeckEnablePage <= deckIndex)
		{
			target = null;
			HideEffect();
			return;
		}

		target = GetTapEffectTarget(deckIndex);
		if(target == null)
		{
			HideEffect();
			return;
		}

		var tapEffectPosition = target.localPosition;
		// Adds local positions up the parent chain to the UI root to get a position relative to
		// the root. Parent rotation and scale are ignored.
		for (var loopTarget = target; loopTarget != UISceneManager.Instance.Root.transform; loopTarget = loopTarget.parent)
		{
			tapEffectPosition += loopTarget.parent.localPosition;
		}

		ShowEffect(tapEffectPosition, UnityEngine.Quaternion.identity);
	}

	private UnityEngine.Transform GetTapEffectTarget(int deckIndex)
	{
		if (CheckNode(typeof(DeckScreen)))
		{
			int memberIndex = GetMemberIndex(deckIndex);
			if (screen == null)
			{
				// Captures the screen once and reuses it afterwards.
				screen = UISceneManager.Instance.Current as DeckScreen;
			}
			var members = screen.GetGuideTarget() as DeckMemberCtrl[];
			if (members == null)
			{
				throw new UnityEngine.UnityException("deck-member can not cast DeckMemberCtrl[]...");
			}
			if (memberIndex < 0 || members.Length <= memberIndex)
            {
                return null;
            }
			// The chosen slot must hold a member; an empty one throws.
			if (members[memberIndex].IsEmptyMember)
			{
				throw new UnityEngine.UnityException("member is empty..." + memberIndex);
			}
			return members[memberIndex].SoldierButton.transform;
		}

		return null;
	}

	private int GetMemberIndex(int deckIndex)
    {
        const int notFound = -1;
        int memberIndex = notFound;
        var deckService = Model.Instance.D.DeckService;
        if (deckService.DeckEnablePage > deckIndex)
        {
            var members = deckService.GetDecks()[deckIndex].GetHeroSoldiers();
            DataModel.ISoldier soldier;
            DataModel.ISoldier refData = null; // 무조건 있는 UI를 배치하기 위해서 기본값이나 자주 쓰이는 것을 잡는다.
            // Example: for [null, A, B] where B is the initial soldier, the loop skips the null,
            // takes A at 1, switches to B at 2 and stops. With no initial soldier it returns the
            // first non-null index, and with all null it returns -1.
            for (int i = 0, cacheI = members.Count; i < cacheI; i++)
            {
                if(members[i] == null)
                {
                    continue;
                }

                soldier = members[i].GetSoldier();
                if(refData == null)
                {
                    refData = soldier;
                    memberIndex = i;
                } else if(soldier.ID == Model.Instance.D.Constant.INITIAL_SOLDIER_ID) 
                {
                    refData = soldier;
                    memberIndex = i;
                }
                
                if(refData.ID == Model.Instance.D.Constant.INITIAL_SOLDIER_ID)
                {
                    break;
                }
            }
        }

        return memberIndex;
    }
}
