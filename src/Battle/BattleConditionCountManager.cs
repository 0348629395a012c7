/*
 * Shows battle win and lose conditions as on-screen counters. Initialize creates the singleton and
 * Setup spawns one counter for the win condition plus up to three lose conditions, skipping
 * timeouts and player-garrison destruction. StartObserve binds each counter and turns on updates.
 * When the win condition is achieved, its counter hides, and once hidden and not paused it is
 * rebound to the current win condition.
 */
using Battle.UI;
using Daughters;
using BattleModel;
using Sisters;

using System.Collections.Generic;

using UnityEngine;

namespace Battle
{
	public class BattleConditionCountManager
	{
		#region Properties
		private List<BattleWinLoseCondition> filteredLoseCondition;
		private List<BattleUIConditionCount> showObjectList;
		private bool isAchieved;
		private bool observes;
		/// <summary>
		/// One entry per counter slot, passed to each counter's Setup; its length caps the counters
		/// at four.
		/// </summary>
		private readonly int[] counterPosition = new int[]{0, -90, -180, -270};

		private BattleConditionCountManager() { }
		public static BattleConditionCountManager Instance { get; private set; }

		public static void Initialize(Transform counterRoot)
		{
			Instance = new BattleConditionCountManager();
			Instance.Setup(counterRoot);
		}
		#endregion

		#region Public
		public void StartObserve()
		{
			BattleWinLoseCondition condition = BattleWinLoseConditionModel.GetCurrentWinCondition();
			BattleUIConditionCount winCounter = showObjectList[0];
			winCounter.Initialize(true, condition, 0);

			for (int i = 0, count = filteredLoseCondition.Count; i < count; ++i)
			{
				BattleWinLoseCondition loseCondition = filteredLoseCondition[i];
				showObjectList[i + 1].Initialize(false, loseCondition, i + 1);
			}

			observes = true;
		}

		public void OnUpdate(float deltaTime)
		{
			if (!observes) 
			{
				return;
			}
			for (int i = 0, count = showObjectList.Count; i < count; ++i) 
			{
				showObjectList[i].OnUpdate(deltaTime);
			}

			// 勝利条件を達成した場合、表示を更新
			if (isAchieved && !BattleBaseCtrl.Instance.IsPause && showObjectList[0].IsShowEnd) 
			{
				BattleWinLoseCondition condition = BattleWinLoseConditionModel.GetCurrentWinCondition();
				showObjectList[0].Initialize(true, condition, 0);
				isAchieved = false;
			}
		}

		public void OnWinConditionAchieved()
		{
			showObjectList[0].Hide();
			isAchieved = true;
		}

		public void OnDestroy()
		{
			observes = false;
			// Iterates backwards so RemoveAt does not shift entries not yet visited.
			for (int i = showObjectList.Count - 1; i > -1; --i)
			{
				showObjectList[i].Destroy();
				ResourceManager.Unspawn(showObjectList[i].CachedObject);
				showObjectList.RemoveAt(i);
			}
			showObjectList = null;
			Instance = null;

		}
		#endregion            
		#region private
		private void Setup(Transform counterRoot)
		{
			observes = false;
			int addCount = 1;

			filteredLoseCondition = new List<BattleWinLoseCondition>();
			var targets = BattleWinLoseConditionModel.LoseConditions;

			for (int i = 0, count = targets.Count; i < count; ++i)
			{
				BattleWinLoseCondition target = targets[i];

				if (target.ActionType == CampaignActionType.timeout
					|| (target.ActionType == CampaignActionType.destroy
							&& target.TargetType == CampaignTargetType.player_garrison)) 
				{
					continue;
				}

				// addCount starts at 1 for the win counter, so at most three lose conditions are
				// kept.
				if (addCount >= counterPosition.Length)
				{
					break;
				}

				++addCount;
				filteredLoseCondition.Add(target);
			}

			// Loads the prefab synchronously unless it is already available.
			if (!ResourceManager.ReserveIfContains("Prefabs/SceneBattle/UI/BattleUIConditionCount", null)) 
			{
				ResourceManager.AddLoadRequest("Prefabs/SceneBattle/UI/BattleUIConditionCount", PriorityEnum.Synchronous, LifeTimeEnum.OnLevelChange);
			}
			showObjectList = new List<BattleUIConditionCount>(addCount);

			for (int i = 0; i < addCount; ++i)
			{
				BattleUIConditionCount targetCount = ResourceManager.Spawn("Prefabs/SceneBattle/UI/BattleUIConditionCount", counterRoot, CategoryEnum.Battle, false).GetComponent<BattleUIConditionCount>();
				targetCount.Setup(counterPosition[i]);
				showObjectList.Add(targetCount);
			}
		}
		#endregion                   

	}
}
