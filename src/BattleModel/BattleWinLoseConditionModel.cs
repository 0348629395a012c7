using System;
using System.Collections.Generic;
using DataModel;
using Sisters;

namespace BattleModel
{
	/// <summary>
	/// 勝敗条件
	/// Holds the battle's win and lose conditions, counts the events the models send, and decides
	/// how the battle ends. Win conditions are achieved in their list order, one after another;
	/// the battle is won when the last one is achieved. Any lose condition ends it at once.
	/// </summary>
	public static class BattleWinLoseConditionModel
	{
		private static List<BattleWinLoseCondition> winConditions = new List<BattleWinLoseCondition>();
		private static List<BattleWinLoseCondition> loseConditions = new List<BattleWinLoseCondition>();

		/// <summary>
		/// Model keys already counted by each all_destroy condition, so a unit counts once however
		/// often it is destroyed.
		/// </summary>
		private static Dictionary<BattleWinLoseCondition, HashSet<string>> destroyedKeys = new Dictionary<BattleWinLoseCondition, HashSet<string>>();

		private static Action onConditionAchieved;
		private static Action<BattleFinishType, bool, BattleWinLoseCondition> onBattleEnd;

		public static List<BattleWinLoseCondition> WinConditions { get { return winConditions; } }

		public static List<BattleWinLoseCondition> LoseConditions { get { return loseConditions; } }

		/// <summary>
		/// NotFinish while the battle is being fought; set once a condition, a giveup or a
		/// connection error has decided it.
		/// </summary>
		public static BattleFinishType FinishType { get; set; }

		public static bool IsFinish { get { return FinishType != BattleFinishType.NotFinish; } }

		#region initialize
		public static void InitializeCampaignBattle(Action onConditionAchieved, Action<BattleFinishType, bool, BattleWinLoseCondition> onBattleEnd)
		{
			ICampaignLevel level = Model.Instance.D.CampaignService.CurrentlyRagingCampaignBattle;
			Initialize(level.WinCampaignConditions, level.LoseCampaignConditions, onConditionAchieved, onBattleEnd);
		}

		public static void InitializeChronicleBattle(Action onConditionAchieved, Action<BattleFinishType, bool, BattleWinLoseCondition> onBattleEnd)
		{
			var scenario = Model.Instance.D.ChronicleService.CurrentlyRagingCampaignBattle;
			Initialize(scenario.WinCampaignConditions, scenario.LoseCampaignConditions, onConditionAchieved, onBattleEnd);
		}

		/// <summary>
		/// 対人戦（非同期・同期）: destroy the enemy garrison to win; losing the own garrison or the
		/// time limit loses.
		/// </summary>
		public static void InitializeAsyncBattle(Action onConditionAchieved, Action<BattleFinishType, bool, BattleWinLoseCondition> onBattleEnd)
		{
			Initialize(Model.Instance.D.BattleService.AsyncBattleWinConditions, Model.Instance.D.BattleService.AsyncBattleLoseConditions, onConditionAchieved, onBattleEnd);
		}

		private static void Initialize(IList<ICampaignCondition> wins, IList<ICampaignCondition> loses, Action achieved, Action<BattleFinishType, bool, BattleWinLoseCondition> end)
		{
			FinishType = BattleFinishType.NotFinish;
			onConditionAchieved = achieved;
			onBattleEnd = end;
			winConditions = CreateConditions(wins);
			loseConditions = CreateConditions(loses);
			destroyedKeys.Clear();
		}

		private static List<BattleWinLoseCondition> CreateConditions(IList<ICampaignCondition> conditions)
		{
			var list = new List<BattleWinLoseCondition>();
			if (conditions == null)
			{
				return list;
			}
			for (int i = 0, count = conditions.Count; i < count; i++)
			{
				var condition = new BattleWinLoseCondition(conditions[i], i);
				condition.ConditionIndex = i;
				list.Add(condition);
			}
			return list;
		}
		#endregion

		#region query
		/// <summary>
		/// The first win condition not yet achieved; null once all are achieved or none exist.
		/// </summary>
		public static BattleWinLoseCondition GetCurrentWinCondition()
		{
			for (int i = 0, count = winConditions.Count; i < count; i++)
			{
				if (!winConditions[i].IsAchieved)
				{
					return winConditions[i];
				}
			}
			return null;
		}

		/// <summary>
		/// The win condition whose target the camera shows: the one being worked on now.
		/// </summary>
		public static BattleWinLoseCondition GetCameraMoveCondition()
		{
			return GetCurrentWinCondition();
		}

		/// <summary>
		/// 現在進行中の勝敗条件のうちPriorityが高いもののActionId; 0 when no condition is in
		/// progress. On equal priority the earlier condition (win before lose) is kept.
		/// </summary>
		public static int GetCurrentAiActionId()
		{
			BattleWinLoseCondition selected = GetCurrentWinCondition();
			for (int i = 0, count = loseConditions.Count; i < count; i++)
			{
				var condition = loseConditions[i];
				if (!condition.IsAchieved && (selected == null || condition.AiPriority > selected.AiPriority))
				{
					selected = condition;
				}
			}
			return selected == null ? 0 : selected.AiActionId;
		}

		/// <summary>
		/// 防衛対象: a starting player building that a lose condition asks the enemy to destroy.
		/// </summary>
		public static bool IsDefenceBuilding(BattleBuildingModel building)
		{
			return building.IsPlayerGroup() && IsDestroyTarget(loseConditions, building);
		}

		/// <summary>
		/// 攻撃目標: a starting enemy building that a win condition asks the player to destroy.
		/// </summary>
		public static bool IsAttackTargetBuilding(BattleBuildingModel building)
		{
			return building.IsEnemyGroup() && IsDestroyTarget(winConditions, building);
		}

		private static bool IsDestroyTarget(List<BattleWinLoseCondition> conditions, BattleBuildingModel building)
		{
			CampaignTargetType type = ToTargetType(building);
			for (int i = 0, count = conditions.Count; i < count; i++)
			{
				var condition = conditions[i];
				if ((condition.ActionType == CampaignActionType.destroy || condition.ActionType == CampaignActionType.all_destroy)
					&& IsTargetType(condition.TargetType, type) && IsTargetId(condition, building))
				{
					return true;
				}
			}
			return false;
		}
		#endregion

		#region event
		/// <summary>
		/// A model reports what happened (value: the amount for get, the permillion ratio for
		/// open; other actions count one per event). The current win condition and every lose
		/// condition that matches are counted; an achieved lose condition loses the battle, and
		/// achieving the last win condition wins it. When the time limit comes, a synchronised
		/// battle is a draw and any other ends by its timeout condition, or is lost when it has
		/// none.
		/// </summary>
		public static void SendEvent(CampaignTargetType targetType, CampaignActionType actionType, int value, BattleBasicModel model = null, bool? isReinforcement = null)
		{
			if (IsFinish || onBattleEnd == null)
			{
				return;
			}
			bool isTimeup = actionType == CampaignActionType.timeout;
			if (isTimeup && BattleCondition.IsSync)
			{
				Finish(BattleFinishType.Draw, true, null);
				return;
			}

			BattleWinLoseCondition win = GetCurrentWinCondition();
			if (win != null && Count(win, targetType, actionType, value, model, isReinforcement))
			{
				if (GetCurrentWinCondition() == null)
				{
					Finish(BattleFinishType.Win, isTimeup, win);
					return;
				}
				if (onConditionAchieved != null)
				{
					onConditionAchieved();
				}
			}

			for (int i = 0, count = loseConditions.Count; i < count; i++)
			{
				if (Count(loseConditions[i], targetType, actionType, value, model, isReinforcement))
				{
					Finish(BattleFinishType.Lose, isTimeup, loseConditions[i]);
					return;
				}
			}

			if (isTimeup)
			{
				Finish(BattleFinishType.Lose, true, null);
			}
		}

		/// <summary>自分の降参</summary>
		public static void Giveup()
		{
			FinishType = BattleFinishType.Lose;
		}

		/// <summary>相手の降参</summary>
		public static void RivalGiveup()
		{
			FinishType = BattleFinishType.Win;
		}

		/// <summary>通信エラーで決まった勝敗</summary>
		public static void ConnectionError(BattleFinishType finishType)
		{
			FinishType = finishType;
		}

		private static void Finish(BattleFinishType finishType, bool isTimeup, BattleWinLoseCondition lastCondition)
		{
			FinishType = finishType;
			onBattleEnd(finishType, isTimeup, lastCondition);
		}

		/// <summary>
		/// Counts the event for one condition; true when this event achieves it.
		/// </summary>
		private static bool Count(BattleWinLoseCondition condition, CampaignTargetType targetType, CampaignActionType actionType, int value, BattleBasicModel model, bool? isReinforcement)
		{
			if (condition.IsAchieved)
			{
				return false;
			}
			bool allDestroy = condition.ActionType == CampaignActionType.all_destroy && actionType == CampaignActionType.destroy;
			if (condition.ActionType != actionType && !allDestroy)
			{
				return false;
			}

			if (actionType != CampaignActionType.timeout)
			{
				if (!IsTargetType(condition.TargetType, targetType) || !IsTargetId(condition, model))
				{
					return false;
				}

				if (actionType == CampaignActionType.@get || actionType == CampaignActionType.open)
				{
					condition.Quantity = value;
				}
				else if (allDestroy)
				{
					// Reinforcements are not part of the army the target count was taken from.
					if (isReinforcement == true || model == null)
					{
						return false;
					}
					HashSet<string> keys;
					if (!destroyedKeys.TryGetValue(condition, out keys))
					{
						keys = new HashSet<string>();
						destroyedKeys.Add(condition, keys);
					}
					if (!keys.Add(model.ModelKey))
					{
						return false;
					}
					condition.Quantity++;
				}
				else
				{
					condition.Quantity++;
				}

				if (condition.Quantity < condition.TargetQuantity)
				{
					return false;
				}
			}

			condition.IsAchieved = true;
			condition.SendModel = model;
			return true;
		}

		/// <summary>
		/// A target id above 0 names one hero (HeroId) or building (master id); otherwise any
		/// target of the type counts.
		/// </summary>
		private static bool IsTargetId(BattleWinLoseCondition condition, BattleBasicModel model)
		{
			if (condition.TargetId <= 0 || model == null)
			{
				return true;
			}
			var hero = model as BattleHeroModel;
			if (hero != null)
			{
				return hero.HeroId == condition.TargetId;
			}
			var building = model as BattleBuildingModel;
			if (building != null)
			{
				return building.MasterId == condition.TargetId;
			}
			return true;
		}

		/// <summary>
		/// all_building takes every building of the side, battle_building every one but the
		/// garrison, player_weapon every siege weapon category.
		/// </summary>
		private static bool IsTargetType(CampaignTargetType conditionType, CampaignTargetType eventType)
		{
			if (conditionType == eventType)
			{
				return true;
			}
			switch (conditionType)
			{
				case CampaignTargetType.player_all_building:
					return eventType == CampaignTargetType.player_garrison || IsTargetType(CampaignTargetType.player_battle_building, eventType);
				case CampaignTargetType.player_battle_building:
					return eventType == CampaignTargetType.player_front_line || eventType == CampaignTargetType.player_watch_tower
						|| eventType == CampaignTargetType.player_siege_workshop || eventType == CampaignTargetType.player_resource_building;
				case CampaignTargetType.enemy_all_building:
					return eventType == CampaignTargetType.enemy_garrison || IsTargetType(CampaignTargetType.enemy_battle_building, eventType);
				case CampaignTargetType.enemy_battle_building:
					return eventType == CampaignTargetType.enemy_front_line || eventType == CampaignTargetType.enemy_watch_tower
						|| eventType == CampaignTargetType.enemy_siege_workshop || eventType == CampaignTargetType.enemy_resource_building;
				case CampaignTargetType.player_weapon:
					return eventType == CampaignTargetType.player_cannon || eventType == CampaignTargetType.player_mangonel
						|| eventType == CampaignTargetType.player_scorpion || eventType == CampaignTargetType.player_ram;
			}
			return false;
		}

		private static CampaignTargetType ToTargetType(BattleBuildingModel building)
		{
			bool player = building.IsPlayerGroup();
			switch (building.BuildingParameter.buildingType)
			{
				case BattleBuildingType.garrison:
					return player ? CampaignTargetType.player_garrison : CampaignTargetType.enemy_garrison;
				case BattleBuildingType.watchtower:
					return player ? CampaignTargetType.player_watch_tower : CampaignTargetType.enemy_watch_tower;
				case BattleBuildingType.siege_workshop:
					return player ? CampaignTargetType.player_siege_workshop : CampaignTargetType.enemy_siege_workshop;
				case BattleBuildingType.frontline:
					return player ? CampaignTargetType.player_front_line : CampaignTargetType.enemy_front_line;
				case BattleBuildingType.resource_building:
					return player ? CampaignTargetType.player_resource_building : CampaignTargetType.enemy_resource_building;
			}
			return CampaignTargetType.none;
		}
		#endregion
	}
}
