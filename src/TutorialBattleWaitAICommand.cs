/*
 * Tutorial step that lets the battle run while a hero follows a scripted AI mode, and reports
 * through the callback when that phase is over. In attack mode, SetUp picks the first sortied
 * player hero and the first enemy hero and force-sorties the enemy at a computed point. Update
 * then gives both heroes scripted move paths and waits for the player hero to finish its path. In
 * search mode the step simply waits ten seconds of frame time. SetUp resumes the battle and
 * Complete pauses it again.
 */
using BattleModel;
using System;
using UnityEngine;

public sealed class TutorialBattleWaitAICommand : AbstractTutorialCommand
{
	private const int offset = 50;

	private Action callback;

	private BattleHeroModel TargetHeroModel;

	private BattleHeroModel TargetEnemyHeroModel;

	private bool isEnd;

	private float time;

	private Battle.Hero playerHero;

	private Battle.Hero enemyHero;

	private Battle.Hero.HeroAIGroupID aiType = Battle.Hero.HeroAIGroupID.ATKMode;

	private readonly float attackCompleteTime = 1f;

	private readonly float searchCompleteTime = 10f;

	/// <summary>
	/// Meeting points on the ground plane for the scripted moves. The spawn point only sets the
	/// direction along which the enemy is placed behind its own meeting point.
	/// </summary>
	private readonly Vector3 playerAttackTargetPos = new Vector3(325f, 0f, 515f);

	private readonly Vector3 enemyAttackTargetPos = new Vector3(475f, 0f, 515f);

	private readonly Vector3 enemyAttackTargetSpawnPos = new Vector3(780f, 0f, 785f);

	public TutorialBattleWaitAICommand(Action callback, Battle.Hero.HeroAIGroupID aiType, ITutorialNode node, UIButtonAOE button, Transform effectRoot)
		: base(node, button, effectRoot)
	{
		this.callback = callback;
		this.aiType = aiType;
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
			return true;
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
		switch (aiType)
		{
		case Battle.Hero.HeroAIGroupID.ATKMode:
			SetUpAttackMode();
			break;
		case Battle.Hero.HeroAIGroupID.SearchMode:
			SetUpSearchMode();
			break;
		}
		BattleMainModel.Instance.BattleResume();
		SetTapArea(Vector3.zero, Vector3.zero);
	}

	public override bool Complete()
	{
		if (base.Complete())
		{
			BattleMainModel.Instance.BattlePause();
			return true;
		}
		return false;
	}

	public override void Update()
	{
		base.Update();
		if (isEnd)
		{
			return;
		}
		if (TargetHeroModel != null)
		{
			// A camera command targeting the player hero is issued every frame with immediate
			// timing, so the view follows the hero as it moves.
			new Battle.CameraMoveForTargetCommand(TargetHeroModel.ModelKey, Battle.CameraMoveForTargetCommand.MoveTime.Immediate);
		}
		if (WaitCheck())
		{
			if (callback != null)
			{
				callback();
			}
			// isEnd makes the callback fire only once; after that, Update only runs the base
			// logic.
			isEnd = true;
		}
	}

	private void SetUpAttackMode()
	{
		Vector3 enemyGarrisonPos = Vector3.zero;
		foreach (BattleGarrisonModel value in BattleGarrisonModel.Garrisons.Values)
		{
			if (value.IsEnemyGroup())
			{
				enemyGarrisonPos = value.Position;
				break;
			}
		}
		bool foundEnemyHero = false;
		foreach (BattleHeroModel heroModel in BattleHeroModel.HeroModels)
		{
			if (TargetHeroModel == null && heroModel.IsSortying() && heroModel.IsPlayerGroup())
			{
				TargetHeroModel = heroModel;
			}
			if (!heroModel.IsPlayerGroup())
			{
				if (!foundEnemyHero)
				{
					foundEnemyHero = true;
				}
				if (TargetEnemyHeroModel == null)
				{
					TargetEnemyHeroModel = heroModel;
				}
			}
		}
		if (TargetHeroModel == null)
		{
			throw new UnityException("target hero model is not found...");
		}
		if (TargetEnemyHeroModel == null)
		{
			throw new UnityException("target enemy hero model is not found...");
		}
		Vector3 enemySpawnDirection = Vector3.Normalize(enemyAttackTargetSpawnPos - enemyAttackTargetPos);
		// The enemy is placed on the line from its meeting point toward the spawn point, at the
		// player's distance to its own meeting point scaled by enemy speed over player speed.
		// Example: the player is 300 units away and the enemy is twice as fast, so the enemy
		// starts 600 units back and both heroes arrive at about the same time.
		new Battle.HeroForceSortieCommand(TargetEnemyHeroModel, enemyAttackTargetPos + enemySpawnDirection * (Vector3.Magnitude(playerAttackTargetPos - TargetHeroModel.CenterPosition) * (float)(TargetEnemyHeroModel.HeroParam.MoveSpeed / TargetHeroModel.HeroParam.MoveSpeed)), 0f);
		playerHero = Battle.Hero.GetHeroGameObject(TargetHeroModel);
		playerHero.OnDeviateOutOfSelect();
		playerHero.ChangeTutorialFreeMode();
		// A zero-length step applies the forced sortie and free mode. The battle is then paused
		// until SetUp's own resume call.
		BattleMainModel.Instance.BattleResume();
		BattleMainModel.Instance.Execute(0f);
		BattleMainModel.Instance.BattlePause();
	}

	private void SetUpSearchMode()
	{
		foreach (BattleHeroModel heroModel in BattleHeroModel.HeroModels)
		{
			if (TargetHeroModel == null && heroModel.IsSortying() && heroModel.IsPlayerGroup())
			{
				TargetHeroModel = heroModel;
				break;
			}
		}
		playerHero = Battle.Hero.GetHeroGameObject(TargetHeroModel);
		playerHero.OnDeviateOutOfSelect();
	}

	private bool WaitCheckAttackMode()
	{
		// The enemy display object may not exist yet right after the forced sortie, so the lookup
		// repeats every frame. Once it is found, both heroes get their scripted paths in the same
		// frame.
		if (enemyHero == null)
		{
			enemyHero = Battle.Hero.GetHeroGameObject(TargetEnemyHeroModel);
			if (enemyHero != null)
			{
				enemyHero.ChangeTutorialFreeMode();
				enemyHero.CreateTutorialMovePath(enemyAttackTargetPos);
				playerHero.CreateTutorialMovePath(playerAttackTargetPos);
			}
		}
		else
		{
			enemyHero.IsTutorialMoveEnd();
			// Completion depends only on the player hero reaching the end of its path.
			if (playerHero.IsTutorialMoveEnd())
			{
				return true;
			}
		}
		return false;
	}

	private bool WaitCheckSearchMode()
	{
		// time sums Time.deltaTime, so the check passes on the first Update after ten seconds of
		// scaled time.
		if (time >= searchCompleteTime)
		{
			return true;
		}
		time += Time.deltaTime;
		return false;
	}

	private bool WaitCheck()
	{
		switch (aiType)
		{
		case Battle.Hero.HeroAIGroupID.ATKMode:
			return WaitCheckAttackMode();
		case Battle.Hero.HeroAIGroupID.SearchMode:
			return WaitCheckSearchMode();
		// Any other AI mode completes on the first Update.
		default:
			return true;
		}
	}
}
