/// <summary>
/// Points the player, on the world map, at the first unlocked campaign category that has a scenario
/// whose Easy level is NOT_CLEARED. Validate stores that category and scenario. SetUp takes the pin
/// and map controllers from the current node's guide target and overrides the node's close button.
/// Each frame, Update projects the target pin from the map camera into GUI space and moves the tap
/// effect there, switching from the category pin to the scenario pin once that category is current.
/// The guide completes when the pin controller's current category and scenario match the stored
/// ones, and it tolerates the easy tutorial node showing up in between.
/// </summary>
public sealed class GuideSelectCampaignBattleCommand : AbstractGuideObjectiveCommand
{
	private WorldMapPinCtrl pinCtrl;
	private WorldMapCtrl mapCtrl;
	private UnityEngine.Transform target;
	private UnityEngine.Camera cachedGuiCamera;
	/// <summary>
	/// Finds, once, the camera whose transform shares a parent with the effect root. That camera
	/// converts viewport points back into GUI world positions.
	/// </summary>
	private UnityEngine.Camera guiCamera
	{
		get
		{
			if (cachedGuiCamera == null)
			{
				for (int i = 0, cacheI = UnityEngine.Camera.allCamerasCount; i < cacheI; i++)
				{
					if (UnityEngine.Camera.allCameras[i].transform.parent == effectRoot.parent)
					{
						cachedGuiCamera = UnityEngine.Camera.allCameras[i];
						break;
					}
				}
			}
			return cachedGuiCamera;
		}
	}

	private UnityEngine.Camera cachedMapCamera;
	private UnityEngine.Camera mapCamera
	{
		get
		{
			// Only filled after SetUp supplies mapCtrl. Before then it returns null, and Update
			// skips positioning.
			if (cachedMapCamera == null && mapCtrl != null)
			{
				cachedMapCamera = mapCtrl.TargetCamera;
			}
			return cachedMapCamera;
		}
	}

	private DataModel.ICampaignCategory cachedCategory;
	private DataModel.ICampaignScenario cachedScenario;
	/// <summary>
	/// While this node is current, the effect is hidden. While it is current or next, a wrong-node
	/// transition keeps running instead of failing.
	/// </summary>
	private System.Type ignoreNode = typeof(EasyTutorialUI);

	private static System.Type[] startNodes = new System.Type[] { typeof(WorldMapScreen) };
	protected override System.Type[] StartNodes { get { return startNodes; } }
	protected override System.Type EndNode { get { return typeof(WorldMapScenarioDetailScreen); } }
	protected override float WaitStartTime { get { return -1; } }
	
	//pin local 좌표와 차이가 있어 갭을 수동으로 입력한다.
	private static readonly UnityEngine.Vector3 OFFSET = new UnityEngine.Vector3(0, 75f, 0);

	public GuideSelectCampaignBattleCommand(UnityEngine.Transform parent, long? target) : base(parent, target)
	{
	}

	public override void Update()
	{
		base.Update();
		//이지 튜토리얼 종료를 캔슬로 처리하면서 발생하는 로직
		if (IsAlreadyHide || CheckNode(ignoreNode))
		{
			// Hides the effect and recomputes no positions this frame.
			HideEffect();
			return;
		}

		if(tapEffect == null || pinCtrl == null || mapCamera == null)
		{
			return;
		}

		// Places the effect from the previous frame's target, then re-picks the target, so a
		// change of current category moves the effect on the next frame.
		tapEffect.CachedTransform.position = GetPinGuiPosition();
		target = GetTarget();
	}

	public override bool Validate()
	{
		// Searches categories first, then their scenarios. On success the cached fields hold the
		// match; on failure they are left at whatever was visited last.
		var campaigns = Model.Instance.D.CampaignService;
		for (int i = 0, cacheI = campaigns.CampaignCategories.Count; i < cacheI; i++)
		{
			cachedCategory = campaigns.CampaignCategories[i];
			if (!cachedCategory.IsUnlocked)
			{
				continue;
			}

			for (int j = 0, cacheJ = cachedCategory.CampaignScenarios.Count; j < cacheJ; j++)
			{
				cachedScenario = cachedCategory.CampaignScenarios[j];
				if (cachedScenario.Easy.Status == DataModel.CampaignLevelStatus.NOT_CLEARED)
				{
					return true;
				}
			}
		}
		return false;
	}

	protected override void SetUp()
	{
		// 시작 타이밍 잡기에 실패해서 최초 시작 시점을 지나친 경우 강제로 다시 돌린다.
		if((UISceneManager.Instance.State & UISceneManager.StateEnum.Transition) == UISceneManager.StateEnum.Transition
			&& CheckNextNode(ignoreNode))
		{
			// If a transition into the ignore node is under way, this calls ReverseStart and
			// returns without setting up.
			ReverseStart();
			return;
		}

		var currentNode = UISceneManager.Instance.Current as IGuideObjectiveNode;
		if (currentNode == null)
		{
			throw new UnityEngine.UnityException("current node is IGuideObjectNode...check the timming for sequence!");
		}
		// The current node must return an object array whose first two entries are the pin
		// controller and the map controller; otherwise setup throws.
		var args = currentNode.GetGuideTarget() as object[];
		if (args == null)
		{
			throw new UnityEngine.UnityException("missing IGuideObjectNode.GetGuideTraget cast...check implements and node. > " + currentNode.GetType().FullName);
		}

		pinCtrl = args[0] as WorldMapPinCtrl;
		mapCtrl = args[1] as WorldMapCtrl;
		if (pinCtrl == null || mapCtrl == null)
		{
			throw new UnityEngine.UnityException("missing cast arguments...check implements IGuideObjectNode");
		}

		SetTapEffect();
		// 임의의 시간에 닫는 로직 overide
		UISceneManager.Instance.Current.buttonCloseOverride = OverrideCloseEvent;
	}

	protected override Status CheckState()
	{
		switch (transitionStatus)
		{
			case TransStatus.WaitTrans:
				return Status.Run;
			case TransStatus.TransWrongNode:
				// 시작 타이밍에 실패해서 최초 시작 시점을 지나쳐도 가이드 실패는 아니다.
				if (CheckNextNode(ignoreNode) || CheckNode(ignoreNode))
				{
					return Status.Run;
				}
				return Status.Fail;
		}

		//다음 목표는 세부 스테이지 선택하기...즉 세부 스테이지 선택되었으니 해당 커맨드는 완료처리
		if (pinCtrl != null
			&& pinCtrl.CurrentCatgeory != null
			&& pinCtrl.CurrentScenario != null
			&& pinCtrl.CurrentCatgeory.CampaignCategoryID == cachedCategory.CampaignCategoryID
			&& pinCtrl.CurrentScenario.CampaignScenarioID == cachedScenario.CampaignScenarioID)
		{
			return Status.Complete;
		}
		// Anything other than an exact category and scenario match fails, including having no
		// current scenario yet.
		return Status.Fail;
	}

	private void SetTapEffect()
	{
		if (IsAlreadyHide)
		{
			return;
		}

		target = GetTarget();
		if (target == null)
		{
			return;
		}

		// ShowEffect takes a position local to effectRoot, so the GUI world point is converted
		// here; later frames set the world position directly.
		ShowEffect(effectRoot.InverseTransformPoint(GetPinGuiPosition()), UnityEngine.Quaternion.identity);
	}

	private UnityEngine.Transform GetTarget()
	{
		if(pinCtrl == null)
		{
			return null;
		}

		// Targets the category pin until the stored category becomes the pin controller's current
		// one, and the scenario pin after that.
		if (pinCtrl.CurrentCatgeory == null
			|| pinCtrl.CurrentCatgeory.CampaignCategoryID != cachedCategory.CampaignCategoryID)
		{
			var targetPin = pinCtrl.GetCategoryPin(cachedCategory);
			if (targetPin == null)
			{
				return null;
			}
			return targetPin.transform;
		}
		else
		{
			var targetPin = pinCtrl.GetScenarioPin(cachedScenario);
			if(targetPin == null)
			{
				return null;
			}
			return targetPin.transform;
		}
	}

	private UnityEngine.Vector3 GetPinGuiPosition()
	{
		// Returns Vector3.zero when there is no target or no map camera.
		if(target == null || mapCamera == null)
		{
			return UnityEngine.Vector3.zero;
		}

		// 카메라 뷰포트에서 좌표 계산...(유니티 카메라는 viewport 시스템이 존재한다. 0,0~1,1)
		// ref: https://docs.unity3d.com/kr/530/Manual/CoordinateSystems.html
		// WorldToViewportPoint -> ViewportToWorldPoint 순서로 pin 좌표를 gui world 좌표로 변경

		var viewPos = mapCamera.WorldToViewportPoint(target.position);
		// The same viewport point under the GUI camera matches the pin's spot on screen.
		// TransformVector applies the GUI camera's rotation and scale to OFFSET, raising the point
		// 75 local units.
		return guiCamera.ViewportToWorldPoint(viewPos) + guiCamera.transform.TransformVector(OFFSET);
	}

	/// <summary>
	/// Takes the place of the screen's close handler, so the effect is hidden before the screen is
	/// removed.
	/// </summary>
	private void OverrideCloseEvent()
	{
		HideEffect();
		UISceneManager.Instance.RemoveScreen(false);
	}
}
