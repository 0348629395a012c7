/// <summary>
/// Guides the player from the home scene to tapping a building of the target type whose status is
/// AVAILABLE. Validate picks the first such building in the object manager's list. SetUp zooms the
/// home camera onto that building and keeps object picking off until the move ends. While the home
/// scene node is current, UpdateTapEffect re-anchors and rescales the tap effect each frame.
/// CheckState fails while a building is being moved or when a different building is selected, and
/// completes once the selected building's id matches the chosen one.
/// </summary>
public sealed class GuideSelectBuildingCommand : AbstractGuideObjectiveCommand
{
	// item_cost_holder_awake와 수치 같이 맞출 것
	private const float OFFSET_POSITION = 17;

	private Home.BuildingObject building;
	private Home.HomeCamera cachedCamera;
	/// <summary>
	/// Reads the camera from the home controller the first time it is needed and keeps it. Update
	/// treats a null result as not ready.
	/// </summary>
	private Home.HomeCamera camera
	{
		get
		{
			if (cachedCamera == null)
			{
				cachedCamera = Home.HomeCtrl.Instance.CameraCtrl;
			}
			return cachedCamera;
		}
	}
	
	private static System.Type[] startNodes = new System.Type[] { typeof(UIHomeScene) };
	protected override System.Type[] StartNodes { get { return startNodes; } }
	protected override System.Type EndNode { get { return typeof(HomeBuildMenuUI); } }

	public GuideSelectBuildingCommand(UnityEngine.Transform parent, long? target) : base(parent, target)
	{
		if (CheckNode(typeof(HomeBuildMenuUI)) && Home.HomeCtrl.Instance != null && Home.HomeCtrl.Instance.SelectBuildingObject != null)
		{
			// 가이드 시작할 순간에 집을 지으려는 UI메뉴가 있지만 선택된 건물이 있기 때문에 취소한다.
			Home.HomeCtrl.Instance.ReleaseBuliding();
		}
	}

	public override void Update()
	{
		base.Update();
		// Refreshes the effect only while a camera exists and the home scene node is current, so
		// other UI over the scene stops the per-frame updates.
		if (camera == null || !CheckNode(startNodes[0]))
		{
			return;
		}
		UpdateTapEffect();
	}

	public override bool Validate()
	{
		if (Home.HomeCtrl.Instance != null)
		{
			// Scans buildings for targetId in list order and keeps the first AVAILABLE one.
			// Returns false when the home controller is absent or no building has been kept.
			var dataList = Home.HomeCtrl.Instance.ObjManager.GetBuildingObjectList(targetId);
			for (int i = 0, cacheI = dataList.Count; i < cacheI; i++)
			{
				var status = dataList[i].BuildData.Status;
				if (status == Sisters.BuildingStatus.AVAILABLE)
				{
					building = dataList[i];
					break;
				}
			}
			
			if (building != null)
			{
				return true;
			}
		}

		return false;
	}

	protected override void SetUp()
	{
		GuideObjectiveUI.Instance.SetDepth(-1);
		
		// SetUp relies on Validate having found a building, and throws otherwise.
		if (building == null || Home.HomeCtrl.Instance == null)
		{
			throw new UnityEngine.UnityException("target is not ready...");
		}

		UnityEngine.Vector3 position = building.transform.localPosition + building.CenterOffset;

		// Picking stays off while the camera moves to the building's center at minimum distance,
		// and comes back on in the completion callback. The callback shows the effect only if the
		// guide was not hidden during the move.
		Home.HomeCtrl.Instance.IsPickObjectEnable = false;
		camera.ChangeZoomMoveForTarget(position, camera.MinDistance, 350, () =>
		{
			Home.HomeCtrl.Instance.IsPickObjectEnable = true;
			if (IsAlreadyHide)
			{
				return;
			}
			UpdateTapEffect();
		}
		, false);
	}

	protected override Status CheckState()
	{
		// A building being moved fails the guide before the transition state is even looked at.
		if (Home.HomeCtrl.Instance.CurrentStatus == Home.HomeCtrl.Status.MoveBuilding)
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

		// After the transition, a selected building decides the result: the same BuildingId
		// completes and any other fails. With nothing selected, the guide keeps running.
		if (Home.HomeCtrl.Instance != null && Home.HomeCtrl.Instance.SelectBuildingObject != null)
		{
			var targetBuilding = Home.HomeCtrl.Instance.SelectBuildingObject;
			if (targetBuilding.BuildData != null)
			{
				if (targetBuilding.BuildData.BuildingId == building.BuildData.BuildingId)
				{
					return Status.Complete;
				}
				else
				{
					return Status.Fail;
				}
			}
		}

		return Status.Run;
	}

	private void UpdateTapEffect()
	{
		// The effect is created once at the origin; its real placement comes from the widget
		// anchor set below.
		if (tapEffect == null)
		{
			ShowEffect(UnityEngine.Vector3.zero, UnityEngine.Quaternion.Euler(0, 0, 0));
		}

		// The ratio is 1 at minimum distance and 0 at maximum. For example, Max 100, Min 20 and
		// current 60 give (100-60)/80 = 0.5.
		float distanceRatio = (camera.MaxDistance - camera.CameraDistance) / (camera.MaxDistance - camera.MinDistance);
		
		//적당한 값. 너무 줄어들면 잘 안보일 수 있다.
		float scale = 0.55f + (distanceRatio * 0.45f);
		// Scale runs from 0.55 fully zoomed out to 1.0 fully zoomed in. A ratio of 0.5 gives
		// 0.775.
		tapEffect.Target.transform.localScale = new UnityEngine.Vector3(scale, scale, 1f);

		// The anchor offset grows with building size and zoom. Size 2 at ratio 0.5 gives (int)(2 ×
		// 17 × 1.5) = 51.
		NGUIToolsAOE.SetWidgetAnchorsToGameObjectNotRenderer(
			tapEffectWidget,
			building.BodyObject,
			(int)(building.BuildingSize * OFFSET_POSITION * (1f + distanceRatio)));
	}
}
