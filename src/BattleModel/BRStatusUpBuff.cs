/*
 * Grants BuffValue separately to defence, move speed and attack power. Each status gets it once
 * the battle resources of the target hero's battalion reach that status's threshold. Update calls
 * UpdateBuff every frame. When some untriggered, non-zero threshold is now reached,
 * ToUpdateBuffParam builds the full flag array, which goes out as a Photon command while syncing
 * or as a local UpdateBuffCommand otherwise. UpdateBuffParam writes such an array back into the
 * trigger flags that CheckBuff and GetBuffValue read, and SyncSerialize and SyncDeserialize move
 * the same four-bool array over the network.
 */
using DataModel;
using Sisters;
using System;
using System.Collections.Generic;

namespace BattleModel
{
	public class BRStatusUpBuff : Buff
	{
		//自身のインスタンスが作られる場合、targetHeroModel/Battalionのいずれかがnullになる
		//敵のインスタンスが作られる場合はnullではない
		BattleHeroModel targetHeroModel = null;
		/// <summary>
		/// The battalion of the target hero's group. It stays null when the target is not a hero,
		/// and UpdateBuff then does nothing.
		/// </summary>
		BattleBattalionModel targetBattalionModel = null;
		
		public BRStatusUpBuff(string userModelKey, string targetModelKey, bool targetIsPlayer,
			                          string graphicName, SkillStateChangeTarget target,
		     							SkillEffectType effectType, int value, float timeLimit, int variable1,
			                          int variable2, int variable3, bool infinity, Action<Buff> onInvalid, bool isNeedFirstUpdate)
			: base(userModelKey, targetModelKey, targetIsPlayer, graphicName, target, effectType, value, timeLimit, variable1, variable2, variable3, infinity, onInvalid)
		{
			targetHeroModel = BattleBasicModel.Get(targetModelKey) as BattleHeroModel;
			if (targetHeroModel != null)
			{
				targetBattalionModel = BattleBattalionModel.Get(targetHeroModel.GroupId);
			}
			
			// Order matters: index 0 is defence, 1 is move speed and 2 is attack power, and update
			// arrays map entry i+1 to Triggers[i]. The list must exist before the optional
			// UpdateBuff below.
			Triggers = new List<TriggerCondition>();
			// 防御力
			Triggers.Add(new TriggerCondition(variable1, SkillStateChangeTarget.defence));
			// 移動速度
			Triggers.Add(new TriggerCondition(variable2, SkillStateChangeTarget.move_speed));
			// 攻撃力
			Triggers.Add(new TriggerCondition(variable3, SkillStateChangeTarget.attack_power));
			
			//バフは生成直後からたまに期待しない動きをするので、生成したときのみUpdateBuffを行うようにする
			if (isNeedFirstUpdate)
			{
				UpdateBuff();
			}
		}
		
		public List<TriggerCondition> Triggers { get; private set; }
		
		public override void Update(float elapsedTime)
		{
			UpdateBuff();
			
			base.Update(elapsedTime);
		}
		
		public override bool CheckBuff(SkillStateChangeTarget target)
		{
			foreach (var trigger in this.Triggers)
			{
				if (trigger.IsTriggered && trigger.TargetStatus == target)
				{
					return true;
				}
			}
			
			return false;
		}
		
		public override int GetBuffValue(SkillStateChangeTarget target)
		{
			foreach (var trigger in this.Triggers)
			{
				if (trigger.IsTriggered && trigger.TargetStatus == target)
				{
					// The value is not scaled by the number of fired triggers: a status gets
					// BuffValue whole, from the first matching trigger.
					return this.BuffValue;
				}
			}
			
			return 0;
		}
		
		public override void UpdateBuffParam(object[] updateParam)
		{
			if ((bool)updateParam[0]) {
				Invalid();
			}
			
			for (int i=0; i< updateParam.Length && i<this.Triggers.Count; i++) {
				this.Triggers[i].IsTriggered = (bool)updateParam[i+1];
			}
		}
		
		protected override bool DebuffCheck(SkillStateChangeTarget target, int value)
		{
			//永続化でEffectValueが100%以下のとき対象ステータスが負にならないように減少量をcapする
			//永続化処理の前にカウンターでバフ値をリセットしているので
			//現在のバフの値=まだカウンターで消去されていない状態を想定して判定する
			return ( BuffValue < Permillion.MILLION );
		}
		
		protected override bool StatusAilmentsCheck(SkillStateChangeTarget target)
		{
			return false;
		}
		
		protected override object[] ToUpdateBuffParam()
		{
			//updateParamは要素数3進化分スキルまで増える可能性あるので配列にする
			var updateParam = new object[this.Triggers.Count + 1];
			updateParam[0] = RemoveFlag;
			
			for (int index=0; index<this.Triggers.Count; index++)
			{
				int paramIndex = index + 1;
				var trigger = this.Triggers[index];
				
				// Example with thresholds 0, 300 and 500 and BattleResources 400: defence stays
				// false because its rule value is zero, move speed becomes true because 300 ≤ 400,
				// and attack power stays false because 500 > 400. A flag that is already true is
				// kept.
				if (trigger.IsTriggered)
				{
					//トリガー発動効果がなくなるまではそのまま
					updateParam[paramIndex] = trigger.IsTriggered;
				}
				else if ((trigger.BR == 0) || (trigger.BR > this.targetBattalionModel.BattleResources))
				{
					//triggerを発動する条件
					//選択しているスキルレベルのルール値が０
					//敵のBRよりも自軍のBRの方が高い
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
			//targetHeroModel/Battalionほどちらかがnullなら処理しない
			//これ以上対象がない時はここで処理が止まるようにする
			if ((this.targetBattalionModel == null) || (this.targetHeroModel == null)) { return; }
			// 同期中に相手の英雄なら更新しない
			if (BattleCondition.IsSync && !this.targetIsPlayer) { return; }
			
			bool isNeedUpdate = false;
			foreach (var condition in this.Triggers)
			{
				if(condition.IsTriggered) {
					continue;
				}
				// ルール値が0のtriggerは無視
				if(condition.BR == 0) {
					continue;
				}
				// Equal resources count as reached; only a strictly greater threshold is skipped.
				if(condition.BR > this.targetBattalionModel.BattleResources) {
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
		/// Writes the remove flag and three trigger flags in this fixed order. SyncDeserialize must
		/// read them in the same order.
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
			/// <summary>発動条件のBR値</summary>
			public readonly int BR;
			/// <summary>バフを掛けるステータス</summary>
			public readonly SkillStateChangeTarget TargetStatus;
			/// <summary>trigger状態</summary>
			public bool IsTriggered;
			
			/// <summary>
			/// BR is a raw battle resource count, compared directly with BattleResources without
			/// any rate conversion.
			/// </summary>
			public TriggerCondition(int br, SkillStateChangeTarget targetStatus)
			{
				this.BR = br;
				this.TargetStatus = targetStatus;
				this.IsTriggered = false;
			}
		}
	}
}
