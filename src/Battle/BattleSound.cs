using BattleModel;
using System.Collections.Generic;
using UnityEngine;
using DataModel;
using Sisters;

namespace Battle
{
	/// <summary>
	/// バトルのサウンド
	/// The battle's sound calls, passed on to SoundManager. The battle BGM is the one the battle
	/// condition names (BattleBgmStartEvent / BattleBgmStopEvent).
	/// </summary>
	public static class BattleSound
	{
		public enum BattleBGM
		{
			/// <summary>No battle BGM yet; EventManager starts it when the battle begins.</summary>
			None,
			SetStart,
			BattleStop,
		}

		private static BattleBGM currentBGM = BattleBGM.None;

		public static void PlaySE(string eventName, GameObject soundObject = null)
		{
			// An empty name (no result SE chosen, a hero without a voice) plays nothing.
			if (string.IsNullOrEmpty(eventName))
			{
				return;
			}
			SoundManager.Instance.PlaySE(eventName, soundObject);
		}

		public static void PlayBGM(BattleBGM bgm)
		{
			switch (bgm)
			{
				case BattleBGM.SetStart:
					SoundManager.Instance.PlayBGM(BattleCondition.BattleBgmStartEvent);
					break;
				case BattleBGM.BattleStop:
					// Stopping twice would post the stop event twice.
					if (currentBGM == BattleBGM.SetStart)
					{
						PlaySE(BattleCondition.BattleBgmStopEvent);
					}
					break;
			}
			currentBGM = bgm;
		}

		/// <summary>
		/// The SE of a skill effect is named after the effect type and its sound suffix, for
		/// example Play_SE_SK012_B.
		/// </summary>
		public static void PlaySkillSE(SkillEffectType effectType, EffectLoader.SkillEffectNameSuffix suffix = EffectLoader.SkillEffectNameSuffix.none)
		{
			string name = "Play_SE_" + effectType.ToString().ToUpper();
			if (suffix != EffectLoader.SkillEffectNameSuffix.none)
			{
				name += "_" + suffix.ToString().ToUpper();
			}
			PlaySE(name);
		}

		/// <summary>
		/// 戦況サウンド
		/// Sounds that go with what happens in the battle: the BGM once the battle begins, the
		/// arrival of reinforcements (reserved until they come, counted in battle time), building,
		/// the target cursor and the win/lose condition displays.
		/// </summary>
		public class EventManager
		{
			private const string BuildingEvent = "Play_SE_BATTLE_BUILDING_EVENT";
			private const string ReinforcementEvent = "Play_SE_BATTLE_REINFORCEMENT_EVENT";
			private const string TargetCursorPickupEvent = "Play_SE_BATTLE_TARGET_CURSOR";
			private const string TargetCursorDecideEvent = "Play_SE_BATTLE_TARGET_DECIDE";
			private const string WinConditionEvent = "Play_SE_BATTLE_CONDITION_CLEAR";
			private const string PreBattleWinConditionEvent = "Play_SE_BATTLE_CONDITION_WIN";
			private const string PreBattleLoseConditionEvent = "Play_SE_BATTLE_CONDITION_LOSE";
			private const string StopConditionEvent = "Stop_SE_BATTLE_CONDITION";

			private static EventManager instance;

			public static EventManager Instance
			{
				get { return instance ?? (instance = new EventManager()); }
			}

			private class ReservedEvent
			{
				public string Name;
				public float Time;
			}

			private readonly List<ReservedEvent> reservedEvents = new List<ReservedEvent>();

			private EventManager()
			{
			}

			public void OnUpdate(BattleBaseCtrl.Status status, float deltaTime)
			{
				if (status != BattleBaseCtrl.Status.Battle)
				{
					return;
				}
				if (currentBGM == BattleBGM.None)
				{
					PlayBGM(BattleBGM.SetStart);
				}
				for (int i = reservedEvents.Count - 1; i >= 0; i--)
				{
					ReservedEvent reserved = reservedEvents[i];
					reserved.Time -= deltaTime;
					if (reserved.Time <= 0f)
					{
						reservedEvents.RemoveAt(i);
						PlaySE(reserved.Name);
					}
				}
			}

			/// <summary>
			/// The battle BGM ends with the result; the result SE follows from the caller.
			/// </summary>
			public void PlayResultEvent(BattleFinishType finishType)
			{
				reservedEvents.Clear();
				PlayBGM(BattleBGM.BattleStop);
			}

			/// <summary>
			/// Drops what is still reserved; the next battle starts with a new manager.
			/// </summary>
			public void OnDestroy()
			{
				reservedEvents.Clear();
				if (instance == this)
				{
					instance = null;
				}
			}

			public void PlayBuldingEvent()
			{
				PlaySE(BuildingEvent);
			}

			public void PlayReinforcementEvent(float sortieTime)
			{
				if (sortieTime <= 0f)
				{
					PlaySE(ReinforcementEvent);
					return;
				}
				reservedEvents.Add(new ReservedEvent { Name = ReinforcementEvent, Time = sortieTime });
			}

			public void PlayTargetCursorEvent(bool isDecide)
			{
				PlaySE(isDecide ? TargetCursorDecideEvent : TargetCursorPickupEvent);
			}

			public void PlayWinConditionEvent()
			{
				PlaySE(WinConditionEvent);
			}

			public void PlayPreBattleWinConditionEvent()
			{
				PlaySE(PreBattleWinConditionEvent);
			}

			public void PlayPreBattleLoseConditionEvent()
			{
				PlaySE(PreBattleLoseConditionEvent);
			}

			public void StopWinLoseConditionEvent()
			{
				PlaySE(StopConditionEvent);
			}
		}
	}
}
