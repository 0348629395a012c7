using System.Collections.Generic;
using BattleModel;
using DataModel;
using Sisters;
using UnityEngine;
using Xunit;
using F = BattleFixture;

public class BattleTests
{
	// A campaign battle's model from its start to the result its conditions decide, by
	// the target falling or by the time limit running out (lost, or won where surviving wins).
	[Theory]
	[InlineData(false, true, BattleFinishType.Win, BattleFinishReason.WIN_SOLDIER)]
	[InlineData(false, false, BattleFinishType.Lose, BattleFinishReason.LOSE_TIME)]
	[InlineData(true, false, BattleFinishType.Win, BattleFinishReason.WIN_TIME)]
	public void CampaignBattleEndsAsItsConditionsDecide(bool survivalWins, bool destroyTarget, BattleFinishType type, BattleFinishReason reason)
	{
		F.Start(survivalWins
			? F.Win(CampaignTargetType.none, CampaignActionType.timeout) + F.Lose(CampaignTargetType.player_garrison, CampaignActionType.destroy)
			: F.Win(CampaignTargetType.enemy_garrison, CampaignActionType.destroy) + F.Lose(CampaignTargetType.none, CampaignActionType.timeout));
		var ends = new List<BattleMainModel.PreEndParam>();
		F.Begin(ends.Add);
		for (int i = 0; i < 50; i++) BattleMainModel.Instance.Execute(1f);
		Assert.Empty(ends);
		if (destroyTarget) F.Destroy(1, typeof(BattleGarrisonModel));
		for (int i = 0; i < 20; i++) BattleMainModel.Instance.Execute(1f);

		Assert.Equal(type, Assert.Single(ends).FinishType);
		Assert.Equal(!destroyTarget, ends[0].IsTimeup);
		Assert.Equal(type, BattleWinLoseConditionModel.FinishType);
		Assert.Equal(reason, BattleMainModel.Instance.FinishReason);
	}

	// "All enemy buildings destroyed" counts the starting buildings, which the first frame builds
	// after the conditions are made.
	[Fact]
	public void AllBuildingsMustFallToWinAnAllDestroyBattle()
	{
		F.Start(F.Win(CampaignTargetType.enemy_all_building, CampaignActionType.all_destroy));
		F.Begin(null, new Vector3(120, 0, 200));
		F.Destroy(1, typeof(BattleFrontlineBaseModel));
		Assert.Equal(BattleFinishType.NotFinish, BattleWinLoseConditionModel.FinishType);
		F.Destroy(1, typeof(BattleGarrisonModel));
		Assert.Equal(BattleFinishType.Win, BattleWinLoseConditionModel.FinishType);
	}

	// Win conditions are met one after another (a target falling out of turn does not count); any
	// lose condition loses, even once a win condition is met.
	[Theory]
	[InlineData(1, typeof(BattleFrontlineBaseModel), 1, typeof(BattleGarrisonModel), BattleFinishType.Win)]
	[InlineData(1, typeof(BattleGarrisonModel), 1, typeof(BattleFrontlineBaseModel), BattleFinishType.NotFinish)]
	[InlineData(1, typeof(BattleFrontlineBaseModel), 0, typeof(BattleGarrisonModel), BattleFinishType.Lose)]
	public void WinConditionsGoInOrderAndAnyLoseConditionLoses(int firstGroup, System.Type first, int secondGroup, System.Type second, BattleFinishType type)
	{
		F.Start(F.Win(CampaignTargetType.enemy_front_line, CampaignActionType.destroy) + F.Win(CampaignTargetType.enemy_garrison, CampaignActionType.destroy)
			+ F.Lose(CampaignTargetType.none, CampaignActionType.timeout) + F.Lose(CampaignTargetType.player_garrison, CampaignActionType.destroy));
		F.Begin(null, new Vector3(120, 0, 200));
		F.Destroy(firstGroup, first);
		F.Destroy(secondGroup, second);
		Assert.Equal(type, BattleWinLoseConditionModel.FinishType);
	}

	// When time runs out a real-time battle is a draw; an async one is lost by its timeout condition.
	[Theory]
	[InlineData(true, BattleFinishType.Draw)]
	[InlineData(false, BattleFinishType.Lose)]
	public void TimeUpDrawsASyncBattleAndLosesAnAsyncOne(bool sync, BattleFinishType type)
	{
		F.Start("");
		BattleCondition.SetCampaignMode(false);
		BattleCondition.SetSyncFriendMode(sync);
		BattleFinishType? ended = null;
		BattleWinLoseConditionModel.InitializeAsyncBattle(null, (t, timeup, last) => ended = t);
		BattleWinLoseConditionModel.SendEvent(CampaignTargetType.none, CampaignActionType.timeout, 0);
		Assert.Equal(type, ended);
	}

	// A garrison (a multiple attacker) keeps every enemy in its reach, the nearest first, or the
	// weakest when HP comes first.
	[Theory]
	[InlineData(BattleAIDefine.AttackPriority.distance, 0)]
	[InlineData(BattleAIDefine.AttackPriority.hp, 1)]
	public void BuildingPicksItsAttackTargetByPriority(BattleAIDefine.AttackPriority priority, int expected)
	{
		F.Start("");
		F.Begin(null, new Vector3(40, 0, 100), new Vector3(110, 0, 40));
		var near = F.Building(1, typeof(BattleFrontlineBaseModel), 0);
		var weak = F.Building(1, typeof(BattleFrontlineBaseModel), 1);
		weak.Damaged(null, 100);
		var garrison = F.Building(0, typeof(BattleGarrisonModel));

		Assert.True(garrison.AttackTarget.PickupAttackTargets(BattleAIDefine.Order.ascend, priority, null, BattleAIDefine.AttackTargetGroupType.enemy, false));
		Assert.Equal(2, garrison.AttackTarget.Count);
		Assert.Equal(expected == 0 ? near.ModelKey : weak.ModelKey, garrison.AttackTarget[0].ModelKey);
	}

	// Damage is power x attack / defence (ranged for a building) x the anti-unit rate: 100 x 30 / 20 x 2.
	[Fact]
	public void AttackDealsPowerTimesAttackOverDefenceTimesAntiRate()
	{
		F.Start("");
		F.Begin(null, new Vector3(40, 0, 120));
		var frontline = F.Building(1, typeof(BattleFrontlineBaseModel));
		F.Building(0, typeof(BattleGarrisonModel)).Attack(new List<BattleBasicModel> { frontline });
		Assert.Equal(500 - 300, frontline.ParameterModel.HP);
	}

	// A worker killed at its site (placed as BeginBuildCommand and WorkerSortieCommand place them,
	// the battle's log begun as BattleCtrl begins it) breaks the site and is only removed, never
	// sent walking home.
	[Fact]
	public void KilledWorkerIsRemovedNotSentHome()
	{
		F.Start("");
		F.Begin(null);
		Battle.Log.BaseLogManager.Begin<Battle.Log.AsyncLogManager>(new GameObject("Battle"));
		var site = new BattleFrontlineBaseModel(0, 9020, new Vector3(120, 0, 40));
		var worker = new BattleWorkerModel(0, site);
		BattleMainModel.Instance.Execute(0.5f);
		var statuses = new List<BattleWorkerModel.WorkerStatus>();
		worker.OnWorkerStatusChanged += w => statuses.Add(w.Status);
		worker.Damaged(null, worker.ParameterModel.HP);
		BattleMainModel.Instance.Execute(0.1f);

		Assert.Equal(new[] { BattleWorkerModel.WorkerStatus.Dead }, statuses);
		Assert.True(site.IsBreakeage());
	}
}
