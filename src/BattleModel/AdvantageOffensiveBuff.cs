/*
 * Applies a stacking attack power modifier to the target hero, one step for each of up to three
 * conditions whose threshold the eyesight open ratio of the hero's group has reached. Each frame
 * Update calls UpdateBuff, which looks for an untriggered condition whose threshold is now met.
 * When it finds one, it builds a full flag array with ToUpdateBuffParam and hands it to a Photon
 * command while syncing, or to a local UpdateBuffCommand otherwise. UpdateBuffParam writes such an
 * array into the trigger flags, which CheckBuff and GetBuffValue read. SyncSerialize and
 * SyncDeserialize carry the same four-bool array over the network.
 */
using DataModel;
using Sisters;
using System;

namespace BattleModel
{
	public class AdvantageOffensiveBuff : Buff
	{
		/// <summary>
		/// Resolved once in the constructor; it is null when the target key does not name a
		/// BattleHeroModel, and UpdateBuff then does nothing.
		/// </summary>
		BattleHeroModel targetHeroModel = null;
		/// <summary>敵部隊のグループID.</summary>
		int groupId = -1;
		/// <summary>
		/// Fixed to attack_power, so CheckBuff and GetBuffValue ignore every other status.
		/// </summary>
		SkillStateChangeTarget targetStatus = SkillStateChangeTarget.attack_power;
		
		public AdvantageOffensiveBuff(string userModelKey, string targetModelKey, bool targetIsPlayer,
		     					   string graphicName, SkillStateChangeTarget target,
		     					   SkillEffectType effectType, int value, float timeLimit, int variable1,
			                          int variable2, int variable3, bool infinity, Action<Buff> onInvalid, bool isNeedFirstUpdate)
			: base(userModelKey, targetModelKey, targetIsPlayer, graphicName, target, effectType, value, timeLimit, variable1, variable2, variable3, infinity, onInvalid)
		{
			targetHeroModel = BattleBasicModel.Get(targetModelKey) as BattleHeroModel;
			if (targetHeroModel != null)
			{
				groupId = targetHeroModel.GroupId;
			}
			
			// Triggers must exist before the optional UpdateBuff below, which iterates them. Each
			// variable is one threshold, and a zero variable gives a condition that never fires.
			this.Triggers = new TriggerCondition[3] {
				new TriggerCondition(variable1),
				new TriggerCondition(variable2),
				new TriggerCondition(variable3) };
			
			//バフは生成直後からたまに期待しない動きをするので、生成したときのみUpdateBuffを行うようにする
			if (isNeedFirstUpdate)
			{
				UpdateBuff();
			}
		}
		
		public TriggerCondition[] Triggers { get; private set; }
		
		public override void Update(float elapsedTime)
		{
			// Thresholds are checked every frame before the base update runs.
			UpdateBuff();
			
			base.Update(elapsedTime);
		}
		
		public override bool CheckBuff(SkillStateChangeTarget target)
		{
			if (targetStatus != target) { return false; }
			
			foreach (var condition in this.Triggers)
			{
				if (condition.IsTriggered) { return true; }
			}
			
			return false;
		}
		
		public override int GetBuffValue(SkillStateChangeTarget target)
		{
			if (targetStatus != target) { return 0; }
			
			int triggerCount = 0;
			foreach (var condition in Triggers)
			{
				if (condition.IsTriggered) {
					triggerCount++;
				}
			}
			
			// Each triggered condition adds the excess of BuffValue over MILLION once. With
			// BuffValue 1.2×MILLION and two conditions triggered, 0.2×MILLION×2 + MILLION gives
			// 1.4×MILLION; with none triggered the result is MILLION.
			return ( BuffValue - Permillion.MILLION ) * triggerCount + Permillion.MILLION;
		}
		
		public override void UpdateBuffParam(object[] updateParam)
		{
			// Index 0 carries the remove flag; when it is set the buff is invalidated, and the
			// trigger flags are still copied afterwards.
			if ((bool)updateParam[0]) {
				Invalid();
			}
			
			// Entry i+1 holds the flag for Triggers[i], matching the layout ToUpdateBuffParam
			// builds.
			for (int i=0; i< updateParam.Length && i<this.Triggers.Length; i++) {
				this.Triggers[i].IsTriggered = (bool)updateParam[i+1];
			}
		}
		
		protected override bool DebuffCheck(SkillStateChangeTarget target, int value)
		{
			return false;
		}
		
		protected override bool StatusAilmentsCheck(SkillStateChangeTarget target)
		{
			return false;
		}
		
		protected override object[] ToUpdateBuffParam()
		{
			//updateParamは要素数3進化分スキルまで増える可能性あるので配列にする
			var updateParam = new object[this.Triggers.Length + 1];
			// Layout: [0] is RemoveFlag, then one bool per trigger in Triggers order.
			updateParam[0] = RemoveFlag;
			
			for (int index=0; index<this.Triggers.Length; index++)
			{
				int paramIndex = index + 1;
				var trigger = this.Triggers[index];
				
				// This method never turns a fired trigger off, so once true it stays true in every
				// array built here.
				if (trigger.IsTriggered)
				{
					//トリガー発動効果がなくなるまではそのまま
					updateParam[paramIndex] = trigger.IsTriggered;
				}
				else if ((trigger.Value == 0) || (trigger.Ratio > BattleEyeSightModel.Instance.GetEyesightOpenRatio(this.groupId)))
				{
					//triggerを発動する条件
					//選択しているスキルレベルのルール値が０
					//敵の索敵率が自軍の索敵率よりも高い
					//でない場合は発動しない
					updateParam[paramIndex] = false;
				}
				else
				{
					//上記の条件を満たしているなら発動
					updateParam[paramIndex] = true;
				}
			}
			return updateParam;
		}
		
		private void UpdateBuff()
		{
			// While syncing, the opponent's hero is skipped, so only the side that owns the hero
			// decides trigger changes.
			if ((this.targetHeroModel == null) || (this.groupId == -1)) { return; }
			// 同期中に相手の英雄なら更新しない
			if (BattleCondition.IsSync && !this.targetIsPlayer) { return; }
			
			bool isNeedUpdate = false;
			foreach (var condition in this.Triggers)
			{
				if(condition.IsTriggered) {
					continue;
				}
				// ルール値が0のtriggerは無視
				if(condition.Value == 0) {
					continue;
				}
				// Equality counts as met, since only a strictly greater Ratio is skipped.
				if(condition.Ratio > BattleEyeSightModel.Instance.GetEyesightOpenRatio(this.groupId)) {
					continue;
				}
				
				isNeedUpdate = true;
			}
			
			if (isNeedUpdate)
			{
				// While syncing, the array is sent through the Photon command instead of being
				// applied locally.
				if (BattleCondition.IsSync) {
					Battle.BattleBaseCtrl.SyncInstance.PhotonCommand.SendUpdateBuff(this.TargetModelKey, BuffKey, BuffTarget, ToUpdateBuffParam());
				} else {
					var targetModel = BattleBasicModel.Get(this.TargetModelKey);
					new Battle.UpdateBuffCommand(targetModel, BuffKey, BuffTarget, ToUpdateBuffParam());
				}
			}
		}
		
		/// <summary>
		/// Writes exactly four bools, the remove flag and then three trigger flags, and returns the
		/// sum of the sizes SerializeBool reports. SyncDeserialize must read them back in the same
		/// order.
		/// </summary>
		public static short SyncSerialize(System.IO.MemoryStream outStream, object[] updateParam)
		{
			short size = 0;
			size += Battle.SyncBattle.PhotonRegistType.SerializeBool(outStream, (bool)updateParam[0]);
			size += Battle.SyncBattle.PhotonRegistType.SerializeBool(outStream, (bool)updateParam[1]);
			size += Battle.SyncBattle.PhotonRegistType.SerializeBool(outStream, (bool)updateParam[2]);
			size += Battle.SyncBattle.PhotonRegistType.SerializeBool(outStream, (bool)updateParam[3]);
			return size;
		}
		
		public static object[] SyncDeserialize(System.IO.MemoryStream inStream)
		{
			var updateParam = new object[4];
			updateParam[0] = Battle.SyncBattle.PhotonRegistType.DeserializeBool(inStream);
			updateParam[1] = Battle.SyncBattle.PhotonRegistType.DeserializeBool(inStream);
			updateParam[2] = Battle.SyncBattle.PhotonRegistType.DeserializeBool(inStream);
			updateParam[3] = Battle.SyncBattle.PhotonRegistType.DeserializeBool(inStream);
			return updateParam;
		}
		
		//=====クラス実装=====
		public class TriggerCondition
		{
			/// <summary>敵の索敵率(%)</summary>
			public readonly float Ratio;
			/// <summary>up発動回数</summary>
			public readonly int Value;
			/// <summary>trigger状態</summary>
			public bool IsTriggered;
			
			/// <summary>
			/// Value is the raw rule value; Ratio is its Permillion.ToRate conversion, which is
			/// compared with the eyesight open ratio.
			/// </summary>
			public TriggerCondition(int value)
			{
				this.Value = value;
				this.Ratio = (float)Permillion.ToRate(value);
				this.IsTriggered = false;
			}
		}
	}
}
