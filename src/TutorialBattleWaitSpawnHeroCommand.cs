/*
 * Tutorial step that waits for a hero spawn to play out. The constructor sends the first preparing
 * player hero on a forced move and applies it with one zero-length model step. SetUp resumes the
 * battle and picks the first non-enemy garrison or frontline base that is producing. LateUpdate
 * then closes the spawn menu and footer window, and waits for the current battle log entry to
 * finish flushing. After that it pauses the battle, sets IsComplete and fires the callback once.
 */
using BattleModel;
using System;
using UnityEngine;

public sealed class TutorialBattleWaitSpawnHeroCommand : AbstractTutorialCommand
{
	private Action callback;

	private bool isComplete;

	private bool isWaitLog;

	private BattleBuildingModel targetBuildingModel;

	private float time;

	private BattleUILogObject heroSpawnLog;

	public TutorialBattleWaitSpawnHeroCommand(Action callback, ITutorialNode node, UIButtonAOE button, Transform effectRoot)
		: base(node, button, effectRoot)
	{
		this.callback = callback;
		isComplete = false;
		foreach (BattleHeroModel heroModel in BattleHeroModel.HeroModels)
		{
			if (heroModel.IsPreparing() && heroModel.IsPlayerGroup())
			{
				Vector3 offset = Vector3.zero;
				offset.x = -140f;
				offset.z = -140f;
				// The target is the hero's position moved 140 units back on both x and z. Example:
				// (500, 0, 500) becomes (360, 0, 360).
				new Battle.ForceMoveCommand(heroModel).TargetPosition = heroModel.Position + offset;
				break;
			}
		}
		// The zero-length step applies the forced move while the battle stays paused until SetUp
		// resumes it.
		BattleMainModel.Instance.BattleResume();
		BattleMainModel.Instance.Execute(0f);
		BattleMainModel.Instance.BattlePause();
	}

	public override bool NeedPreventDefault
	{
		get
		{
			return true;
		}
	}

	public override bool IsComplete
	{
		get
		{
			return isComplete;
		}
	}

	public override bool IsChangeSceen
	{
		get
		{
			return false;
		}
	}

	public override void SetUp()
	{
		base.SetUp();
		BattleMainModel.Instance.BattleResume();
		foreach (BattleBuildingModel buildingModel in BattleBuildingModel.BuildingModels)
		{
			// Only garrisons and frontline bases qualify, and only while their action status is
			// Producting. If none matches, targetBuildingModel stays null and SpawnWait never
			// advances.
			if (!buildingModel.IsEnemyGroup() && buildingModel.BuildingActionStatus == BattleBuildingModel.ActionStatus.Producting && (buildingModel is BattleGarrisonModel || buildingModel is BattleFrontlineBaseModel))
			{
				targetBuildingModel = buildingModel;
				break;
			}
		}
	}

	public override bool Complete()
	{
		if (base.Complete())
		{
			return true;
		}
		return false;
	}

	public override void LateUpdate()
	{
		base.LateUpdate();
		if (!isComplete)
		{
			if (!isWaitLog)
			{
				SpawnWait();
			}
			else
			{
				ShowLogWait();
			}
		}
	}

	private void SpawnWait()
	{
		if (targetBuildingModel != null && targetBuildingModel.BuildingActionStatus == BattleBuildingModel.ActionStatus.Producting)
		{
			isWaitLog = true;
			if (Battle.UI.SpawnHeroRingMenu.Menu != null)
			{
				Battle.UI.SpawnHeroRingMenu.Menu.Close();
			}
			Battle.UI.BattleUIFooter.Instance.HideFooterWindow();
		}
	}

	private void ShowLogWait()
	{
		if (heroSpawnLog == null)
		{
			// The first log object found is cached, so later log entries do not replace it.
			GameObject currentLogObject = Battle.BattleLogManager.Instance.GetCurrentLogObject();
			if (currentLogObject != null)
			{
				heroSpawnLog = currentLogObject.GetComponent<BattleUILogObject>();
			}
		}
		// The bool cast uses Unity's object test, so a destroyed log component counts as absent
		// and the step keeps waiting.
		if ((bool)heroSpawnLog && heroSpawnLog.IsFlushEnd && !isComplete)
		{
			isComplete = true;
			BattleMainModel.Instance.BattlePause();
			if (callback != null)
			{
				callback();
			}
		}
		time += Time.deltaTime;
	}
}
