/// <summary>
/// Runs the on-map highlight of a battle's win or lose targets and a camera tour over them, as a
/// lazily created singleton. The callback overloads of CreateWinTargetEffect and
/// CreateLoseTargetEffect resolve the targets, create their effects and start the tour. MoveCamera
/// takes targets one at a time from battleConditionTargets into visitedTargets, and
/// MoveCameraForNextTarget advances the tour after each effect finishes. The overloads without
/// callbacks show every effect at once with no camera. Enemy-squad conditions only record hero
/// model keys, which IsTargetHero reads, and Init deletes every created effect and empties all the
/// lists.
/// </summary>
public class TargetEffectCtrl
{
	private const int EyeSightOpenRange = 2;

	/// <summary>
	/// Time passed to Seek by the overloads without callbacks, so each effect jumps ahead to this
	/// point instead of playing through while the camera tours.
	/// </summary>
	private const float TargetEffectEndTime = 3000f;

	/// <summary>
	/// Set in MoveCamera before the camera starts and cleared in its arrival callback; it blocks
	/// MoveCameraForNextTarget and gates SkipTargetCameraMove.
	/// </summary>
	private bool isCameraMoving;

	private Battle.DisplayObject currentTarget;

	/// <summary>
	/// Targets still waiting for the camera. MoveCamera removes from the front, so this list
	/// shrinks as the tour advances.
	/// </summary>
	private System.Collections.Generic.IList<Battle.DisplayObject> battleConditionTargets = new System.Collections.Generic.List<Battle.DisplayObject>();

	/// <summary>
	/// Targets the camera has already moved to, kept only so that Init can still delete their
	/// effects after they leave the queue.
	/// </summary>
	private System.Collections.Generic.IList<Battle.DisplayObject> visitedTargets = new System.Collections.Generic.List<Battle.DisplayObject>();

	/// <summary>
	/// Model keys of the heroes picked by MarkHeroAsTarget. Keys are only appended, so they can
	/// repeat until Init or OnDestroy clears them.
	/// </summary>
	private System.Collections.Generic.IList<string> targetHeroModelKey = new System.Collections.Generic.List<string>();

	private System.Action onAllAnimationPlayEnd;

	private System.Action onAnimationPlayEnd;

	private System.Action onAllCameraMoveEnd;

	private static TargetEffectCtrl instance;

	public static TargetEffectCtrl Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new TargetEffectCtrl();
			}
			return instance;
		}
	}

	/// <summary>
	/// Deletes the effects on marked heroes and on both queued and visited targets, then empties
	/// every list. Each display object is checked for null first, because a hero key may no longer
	/// resolve to one.
	/// </summary>
	public void Init()
	{
		currentTarget = null;
		foreach (string item in targetHeroModelKey)
		{
			BattleModel.BattleBasicModel battleBasicModel = BattleModel.BattleBasicModel.Get(item);
			Battle.DisplayObject displayObject = Battle.DisplayObject.GetDisplayObject(battleBasicModel);
			if (displayObject != null && displayObject.CampaignTargetEffect != null)
			{
				displayObject.CampaignTargetEffect.Delete();
			}
		}
		targetHeroModelKey.Clear();
		foreach (Battle.DisplayObject battleConditionTarget in System.Linq.Enumerable.Concat(battleConditionTargets, visitedTargets))
		{
			if (!(battleConditionTarget == null) && !(battleConditionTarget.CampaignTargetEffect == null))
			{
				battleConditionTarget.CampaignTargetEffect.Delete();
			}
		}
		battleConditionTargets.Clear();
		visitedTargets.Clear();
	}

	/// <summary>
	/// Unlike Init, this only drops the references and leaves any created effects in place.
	/// </summary>
	public void OnDestroy()
	{
		currentTarget = null;
		targetHeroModelKey.Clear();
		battleConditionTargets.Clear();
		visitedTargets.Clear();
	}

	/// <summary>
	/// Returns true only when a camera tour started. Each early exit returns false: unsupported
	/// actions and enemy-building targets of destroy actions call onAllCameraMoveEnd at once, while
	/// enemy_squad only marks heroes and calls none of the callbacks.
	/// </summary>
	public bool CreateWinTargetEffect(BattleModel.BattleWinLoseCondition winCondition, System.Action allAnimationPlayCallback, System.Action allCameraMoveEndCallback)
	{
		onAllAnimationPlayEnd = allAnimationPlayCallback;
		onAnimationPlayEnd = null;
		onAllCameraMoveEnd = allCameraMoveEndCallback;
		if (winCondition == null)
		{
			UnityEngine.Debug.LogError("BattleWinLoseCondition is null.");
			return false;
		}
		System.Collections.Generic.List<Sisters.CampaignActionType> list = new System.Collections.Generic.List<Sisters.CampaignActionType>
		{
			Sisters.CampaignActionType.all_destroy,
			Sisters.CampaignActionType.destroy,
			Sisters.CampaignActionType.move
		};
		if (!list.Contains(winCondition.ActionType))
		{
			if (onAllCameraMoveEnd != null)
			{
				onAllCameraMoveEnd();
			}
			return false;
		}
		// The building check is skipped for move, because GetTargetsFromCondition ignores the
		// target type of move conditions.
		if (winCondition.ActionType != Sisters.CampaignActionType.move)
		{
			System.Collections.Generic.List<Sisters.CampaignTargetType> enemyBuildingTargets = new System.Collections.Generic.List<Sisters.CampaignTargetType>
			{
				Sisters.CampaignTargetType.enemy_all_building,
				Sisters.CampaignTargetType.enemy_battle_building,
				Sisters.CampaignTargetType.enemy_garrison,
				Sisters.CampaignTargetType.enemy_front_line,
				Sisters.CampaignTargetType.enemy_siege_workshop,
				Sisters.CampaignTargetType.enemy_resource_building,
				Sisters.CampaignTargetType.enemy_watch_tower
			};
			if (enemyBuildingTargets.Contains(winCondition.TargetType))
			{
				if (onAllCameraMoveEnd != null)
				{
					onAllCameraMoveEnd();
				}
				return false;
			}
		}
		if (winCondition.TargetType == Sisters.CampaignTargetType.enemy_squad)
		{
			MarkHeroAsTarget(winCondition);
			return false;
		}
		// This replaces the queue rather than adding to it, so targets left over from an earlier
		// call are dropped without their effects being deleted.
		battleConditionTargets = GetTargetsFromCondition(winCondition);
		OpenEyesight(battleConditionTargets);
		// Read before MoveCamera, because MoveCamera removes the first target from the list at
		// once.
		bool hasTargets = battleConditionTargets.Count > 0;
		foreach (Battle.DisplayObject battleConditionTarget in battleConditionTargets)
		{
			battleConditionTarget.CreateTargetEffect();
		}
		MoveCamera();
		return hasTargets;
	}

	public void SkipTargetCameraMove()
	{
		if (!isCameraMoving)
		{
			return;
		}
		Battle.BattleCamera battleCamera = UnityEngine.Camera.main.GetComponent<Battle.BattleCamera>();
		battleCamera.SkipCameraMove();
	}

	/// <summary>
	/// Gathers targets from every supported lose condition into one queue and then starts a single
	/// tour. Null conditions are logged and skipped. Conditions are ignored when their action is
	/// neither destroy nor all_destroy, when they target enemy_squad, or when they destroy the
	/// player garrison. With no targets, MoveCamera calls allCameraMoveEndCallback right away and
	/// the method returns false.
	/// </summary>
	public bool CreateLoseTargetEffect(System.Collections.Generic.IList<BattleModel.BattleWinLoseCondition> loseConditions, System.Action allAnimationPlayCallback, System.Action animationPlayEnd, System.Action allCameraMoveEndCallback)
	{
		onAllAnimationPlayEnd = allAnimationPlayCallback;
		onAnimationPlayEnd = animationPlayEnd;
		onAllCameraMoveEnd = allCameraMoveEndCallback;
		foreach (BattleModel.BattleWinLoseCondition loseCondition in loseConditions)
		{
			if (loseCondition == null)
			{
				UnityEngine.Debug.LogError("BattleWinLoseCondition is null.");
				continue;
			}
			System.Collections.Generic.List<Sisters.CampaignActionType> list = new System.Collections.Generic.List<Sisters.CampaignActionType>
			{
				Sisters.CampaignActionType.all_destroy,
				Sisters.CampaignActionType.destroy
			};
			if (!list.Contains(loseCondition.ActionType) || (loseCondition.ActionType == Sisters.CampaignActionType.destroy && loseCondition.TargetType == Sisters.CampaignTargetType.player_garrison) || loseCondition.TargetType == Sisters.CampaignTargetType.enemy_squad)
			{
				continue;
			}
			System.Collections.Generic.IList<Battle.DisplayObject> targetsFromCondition = GetTargetsFromCondition(loseCondition);
			foreach (Battle.DisplayObject item in targetsFromCondition)
			{
				if (item != null)
				{
					// Targets are appended to the current queue, so anything already queued stays
					// ahead of them.
					battleConditionTargets.Add(item);
				}
			}
		}
		bool hasTargets = battleConditionTargets.Count > 0;
		foreach (Battle.DisplayObject battleConditionTarget in battleConditionTargets)
		{
			battleConditionTarget.CreateTargetEffect();
		}
		MoveCamera();
		return hasTargets;
	}

	/// <summary>
	/// Static form with no callbacks and no camera tour: each target's effect is created, played
	/// and sought to TargetEffectEndTime at once. Unlike the callback overload, this one does not
	/// reject enemy-building targets.
	/// </summary>
	public void CreateWinTargetEffect(BattleModel.BattleWinLoseCondition winCondition)
	{
		onAllAnimationPlayEnd = null;
		onAnimationPlayEnd = null;
		onAllCameraMoveEnd = null;
		if (winCondition == null)
		{
			UnityEngine.Debug.LogError("BattleWinLoseCondition is null.");
			return;
		}
		System.Collections.Generic.List<Sisters.CampaignActionType> list = new System.Collections.Generic.List<Sisters.CampaignActionType>
		{
			Sisters.CampaignActionType.all_destroy,
			Sisters.CampaignActionType.destroy,
			Sisters.CampaignActionType.move
		};
		if (list.Contains(winCondition.ActionType))
		{
			if (winCondition.TargetType == Sisters.CampaignTargetType.enemy_squad)
			{
				MarkHeroAsTarget(winCondition);
				return;
			}
			battleConditionTargets = GetTargetsFromCondition(winCondition);
			OpenEyesight(battleConditionTargets);
			foreach (Battle.DisplayObject battleConditionTarget in battleConditionTargets)
			{
				battleConditionTarget.CreateTargetEffect();
				battleConditionTarget.CampaignTargetEffect.Play();
				battleConditionTarget.CampaignTargetEffect.Seek(TargetEffectEndTime);
			}
		}
	}

	/// <summary>
	/// Static form of the lose overload. Only action type and enemy_squad are filtered here, so a
	/// destroy of the player garrison still gets effects, and no eyesight is opened.
	/// </summary>
	public void CreateLoseTargetEffect(System.Collections.Generic.IList<BattleModel.BattleWinLoseCondition> loseConditions)
	{
		onAllAnimationPlayEnd = null;
		onAnimationPlayEnd = null;
		onAllCameraMoveEnd = null;
		foreach (BattleModel.BattleWinLoseCondition loseCondition in loseConditions)
		{
			if (loseCondition == null)
			{
				UnityEngine.Debug.LogError("BattleWinLoseCondition is null.");
				continue;
			}
			System.Collections.Generic.List<Sisters.CampaignActionType> list = new System.Collections.Generic.List<Sisters.CampaignActionType>
			{
				Sisters.CampaignActionType.all_destroy,
				Sisters.CampaignActionType.destroy
			};
			if (!list.Contains(loseCondition.ActionType) || loseCondition.TargetType == Sisters.CampaignTargetType.enemy_squad)
			{
				continue;
			}
			System.Collections.Generic.IList<Battle.DisplayObject> targetsFromCondition = GetTargetsFromCondition(loseCondition);
			foreach (Battle.DisplayObject item in targetsFromCondition)
			{
				if (item != null)
				{
					battleConditionTargets.Add(item);
				}
			}
		}
		foreach (Battle.DisplayObject battleConditionTarget in battleConditionTargets)
		{
			battleConditionTarget.CreateTargetEffect();
			battleConditionTarget.CampaignTargetEffect.Play();
			battleConditionTarget.CampaignTargetEffect.Seek(TargetEffectEndTime);
		}
	}

	/// <summary>
	/// Called to advance the tour. It refuses while the camera is moving or while the current
	/// effect's animation is still running. Otherwise it returns true, either after starting the
	/// move to the next target or, with the queue empty, after calling onAllCameraMoveEnd.
	/// </summary>
	public bool MoveCameraForNextTarget()
	{
		if (isCameraMoving)
		{
			return false;
		}
		if (currentTarget != null && currentTarget.CampaignTargetEffect != null && !currentTarget.CampaignTargetEffect.IsAnimationEnd())
		{
			return false;
		}
		MoveCamera();
		return true;
	}

	public bool IsTargetHero(string heroModelKey)
	{
		return targetHeroModelKey.Contains(heroModelKey);
	}

	/// <summary>
	/// Records enemy hero keys for all_destroy, and for destroy when TargetId is -1. For destroy
	/// with any other TargetId it records every hero whose master id matches, whatever its group.
	/// Other actions add nothing.
	/// </summary>
	private void MarkHeroAsTarget(BattleModel.BattleWinLoseCondition condition)
	{
		System.Collections.Generic.List<BattleModel.BattleHeroModel> heroModels = BattleModel.BattleHeroModel.HeroModels;
		if (condition.ActionType == Sisters.CampaignActionType.all_destroy)
		{
			for (int i = 0; i < heroModels.Count; i++)
			{
				BattleModel.BattleHeroModel battleHeroModel = heroModels[i];
				if (battleHeroModel.IsEnemyGroup())
				{
					targetHeroModelKey.Add(battleHeroModel.ModelKey);
				}
			}
		}
		else
		{
			if (condition.ActionType != Sisters.CampaignActionType.destroy)
			{
				return;
			}
			if (condition.TargetId != -1)
			{
				for (int j = 0; j < heroModels.Count; j++)
				{
					BattleModel.BattleHeroModel battleHeroModel = heroModels[j];
					if (battleHeroModel.HeroParam.HeroMasterId == condition.TargetId)
					{
						targetHeroModelKey.Add(battleHeroModel.ModelKey);
					}
				}
			}
			else
			{
				for (int k = 0; k < heroModels.Count; k++)
				{
					BattleModel.BattleHeroModel battleHeroModel = heroModels[k];
					if (battleHeroModel.IsEnemyGroup())
					{
						targetHeroModelKey.Add(battleHeroModel.ModelKey);
					}
				}
			}
		}
	}

	/// <summary>
	/// Example with targets A, B and C: the first call goes to A and leaves two queued, so A's
	/// effect ends with onAnimationPlayEnd. The next two MoveCameraForNextTarget calls reach B and
	/// then C, and C, with nothing left, ends with onAllAnimationPlayEnd. One more call finds the
	/// queue empty and calls onAllCameraMoveEnd.
	/// </summary>
	private void MoveCamera()
	{
		if (battleConditionTargets.Count > 0)
		{
			currentTarget = battleConditionTargets[0];
			battleConditionTargets.RemoveAt(0);
			visitedTargets.Add(currentTarget);
			Battle.BattleCamera battleCamera = UnityEngine.Camera.main.GetComponent<Battle.BattleCamera>();
			// Set before the call, since the camera's arrival callback is what clears it.
			isCameraMoving = true;
			battleCamera.SendDeviateMessageToDisplayObject();
			battleCamera.MoveForTarget(currentTarget.ModelAdaptor.CenterPosition, 1000, delegate
			{
				isCameraMoving = false;
				// The remaining count is read when the camera arrives, so it decides whether this
				// is the last effect and which callback runs when the effect ends.
				if (!(currentTarget.CampaignTargetEffect == null))
				{
					if (battleConditionTargets.Count != 0)
					{
						currentTarget.CampaignTargetEffect.Play(delegate
						{
							if (onAnimationPlayEnd != null)
							{
								onAnimationPlayEnd();
							}
						});
					}
					else
					{
						currentTarget.CampaignTargetEffect.Play(delegate
						{
							if (onAllAnimationPlayEnd != null)
							{
								onAllAnimationPlayEnd();
							}
						});
					}
				}
			}, true, false);
		}
		else if (onAllCameraMoveEnd != null)
		{
			onAllCameraMoveEnd();
		}
	}

	/// <summary>
	/// Opens sight around each target for the player's army group, so targets hidden by fog can
	/// still be seen while highlighted.
	/// </summary>
	private void OpenEyesight(System.Collections.Generic.IList<Battle.DisplayObject> targetList)
	{
		foreach (Battle.DisplayObject target in targetList)
		{
			BattleEyeSightModel.Instance.ForceOpenEyesight(DataModel.BattleCondition.MyArmy.GroupID, target.ModelAdaptor.CenterPosition, 2);
			target.ShowWithinEyesight();
		}
	}

	/// <summary>
	/// A move condition resolves to the move target area, or to an empty list if that area has no
	/// display object. Target types with no case here, such as enemy_squad, also give an empty
	/// list.
	/// </summary>
	private System.Collections.Generic.IList<Battle.DisplayObject> GetTargetsFromCondition(BattleModel.BattleWinLoseCondition condition)
	{
		System.Collections.Generic.IList<Battle.DisplayObject> list = new System.Collections.Generic.List<Battle.DisplayObject>();
		if (condition.ActionType == Sisters.CampaignActionType.move)
		{
			Battle.DisplayObject displayObject = Battle.DisplayObject.GetDisplayObject(BattleModel.BattleMoveTargetAreaModel.TargetArea);
			if (displayObject != null)
			{
				list.Add(displayObject);
			}
			return list;
		}
		switch (condition.TargetType)
		{
		case Sisters.CampaignTargetType.enemy_all_building:
			list = GetBuildings(false);
			break;
		case Sisters.CampaignTargetType.enemy_battle_building:
			// Any building that is not exactly a garrison counts as a battle building.
			list = GetBuildings(false, (BattleModel.BattleBuildingModel model) => model.GetType() != typeof(BattleModel.BattleGarrisonModel));
			break;
		case Sisters.CampaignTargetType.enemy_front_line:
			// GetType is compared exactly, so subclasses of the named model type do not match.
			list = GetBuildings(false, (BattleModel.BattleBuildingModel model) => model.GetType() == typeof(BattleModel.BattleFrontlineBaseModel));
			break;
		case Sisters.CampaignTargetType.enemy_garrison:
			list = GetBuildings(false, (BattleModel.BattleBuildingModel model) => model.GetType() == typeof(BattleModel.BattleGarrisonModel));
			break;
		case Sisters.CampaignTargetType.enemy_resource_building:
			list = GetBuildings(false, (BattleModel.BattleBuildingModel model) => model.GetType() == typeof(BattleModel.BattleResourceBuildingModel));
			break;
		case Sisters.CampaignTargetType.enemy_siege_workshop:
			list = GetBuildings(false, (BattleModel.BattleBuildingModel model) => model.GetType() == typeof(BattleModel.BattleWorkshopModel));
			break;
		case Sisters.CampaignTargetType.enemy_watch_tower:
			list = GetBuildings(false, (BattleModel.BattleBuildingModel model) => model.GetType() == typeof(BattleModel.BattleWatchTowerModel));
			break;
		case Sisters.CampaignTargetType.player_all_building:
			list = GetBuildings(true);
			break;
		case Sisters.CampaignTargetType.player_battle_building:
			list = GetBuildings(true, (BattleModel.BattleBuildingModel model) => model.GetType() != typeof(BattleModel.BattleGarrisonModel));
			break;
		case Sisters.CampaignTargetType.player_front_line:
			list = GetBuildings(true, (BattleModel.BattleBuildingModel model) => model.GetType() == typeof(BattleModel.BattleFrontlineBaseModel));
			break;
		case Sisters.CampaignTargetType.player_garrison:
			list = GetBuildings(true, (BattleModel.BattleBuildingModel model) => model.GetType() == typeof(BattleModel.BattleGarrisonModel));
			break;
		case Sisters.CampaignTargetType.player_resource_building:
			list = GetBuildings(true, (BattleModel.BattleBuildingModel model) => model.GetType() == typeof(BattleModel.BattleResourceBuildingModel));
			break;
		case Sisters.CampaignTargetType.player_siege_workshop:
			list = GetBuildings(true, (BattleModel.BattleBuildingModel model) => model.GetType() == typeof(BattleModel.BattleWorkshopModel));
			break;
		case Sisters.CampaignTargetType.player_watch_tower:
			list = GetBuildings(true, (BattleModel.BattleBuildingModel model) => model.GetType() == typeof(BattleModel.BattleWatchTowerModel));
			break;
		}
		return list;
	}

	private System.Collections.Generic.IList<Battle.DisplayObject> GetBuildings(bool isPlayerBuilding, System.Func<BattleModel.BattleBuildingModel, bool> optionalCondition = null)
	{
		System.Collections.Generic.IList<Battle.DisplayObject> list = new System.Collections.Generic.List<Battle.DisplayObject>();
		System.Collections.Generic.List<BattleModel.BattleBuildingModel> buildingModels = BattleModel.BattleBuildingModel.BuildingModels;
		for (int i = 0; i < buildingModels.Count; i++)
		{
			BattleModel.BattleBuildingModel battleBuildingModel = buildingModels[i];
			if (IsTargetBuilding(battleBuildingModel, isPlayerBuilding, optionalCondition))
			{
				// Buildings without a display object are skipped, so the list holds no null entries.
				Battle.DisplayObject displayObject = Battle.DisplayObject.GetDisplayObject(battleBuildingModel);
				if (displayObject != null)
				{
					list.Add(displayObject);
				}
			}
		}
		return list;
	}

	/// <summary>
	/// Enemy-side buildings must be fully inside the player's eyesight and not in the player group.
	/// Player-side buildings only have to be outside the enemy group. The optional predicate is
	/// applied last, once both side checks pass.
	/// </summary>
	private bool IsTargetBuilding(BattleModel.BattleBuildingModel building, bool isPlayerBuilding, System.Func<BattleModel.BattleBuildingModel, bool> optionalCondition)
	{
		if (!isPlayerBuilding && !building.IsAbsoluteWithinEyesight(DataModel.BattleCondition.MyArmy.GroupID))
		{
			return false;
		}
		if (isPlayerBuilding && building.IsEnemyGroup())
		{
			return false;
		}
		if (!isPlayerBuilding && building.IsPlayerGroup())
		{
			return false;
		}
		if (optionalCondition != null)
		{
			return optionalCondition(building);
		}
		return true;
	}
}
