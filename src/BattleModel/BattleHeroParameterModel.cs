/*
 * Tracks the live battle state of one deployed hero unit: HP and soldier count, skill timers and
 * remaining uses, buffs, and effect skills attached to its attacks. The state sits on an
 * ActiveArmy.Slot that InitParameter fetches from the owning battalion. The owner must call Update
 * each frame. Update advances the skill timers, updates the slot, then refreshes the cached flags
 * that Damaged, GetRangeProvokeTargets and CanUseSkill read. Damage, healing, buffs and skill use
 * all pass through this object. It raises the Buff, Skill, Healed and SkillUsed callbacks so that
 * views and logs can react. In synchronised battles the owning side sends debuffs over the network
 * instead of applying them locally, and the Sync methods copy received HP, buffs and effect skills
 * onto this object.
 */
namespace BattleModel
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using Battle;
	using Battle.Log;
	using Battle.SyncBattle;
	using DataModel;
	using UnityEngine;
	using Sisters;
	using MiroNia.Common;

	/// <summary>
	/// Extends the shared calculation base with hero-specific stats. Most values come straight from
	/// the current slot, so each one changes whenever InitParameter re-fetches the slot.
	/// </summary>
	public class BattleHeroParameterModel : BattleCalculationResourceBasic
	{
		/// <summary>
		/// Position of this hero in the battalion's army list; InitParameter uses it together with
		/// reinforcementFlag to pick the slot.
		/// </summary>
		private int deckIndex;
		
		/// <summary>
		/// ダメージ計算用変数などの送受信時に使用する。
		/// </summary>
		public readonly string DataModelKey;

		/// <summary>
		/// When true, the slot comes from the battalion's reinforcementArmy rather than its
		/// activeArmy.
		/// </summary>
		private bool reinforcementFlag;
		
		/// <summary>
		/// Remaining effect time of the last activated skill. UseSkill sets it and
		/// UpdateSkillTimeCount counts it down; while it is positive, an active skill cannot be
		/// used again.
		/// </summary>
		private float skillEndTimeLimit;
		
		/// <summary>
		/// Remaining cooldown. It only counts down once skillEndTimeLimit has reached zero, so the
		/// total wait after use is effect time plus charge time.
		/// </summary>
		private float skillReloadTimeLimit;

		/// <summary>
		/// Callback passed to UseSkill. It fires once when the effect time runs out and is then
		/// cleared.
		/// </summary>
		private System.Action onUseSkillEnd;

		/// <summary>
		/// 視界の拡張量の現状値
		/// スキルの発動と解除に応じて変動。
		/// この値で視界を拡張後は同スキルを複数回発動しても視界の変動はなし。
		/// </summary>
		private int skillEyesightExtent;

		/// <summary>
		/// デバフ効果を受けないか
		/// 他CommandからList巡回中に削除するfalgがあるため
		/// 更新タイミングをUpdate()内にする
		/// </summary>
		private bool isImmunity = false;

		/// <summary>
		/// ダメージを受けないか
		/// 他CommandからList巡回中に削除するfalgがあるため
		/// 更新タイミングをUpdate()内にする
		/// </summary>
		private bool isInvalidateDamage = false;

		/// <summary>
		/// 兵士欄が参照しているスロット
		/// </summary>
		private ActiveArmy.Slot slot;

		/// <summary>
		/// Raised from AddBuff for each buff the buff status accepts. OnBuffRemove is handed to
		/// each new buff, so removal is reported by the buff itself.
		/// </summary>
		public System.Action<Buff> OnBuffAdd;
		public System.Action<Buff> OnBuffRemove;

		/// <summary>
		/// OnSkillAdd is raised when an attached effect skill is stored. OnSkillRemove is passed
		/// into the skill status and fires when an attached effect skill is removed.
		/// </summary>
		public System.Action<AddEffectSkill> OnSkillAdd;
		public System.Action<AddEffectSkill> OnSkillRemove;

		/// <summary>
		/// Raised after skills whose effect is not itself a buff, such as BR gain, scouting,
		/// provoke, garrison repair and final strike, so the owner can log the activation.
		/// </summary>
		public event System.Action<SkillEffectType> OnSkillUsed;

		/// <summary>
		/// Receives the HP actually restored, after clamping, together with the skill effect type.
		/// </summary>
		public event System.Action<int, SkillEffectType> OnHealed;
		
		/// <summary>
		/// groupId must be assigned before InitParameter runs, because InitParameter looks up the
		/// battalion by it to find the slot.
		/// </summary>
		public BattleHeroParameterModel(int aGroupId, int aDeckIndex, string aDataModelKey, bool aReinforcementFlag = false)
		{
			groupId = aGroupId;
			deckIndex = aDeckIndex;
			DataModelKey = aDataModelKey;
			reinforcementFlag = aReinforcementFlag;
			InitParameter(true);
		}

		public int HeroId => slot.hero_m_id;

		public int SoldierNum { get; private set; }
		public int MaxSoldierNum => slot.s_num;
		public float SoldierNumPercent { get; private set; }

		public int SoldierId => slot.s_battle_soldier_m_id;

		/// <summary>
		/// スキル発動兵士か
		/// </summary>
		public bool HasSkill => slot.skill != null;

		/// <summary>
		/// スキルが全体攻撃か
		/// </summary>
		public bool HasAllTargetSkill { get; private set; }

		public string HeroAnimationType => slot.hero.AnimationType;

		/// <summary>
		/// スキル使用後のリロード時間
		/// </summary>
		public float SkillReloadTimeLimit => this.skillReloadTimeLimit;

		/// <summary>
		/// スキル使用後の残り時間
		/// </summary>
		public float SkillEndTimeLimit => this.skillEndTimeLimit;

		/// <summary>
		/// スキルの制限発動回数
		/// </summary>
		public int SkillCountLimit =>  slot.skill != null ? slot.skill.SkillCountLimit : 0 ;

		/// <summary>
		/// スキルの残り発動回数
		/// </summary>
		public int SkillRemainCount { get; private set; }

		/// <summary>
		/// 消費BR値
		/// </summary>
		public int CostBR => slot.skill.CostBR;


		/// <summary>
		/// 使用条件視界開放率
		/// </summary>
		public float ConditionsEyesightRatio => slot.skill.ConditionsEyesightRatio;

		public string DeadVoice => slot.hero.DeadVoice;
		public string AISelectAttackVoice => slot.hero.AISelectAttackVoice;
		public string AISelectDefenceVoice => slot.hero.AISelectDefenceVoice;
		public string AISelectOffVoice => slot.hero.AISelectOffVoice;
		public string AISelectSearchVoice => slot.hero.AISelectSearchVoice;
		public string SkillVoice => slot.hero.SkillVoice;
		public string TapVoice => slot.hero.TapVoice;

		public bool IsSkillBuff => slot.skill.HeroSkillCategory == HeroSkillCategory.buff;
		public bool IsSkillDeBuff => slot.skill.HeroSkillCategory == HeroSkillCategory.debuff;
		public bool IsSkillHeal => slot.skill.HeroSkillCategory == HeroSkillCategory.heal;

		public bool IsRangeSkill => SkillRange > 0;

		public List<BattleHeroModel> RangeSkillTargetHeroes { get; private set; }

		public BattleHeroModel ProvokeAttackTarget { get; private set; }

		/// <summary>
		/// 一定増加する出撃可能BR数
		/// </summary>
		public bool IsSkillEffectedSortieBR { get; private set; }

		public bool IsSkillOnlyEffectedSortieBR { get; private set; }

		public bool CanUseSkill { get; private set; }

		/// <summary>
		/// 他部隊が索敵している視界の拡張量の現状値。
		/// スキルの発動と解除に応じて変動する。
		/// この値で見つかっている敵を、視界範囲外になった際も表示する。
		/// </summary>
		public int ScoutedEyesightExtent { get; private set; }

		/// <summary>
		/// ScoutedEyesightExtent comes from the largest scout_battalion buff value. Any value of
		/// zero or more counts as scouted.
		/// </summary>
		public bool IsScouted => ScoutedEyesightExtent > -1;

		/// <summary>
		/// 全滅回数に応じた上がるHPやATKなどの値
		/// </summary>
		public int RespawnPowerUpValue => BattleCalculator.GetRespawnPowerUpValue(slot);

		public HorseModelType HorseModelType => slot.hero.HorseModelType;
		public HorseTextureType HorseTextureType => slot.hero.HorseTextureType;

		/// <summary>
		/// シーン上のn番目の兵士
		/// </summary>
		public BattleBasicModel HeroModel => BattleBasicModel.Get(DataModelKey);

		/// <summary>
		/// Called once per frame. Timers advance first, then the slot updates its buffs.
		/// UpdateSkillState runs last, so the cached immunity, invincibility and CanUseSkill flags
		/// reflect this frame's buffs.
		/// </summary>
		public void Update(float elapsedTime)
		{
			// Timers only advance while uses remain or an effect is still running. After the last
			// use has ended, the cooldown stops counting.
			if (this.SkillRemainCount > 0 || this.IsSkillTimeRemain())
			{
				this.UpdateSkillTimeCount(elapsedTime);
			}

			slot.Update(elapsedTime);
			UpdateSkillState();
		}
		
		/// <summary>
		/// ダメージを受ける
		/// </summary>
		/// <param name="damage">ダメージ量</param>
		/// <param name="attackerHeroParameter">
		/// 攻撃者が兵士で、かつ相手からダメージを受けた際に
		/// 他部隊を考慮したデバフが発生する可能性あり。
		/// スキル効果やカードのスキル有り等も加味
		/// </param>
		public void Damaged(int damage, BattleHeroParameterModel attackerHeroParameter = null)
		{
			// isInvalidateDamage is the value cached by the last UpdateSkillState. Invincibility
			// granted earlier in the same frame takes effect only after the next Update.
			if (this.IsDead || this.isInvalidateDamage)
			{
				return;
			}
				
			// The clamp keeps HP between 0 and MaxHP even for negative damage. For example, HP 300
			// with damage 500 gives -200, which is clamped to 0.
			this.HP -= damage;
			this.HP = Mathf.Clamp(this.HP, 0, this.MaxHP);

			// The slot converts the remaining HP into a soldier count, and the percentage is taken
			// against the slot's full soldier count.
			SoldierNum = slot.SoldierCount(this.HP);
			this.SoldierNumPercent = (float)this.SoldierNum / (float)this.MaxSoldierNum;

			// A kill adds to the slot's spawn count, which UpdateCanUseSkill checks for
			// respawn_power_up skills. No debuffs are attempted on a dead hero.
			if (this.IsDead)
			{
				slot.IncrementSpawnCount();
				return;
			}

			// The attacker's attached effect skills, such as stun or poison, may each inflict a
			// debuff on this hero.
			if (attackerHeroParameter != null)
			{
				List<AddEffectSkill> otherList = attackerHeroParameter.AddSkillEffectSkills;

				for (int i = 0, c = otherList.Count; i < c; i++)
				{
					// Checked on every pass. If the defender is immune, no further attached skill
					// is rolled.
					if (this.isImmunity)
					{
						return;
					}

					AddEffectSkill otherSkill = otherList[i];
					
					// An attached skill with no TargetTypes list applies to any target. Otherwise
					// the attacker must confirm that this hero matches one of the listed types.
					if (otherSkill.TargetTypes != null && !attackerHeroParameter.EnableSkillTarget(this.HeroModel, otherSkill.TargetTypes))
					{
						continue;
					}
					
					//スキルによる確率計算
					if (BattleRandom.ProbabilityCheck(otherSkill.Rate))
					{
						// In a synchronised battle, only the side that owns the damaged hero sends
						// the debuff notice, so it is applied once on both clients. Offline,
						// AddDebuffCommand handles it directly.
						if (BattleCondition.IsSync)
						{
							if (this.groupId == BattleCondition.MyArmy.GroupID)
							{
								//同期対戦：デバフ付与通知
								Battle.BattleBaseCtrl.SyncInstance.PhotonCommand.SendAddDebuffByAttack(this.DataModelKey, attackerHeroParameter.DataModelKey, attackerHeroParameter.SkillGraphicName, otherSkill);
							}
						}
						else
						{
							new AddDebuffCommand(this.DataModelKey, attackerHeroParameter.DataModelKey, attackerHeroParameter.SkillGraphicName, otherSkill);
						}
					}	
				}
			}
		}

		/// <summary>
		/// 兵士回復処理を行う
		/// </summary>
		/// <param name="healValue">回復量</param>
		/// <param name="effectType">回復スキルのeffectType。UIログを出す時に参照する</param>
		public void Heal(int healValue, SkillEffectType effectType)
		{
			if (this.IsDead)
			{
				return;
			}

			// Holds the HP before healing, not the heal amount. The callback therefore reports the
			// clamped gain: with HP 900, MaxHP 1000 and a heal of 300, it reports 100.
			int actualHealValue = this.HP;
			this.HP += healValue;
			this.HP = Mathf.Clamp(this.HP, 0, this.MaxHP);

			SoldierNum = slot.SoldierCount(this.HP);
			this.SoldierNumPercent = (float)this.SoldierNum / (float)this.MaxSoldierNum;

			if (this.OnHealed != null)
			{
				this.OnHealed(this.HP - actualHealValue, effectType);
			}
		}

		/// <summary>
		/// Heals the garrison of this hero's own group by a rate rather than healing the hero.
		/// </summary>
		public void RepairGarrison(double repairRate, SkillEffectType effectType)
		{
			var army = BattleGarrisonModel.Get(this.groupId);
			army.Heal(repairRate, effectType);

			//ownerにログ流すためのスキル発動ログ
			if (OnSkillUsed != null)
			{
				OnSkillUsed(effectType);
			}
		}

		/// <summary>
		/// 敵の資源地点や相手を索敵する
		/// </summary>
		public void Scount(float skillTime, SkillEffectType effectType, SkillStateChangeTarget target, int effectValue, int effectRate)
		{
			// The outside list collects the candidates to be scouted. The inside list holds
			// visible candidates that are used only as filler.
			List<BattleBasicModel> unWithinEyeSightTargets = new List<BattleBasicModel>();
			List<BattleBasicModel> withinEyeSightTargets = new List<BattleBasicModel>();

			switch (target)
			{
			case SkillStateChangeTarget.scout_resource_land:
				List<BattleResourceLandModel> resourceLands = BattleResourceLandModel.ResourceLands;
				foreach (var model in resourceLands)
				{
					//スキル発動兵士の視界にいる場合だけ、ログに載せる
					if (model.IsWithinEyesight(this.groupId))
					{
						withinEyeSightTargets.Add(model);
					}
					else
					{
						unWithinEyeSightTargets.Add(model);
					}
				}
				break;
			case SkillStateChangeTarget.scout_battalion:
				var battalion = BattleBattalionModel.GetOtherBattalion(this.groupId);
				var enemys = battalion.GetHeroes(true);

				foreach (var model in enemys)
				{
					//スキル発動兵士の視界にいる場合だけ、ログに載せる
					if (model.IsWithinEyesight(this.groupId))
					{
						withinEyeSightTargets.Add(model);
					}
					else
					{
						unWithinEyeSightTargets.Add(model);
					}
				}
				break;
			default:
				Debug.LogError("invalid state change target !!");
				break;
			}

			// A fresh System.Random is used for both the filler picks and the trimming below.
			System.Random r = new System.Random();
			// Moves random visible targets into the candidate list until it holds effectRate
			// entries or no visible targets remain. With 1 hidden and 3 visible targets and
			// effectRate 3, two visible targets are added at random.
			while (effectRate > unWithinEyeSightTargets.Count)
			{
				if (withinEyeSightTargets.Count <= 0)
				{
					break;
				}

				var rId = r.Next(withinEyeSightTargets.Count);
				unWithinEyeSightTargets.Add(withinEyeSightTargets[rId]);
				withinEyeSightTargets.RemoveAt(rId);
			}

			// Caps effectRate at the number of candidates. If there are no targets at all, or the
			// rate was 0, the method returns without logging.
			effectRate = effectRate > unWithinEyeSightTargets.Count ? unWithinEyeSightTargets.Count : effectRate;
			if (effectRate == 0)
			{
				return;
			}

			// When there are more hidden targets than effectRate, random ones are removed until
			// exactly effectRate remain. For example, 5 hidden and rate 2 leaves 2.
			while (unWithinEyeSightTargets.Count > effectRate)
			{
				unWithinEyeSightTargets.RemoveAt(r.Next(unWithinEyeSightTargets.Count));
			}

			for (int i = 0, l = unWithinEyeSightTargets.Count; i < l; i++)
			{
				unWithinEyeSightTargets[i].Scouted(this.HeroModel, skillTime, effectValue, effectType);
			}

			unWithinEyeSightTargets.Clear();
			withinEyeSightTargets.Clear();

			//ownerにログ流すためのスキル発動ログ
			if (OnSkillUsed != null)
			{
				OnSkillUsed(effectType);
			}
		}

		/// <summary>
		/// 行動範囲内の敵部隊をスキル効果に応じて挑発する
		/// </summary>
		/// <param name="graphicName">スキルのアイコン名</param>
		/// <param name="target">対象</param>
		/// <param name="effectType">スキルタイプ</param>
		/// <param name="effectValue">効果値</param>
		/// <param name="effectTime">効果時間</param>
		/// <param name="variable1">想定外の効果値（行動範囲）</param>
		public void UseRangeProvokeSkill(string graphicName, SkillStateChangeTarget target, SkillEffectType effectType, int effectValue, float effectTime, int variable1, int variable2, int variable3, BattleBasicModel[] targets = null)
		{
			List<BattleHeroModel> targetHeroes;
			// targets can be supplied, for example from GetSkillTarget. Each supplied element must
			// be a BattleHeroModel, because the cast below is unchecked.
			if (targets == null)
			{
				targetHeroes = GetRangeProvokeTargets();
			}
			else
			{
				targetHeroes = new List<BattleHeroModel>();
				for (int i = 0, l = targets.Length; i < l; i++)
				{
					targetHeroes.Add((BattleHeroModel)targets[i]);
				}
			}

			// When no targets are found, nothing is applied and OnSkillUsed is not raised.
			if (targetHeroes == null || targetHeroes.Count == 0)
			{
				return;
			}

			foreach (var targetHero in targetHeroes)
			{
				targetHero.HeroParam.AddBuff(this.DataModelKey, graphicName, targetHero.IsPlayerGroup(), target, effectType, effectValue, effectTime, variable1, variable2, variable3);
			}

			//ownerにログ流すためのスキル発動ログ
			if (OnSkillUsed != null)
			{
				OnSkillUsed(effectType);
			}
		}

		/// <summary>
		/// 自分の行動範囲内且つ視界内の部隊を取得
		/// </summary>
		public List<BattleHeroModel> GetRangeProvokeTargets()
		{
			List<BattleHeroModel> provokeTargets = new List<BattleHeroModel>();

			BattleBattalionModel targetBattalion = this.IsSkillDeBuff ? BattleBattalionModel.GetOtherBattalion(this.groupId) : BattleBattalionModel.Get(this.groupId);
			List<BattleHeroModel> heroes = targetBattalion.GetHeroes(true);
			
			foreach (var hero in heroes)
			{
				if (CheckRangeSkillDistance(hero) && !hero.HeroParam.isImmunity)
				{
					provokeTargets.Add(hero);
				}
			}

			return provokeTargets;
		}

		/// <summary>
		/// A target qualifies only if it is within SkillRange of this hero's model and visible to
		/// this hero's group.
		/// </summary>
		private bool CheckRangeSkillDistance(BattleBasicModel target)
		{
			if (!this.HeroModel.CheckDistance(target.ModelKey, SkillRange))
			{
				return false;
			}

			if (!target.IsWithinEyesight(groupId))
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// バフの付与・発動バフ表示
		/// ・BuffInfo内のLogで利用
		/// </summary>
		/// <param name="graphicName">バフのアイコン名</param>
		/// <param name="target">バフの種類を判定するための変数</param>
		/// <param name="effectType">SkillEffectType</param>
		/// <param name="effectValue">効果値</param>
		/// <param name="effectTime">効果時間</param>
		/// <param name="infinity">消えないバフかどうか</param>
		/// <param name="variable1">想定外のバフ効果時間・値（行動範囲・挑発のsrcRatio）</param>
		public Buff AddBuff(string userModelKey, string graphicName, bool targetIsPlayer, SkillStateChangeTarget target, SkillEffectType effectType, int effectValue, float effectTime, int variable1, int variable2, int variable3, bool infinity = false, bool isNeedFirstUpdate = true)
		{
			Buff addBuff = null;
			switch (target)
			{
			case SkillStateChangeTarget.escape:
			case SkillStateChangeTarget.stun:
			case SkillStateChangeTarget.stop_moving:
			case SkillStateChangeTarget.slow:
			case SkillStateChangeTarget.confuse:
				// 状態異常スキル
				addBuff = this.slot.buffStatus.AddBuff(new AilmentBuff(userModelKey, this.DataModelKey, targetIsPlayer, graphicName, target, effectType, effectValue, effectTime, variable1, variable2, variable3, infinity, this.OnBuffRemove));
				break;
			case SkillStateChangeTarget.poison:
				// 毒（レート攻撃）
				addBuff = this.slot.buffStatus.AddBuff(new PoisonBuff(userModelKey, this.DataModelKey, targetIsPlayer, graphicName, target, effectType, effectValue, effectTime, variable1, variable2, variable3, infinity, this.OnBuffRemove));
				break;
			case SkillStateChangeTarget.range_provoke:
				//味方の視界に入った際のみ、挑発
				addBuff = this.slot.buffStatus.AddBuff(new ProvokeBuff(userModelKey, this.DataModelKey, targetIsPlayer, graphicName, target, effectType, effectValue, effectTime, variable1, variable2, variable3, infinity, buff =>
					{
						this.ProvokeAttackTarget = null;
						if (this.OnBuffRemove != null)
						{
							this.OnBuffRemove(buff);
						}
					}));
				// Set even if the buff status rejected the buff. The `as` cast leaves it null when
				// the user is not a hero.
				this.ProvokeAttackTarget = BattleBasicModel.Get(userModelKey) as BattleHeroModel;
				break;
			case SkillStateChangeTarget.regenerating:
				addBuff = this.slot.buffStatus.AddBuff(new RegeneratingBuff(userModelKey, this.DataModelKey, targetIsPlayer, graphicName, target, effectType, effectValue, effectTime, variable1, variable2, variable3, infinity, this.OnBuffRemove));
				break;
			case SkillStateChangeTarget.br_status_up:
				// isNeedFirstUpdate is only forwarded to BRStatusUpBuff and
				// AdvantageOffensiveBuff. SyncBuffParam passes false.
				addBuff = this.slot.buffStatus.AddBuff(new BRStatusUpBuff(userModelKey, this.DataModelKey, targetIsPlayer, graphicName, target, effectType, effectValue, effectTime, variable1, variable2, variable3, infinity, this.OnBuffRemove, isNeedFirstUpdate));
				break;
			case SkillStateChangeTarget.down_monitoring:
				addBuff = this.slot.buffStatus.AddBuff(new DownMonitoringBuff(userModelKey, this.DataModelKey, targetIsPlayer, graphicName, target, effectType, effectValue, effectTime, variable1, variable2, variable3, infinity, this.OnBuffRemove));
				break;
			case SkillStateChangeTarget.advantage_offensive:
				addBuff = this.slot.buffStatus.AddBuff(new AdvantageOffensiveBuff(userModelKey, this.DataModelKey, targetIsPlayer, graphicName, target, effectType, effectValue, effectTime, variable1, variable2, variable3, infinity, this.OnBuffRemove, isNeedFirstUpdate));
				break;
			default:
				addBuff = this.slot.buffStatus.AddBuff(new Buff(userModelKey, this.DataModelKey, targetIsPlayer, graphicName, target, effectType, effectValue, effectTime, variable1, variable2, variable3, infinity, this.OnBuffRemove));
				break;
			}

			if (this.OnBuffAdd != null && addBuff != null)
			{
				this.OnBuffAdd(addBuff);
			}
			return addBuff;
		}

		/// <summary>
		/// Applies an attacker's attached skill to this hero. The effect time is stored in
		/// Permillion units and converted with Permillion.ToRate; the variables are zero and the
		/// buff is never infinite.
		/// </summary>
		public void AddDebuff(string userModelKey, string graphicName, AddEffectSkill skill)
		{
			float effectTime = (float)Permillion.ToRate(skill.AddEffectTime);
			AddBuff(userModelKey, graphicName, this.HeroModel.IsPlayerGroup(), skill.AddEffectTarget, skill.BuffEffectType, skill.AddEffectValue, effectTime, 0, 0, 0, false);
		}

		/// <summary>
		/// scout_battalion has no case of its own in AddBuff, so this stores a plain Buff.
		/// UpdateSkillState then reads its effectValue through GetMaxEffectValue as
		/// ScoutedEyesightExtent.
		/// </summary>
		public void AddScoutedSkill(string userModelKey, float skillTime, int effectValue)
		{
			AddBuff(userModelKey, string.Empty, this.HeroModel.IsPlayerGroup(), SkillStateChangeTarget.scout_battalion, SkillEffectType.sk027, effectValue, skillTime, 0, 0, 0, false);
		}

		public void RecoveryDebuff()
		{
			this.slot.buffStatus.RecoveryDebuff();
		}

		/// <summary>
		/// Stores an effect skill that is attached to this hero's attacks. Damaged on the defender
		/// reads it back from this object through AddSkillEffectSkills.
		/// </summary>
		public void AddSkill(SkillStateChangeTarget target, SkillEffectType effectType, int rate, int addEffectValue, int addEffectTime, float timeLimit, bool infinity, List<SkillTargetType> targetTypes)
		{
			AddEffectSkill skillEffect = this.slot.addEffectSkillStatus.AddSkill(target, effectType, rate, addEffectValue, addEffectTime, timeLimit, infinity, targetTypes, OnSkillRemove);
			if (this.OnSkillAdd != null && skillEffect != null)
			{
				this.OnSkillAdd(skillEffect);
			}
		}

		/// <summary>
		/// BRを増加
		/// </summary>
		/// <param name="category">回復かどうか</param>
		public void AddBrSkill(HeroSkillCategory category, SkillEffectType effectType, int addEffectValue, int addEffectTime, float timeLimit, bool infinity)
		{
			if (category == HeroSkillCategory.heal)
			{
				BattleBattalionModel host = BattleBattalionModel.Get(this.groupId);
				host.IncreaseResources(addEffectValue, true, true);
				BaseLogManager.Instance.Set(MiroNia.Common.Logger.LogType.SkillBrAdded, this.groupId, addEffectValue, host.BattleResources, slot.skill.ID, deckIndex);
				if (host.IsPlayerGroup())
				{
					host.PlayHeaderBRAnim = true;
				}

				if (this.OnSkillUsed != null)
				{
					this.OnSkillUsed(effectType);
				}

				return;
			}
		}

		/// <summary>
		/// Passing false keeps SkillRemainCount, so skill uses are not refilled on respawn.
		/// </summary>
		public void Respawn()
		{
			InitParameter(false);

			//常時効果として適応したBR増加量
			if (IsSkillEffectedSortieBR)
			{
				UseSkill(null, null);
			}
		}

		/// <summary>
		/// 前進可能かどうか
		/// </summary>
		/// <returns></returns>
		public bool CanOperations()
		{
			return this.slot.buffStatus.CanOperations();
		}

		/// <summary>
		/// 移動可能かどうか
		/// </summary>
		/// <returns></returns>
		public bool CanMove()
		{
			return this.slot.buffStatus.CanMove();
		}

		/// <summary>
		/// 攻撃可能かどうか
		/// </summary>
		/// <returns></returns>
		public bool CanAttack()
		{
			return this.slot.buffStatus.CanAttack();
		}

		/// <summary>
		/// スキルの効果時間が残っているかどうか
		/// </summary>
		/// <returns>効果時間が残っているならtrue、なければfalse</returns>
		public bool IsSkillTimeRemain()
		{
			return skillEndTimeLimit > 0;
		}

		/// <summary>
		/// スキルが適応可能なターゲットかどうか
		/// </summary>
		public bool EnableSkillTarget(BattleBasicModel target)
		{
			return EnableSkillTarget(target, slot.skill.SkillTargetTypes);
		}

		public bool EnableSkillTarget(BattleBasicModel target, List<SkillTargetType> targetTypes)
		{
			for (int i = 0, c = targetTypes.Count; i < c; i++)
			{
				if (CheckSkillTarget(targetTypes[i], target))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Returns the cooldown progress from 0 up to 1. With a charge time of 20 and 5 remaining,
		/// it gives 1 - 5/20 = 0.75. It returns 0 when the hero has no skill.
		/// </summary>
		public float GetSkillReloadProgress()
		{
			if (this.slot.hero.Skill != null)
			{
				return 1f - this.skillReloadTimeLimit / (float)this.slot.hero.Skill.SkillChargeTime;
			}
			return 0;
		}

		/// <summary>
		/// Collects targets in advance for final_strike or range_provoke state changes, for example
		/// so they can be sent before UseSkill. If the skill has both, the later one in the list
		/// wins; null means the targets are computed at apply time.
		/// </summary>
		public BattleBasicModel[] GetSkillTarget()
		{
			BattleBasicModel[] changeTgt = null;
			for (int l = slot.skillStateChangeMaster.Count, i = 0; i < l; i++)
			{
				var state = slot.skillStateChangeMaster[i];

				switch (state.effect_target)
				{
				case SkillStateChangeTarget.final_strike:
					changeTgt = GetFinalStrikeTargets();
					break;
				case SkillStateChangeTarget.range_provoke:
					changeTgt = GetRangeProvokeTargets().ToArray();
					break;
				}
			}

			return changeTgt;
		}

		/// <summary>
		/// スキルを使用する。
		/// クールタイム中・スキル発動中は失敗する
		/// </summary>
		/// <param name="target">スキルを使用する対象</param>
		public bool UseSkill(System.Action onUseSkillEnd, BattleBasicModel[] targets = null)
		{
			if (!this.CanUseSkill)
			{
				return false;
			}

			if (this.CostBR > 0)
			{
				//スキル使用でコストがかかる場合は消費する
				BattleBattalionModel host = BattleBattalionModel.Get(this.groupId);
				int costBefore = host.BattleResources;
				host.ConsumeResources(this.CostBR, true, true);
				BaseLogManager.Instance.Set(MiroNia.Common.Logger.LogType.ConsumeResource, this.groupId, costBefore, host.BattleResources, null, true);

				host.PlayHeaderBRAnim = true;
			}

			// The hero applies its own skill to itself. ApplySkill then reaches other units
			// through methods such as Scount, FinalStrike and UseRangeProvokeSkill.
			ApplySkill(this, targets);
			this.onUseSkillEnd = onUseSkillEnd;
			this.skillEndTimeLimit = (float)this.slot.skill.SkillTime;
			this.skillReloadTimeLimit = (float)this.slot.hero.Skill.SkillChargeTime;
			this.SkillRemainCount -= 1;
			return true;
		}

		/// <summary>
		/// 対象にスキルを適応できるかどうか
		/// </summary>
		/// <param name="target"></param>
		/// <returns></returns>
		public bool CanApplySkill(BattleHeroParameterModel target)
		{
			if (target == null)
			{
				return false;
			}

			if (this.IsDead)
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// スキルを適応する
		/// </summary>
		/// <param name="target"></param>
		public void ApplySkill(BattleHeroParameterModel target, BattleBasicModel[] targets = null)
		{
			//味方補助スキルの処理
			float effectTime = (float)slot.skill.SkillTime;
			// Passive skills produce infinite buffs and attached skills that are not removed by
			// timing out.
			bool infinity = slot.skill.SkillType == HeroSkillType.passive;
			SkillEffectType effectType = slot.skill.SkillEffectType;

			int l = slot.skillStateChangeMaster.Count;
			bool targetIsPlayer = target.HeroModel.IsPlayerGroup();
			for (int i = 0; i < l; i++)
			{
				var stateChange = slot.skillStateChangeMaster[i];

				switch (stateChange.effect_target)
				{
				// The respawn power-up value, which depends on the slot's spawn count, is added as
				// two infinite buffs, attack_power and defence. Their time is 0 because they never
				// expire.
				case SkillStateChangeTarget.respawn_power_up:
					var v = this.RespawnPowerUpValue;
					target.AddBuff(this.DataModelKey, this.SkillGraphicName, targetIsPlayer, SkillStateChangeTarget.attack_power, effectType, v, 0, stateChange.variable1, stateChange.variable2, stateChange.variable3, true);
					target.AddBuff(this.DataModelKey, this.SkillGraphicName, targetIsPlayer, SkillStateChangeTarget.defence, effectType, v, 0, stateChange.variable1, stateChange.variable2, stateChange.variable3, true);
					break;
				case SkillStateChangeTarget.invincible:
					// Debuffs are cleared before the invincible buff is added, so existing
					// ailments are removed when invincibility starts.
					target.RecoveryDebuff();
					target.AddBuff(this.DataModelKey, this.SkillGraphicName, targetIsPlayer, stateChange.effect_target, effectType, stateChange.effect_value, effectTime, stateChange.variable1, stateChange.variable2, stateChange.variable3, infinity);
					break;
				case SkillStateChangeTarget.escape:
				case SkillStateChangeTarget.stun:
				case SkillStateChangeTarget.stop_moving:
				case SkillStateChangeTarget.slow:
				case SkillStateChangeTarget.poison:
				case SkillStateChangeTarget.confuse:
					// These are not applied directly. They are stored as attached effect skills
					// that roll their rate each time this unit damages an eligible target, using
					// the skill's target types.
					target.AddSkill(stateChange.effect_target, effectType, stateChange.rate, stateChange.effect_value, stateChange.effect_time, effectTime, infinity, this.slot.skill.SkillTargetTypes);
					break;
				case SkillStateChangeTarget.repair_hp:
					// The heal is a Permillion-scaled share of the caster's MaxHP, rounded down.
					int repairValue = Mathf.FloorToInt((float)(this.MaxHP * Permillion.ToRate(stateChange.effect_value)));
					target.Heal(repairValue, effectType);
					break;
				case SkillStateChangeTarget.repair_garrison:
					target.RepairGarrison(Permillion.ToRate(stateChange.effect_value), effectType);
					break;
				case SkillStateChangeTarget.immunity:
					//最初に自分のデバフを解除する
					target.RecoveryDebuff();
					target.AddBuff(this.DataModelKey, this.SkillGraphicName, targetIsPlayer, stateChange.effect_target, effectType, stateChange.effect_value, effectTime, stateChange.variable1, stateChange.variable2, stateChange.variable3, infinity);
					break;
				case SkillStateChangeTarget.final_strike:
					target.FinalStrike(stateChange.effect_value, effectType, targets);
					break;
				case SkillStateChangeTarget.scout_battalion:
				case SkillStateChangeTarget.scout_resource_land:
					target.Scount(effectTime, effectType, stateChange.effect_target, stateChange.effect_value, stateChange.rate);
					break;
				case SkillStateChangeTarget.br:
					target.AddBrSkill(slot.skill.HeroSkillCategory, effectType, stateChange.effect_value, stateChange.effect_time, effectTime, infinity);
					break;
				case SkillStateChangeTarget.range_provoke:
					// Only the provoke duration is converted from the state change's Permillion
					// time; other branches use the skill's SkillTime.
					float provokeTime = (float)Permillion.ToRate(stateChange.effect_time);
					target.UseRangeProvokeSkill(this.SkillGraphicName, stateChange.effect_target, effectType, stateChange.effect_value, provokeTime, stateChange.variable1, stateChange.variable2, stateChange.variable3, targets);
					break;
				default:
					target.AddBuff(this.DataModelKey, this.SkillGraphicName, targetIsPlayer, stateChange.effect_target, effectType, stateChange.effect_value, effectTime, stateChange.variable1, stateChange.variable2, stateChange.variable3, infinity);
					break;
				}
			}
		}

		/// <summary>
		/// ダメージを受けないか
		/// </summary>
		/// <returns></returns>
		public bool CanInvalidateDamage()
		{
			return this.slot.buffStatus.ExistBuff(SkillStateChangeTarget.invincible);
		}

		/// <summary>
		/// バフがかかっているかどうか
		/// </summary>
		/// <param name="target"></param>
		/// <returns></returns>
		public bool ExistBuff(SkillStateChangeTarget target)
		{
			return this.slot.buffStatus.ExistBuff(target);
		}

		/// <summary>
		/// アクティブスキルのバフがかかっているかどうか
		/// </summary>
		/// <param name="target"></param>
		/// <returns></returns>
		public bool ExistActiveSkillBuff(SkillStateChangeTarget target)
		{
			return this.slot.buffStatus.ExistActiveSkillBuff(target);
		}

		/// <summary>
		/// 状態異常になるスキルを持っているかどうか
		/// </summary>
		/// <param name="target"></param>
		/// <returns></returns>
		public bool ExistSkill(SkillStateChangeTarget target)
		{
			return this.slot.addEffectSkillStatus.ExistSkill(target);
		}

		/// <summary>
		/// 指定したスキル(効果対象)を所持しているか
		/// </summary>
		/// <param name="target"></param>
		/// <returns></returns>
		public bool HasSpecificChangeTargetSkill(SkillStateChangeTarget target)
		{
			foreach (SkillStateChangeMaster state in slot.skillStateChangeMaster)
			{
				if (state.effect_target == target)
				{
					return true;
				}
			}

			return false;
		}

		public string GetCustomSkillDescription(string key)
		{
			return this.slot.skill.CustomDescription(key);
		}

		public string GetOverwriteShortDescription(int? overwriteSkillTime, int? overwriteSkillEffectTime, string overwriteSkill1EffectValue, string overwriteSkill2EffectValue, string overwriteSkill3EffectValue, string overwriteSkillRate, int? overwriteSkillRequiredResource, string overwriteVariable1, string overwriteVariable2, string overwriteVariable3, string overwriteRequiredEyesightRatio)
		{
			return this.slot.skill.OverwriteShortDescription(overwriteSkillTime, overwriteSkillEffectTime, overwriteSkill1EffectValue, overwriteSkill2EffectValue, overwriteSkill3EffectValue, overwriteSkillRate, overwriteSkillRequiredResource, overwriteVariable1, overwriteVariable2, overwriteVariable3, overwriteRequiredEyesightRatio);
		}

		public string GetOverwriteCustomDescription(string key, int? overwriteSkillTime, int? overwriteSkillEffectTime, string overwriteSkill1EffectValue, string overwriteSkill2EffectValue, string overwriteSkill3EffectValue, string overwriteSkillRate, int? overwriteSkillRequiredResource, string overwriteVariable1, string overwriteVariable2, string overwriteVariable3, string overwriteRequiredEyesightRatio)
		{
			return this.slot.skill.OverwriteCustomDescription(key, overwriteSkillTime, overwriteSkillEffectTime, overwriteSkill1EffectValue, overwriteSkill2EffectValue, overwriteSkill3EffectValue, overwriteSkillRate, overwriteSkillRequiredResource, overwriteVariable1, overwriteVariable2, overwriteVariable3, overwriteRequiredEyesightRatio);
		}

		/// <summary>
		/// 自軍かつ非同期対戦の場合のみブーストアイテムを適用する
		/// </summary>
		protected override IMyItem GetBoostItem()
		{
			if (BattleCondition.IsSync || BattleCondition.MyArmy.GroupID != this.groupId)
			{
				return null;
			}

			return BattleCondition.HeroBoostItem;
		}

		/// <summary>
		/// パラメータを初期化する
		/// </summary>
		/// <param name="isFirstSpawn">初回出撃ならスキル発動回数もリセットする</param>
		private void InitParameter(bool isFirstSpawn = true)
		{
			BattleBattalionModel host = BattleBattalionModel.Get(this.groupId);
			this.slot = this.reinforcementFlag ? host.reinforcementArmy[this.deckIndex] : host.activeArmy[this.deckIndex];
			// MaxHP is the slot HP scaled by the boost rate and rounded. HP starts full.
			this.MaxHP = (int)Math.Round(this.slot.Hp * GetBoostItemEffectRate());
			this.HP = this.MaxHP;
			this.SoldierNum = this.slot.s_num;
			this.SoldierNumPercent = 1f;
			this.skillReloadTimeLimit = 0f;
			this.skillEndTimeLimit = 0f;

			if (isFirstSpawn)
			{
				this.SkillRemainCount = this.SkillCountLimit;
			}

			this.slot.addEffectSkillStatus.Clear();
			this.slot.buffStatus.Clear();
			this.HasAllTargetSkill = this.slot.skill.ContainsAllTargetSkill;
			this.HeroThumbBundleFile = DMUtility.HeroThumbnailToAssetBundleFIle(this.HeroGraphicName, false);
			this.HeroThumbBundleName = DMUtility.HeroThumbnailToAssetBundle(this.HeroGraphicName, false);
			this.skillEyesightExtent = 0;
			this.isImmunity = false;
			// Computed after the buffs are cleared, so buffs from a previous life cannot block the
			// first skill check.
			this.CanUseSkill = UpdateCanUseSkill();

			List<SkillStateChangeMaster> stateChanges = this.slot.skillStateChangeMaster;
			if (stateChanges != null)
			{
				// IsSkillEffectedSortieBR becomes true when any state change targets sortie_br.
				// IsSkillOnlyEffectedSortieBR additionally needs that to be the only state change.
				foreach (SkillStateChangeMaster stateChange in stateChanges)
				{
					if (stateChange.effect_target == SkillStateChangeTarget.sortie_br)
					{
						this.IsSkillEffectedSortieBR = true;
					}
				}

				if (this.IsSkillEffectedSortieBR)
				{
					this.IsSkillOnlyEffectedSortieBR = stateChanges.Count == 1;
				}
			}
		}

		/// <summary>
		/// スキルの効果時間とリロード時間を進める
		/// </summary>
		private void UpdateSkillTimeCount(float elapsedTime)
		{
			if (IsSkillTimeRemain())
			{
				this.skillEndTimeLimit -= elapsedTime;
				if (!IsSkillTimeRemain() && this.onUseSkillEnd != null)
				{
					this.onUseSkillEnd();
					this.onUseSkillEnd = null;
				}
			}
			else if (this.skillReloadTimeLimit > 0f)
			{
				// The lower bound keeps the cooldown at 0 instead of going negative. With 0.3 left
				// and a frame of 0.5, it becomes 0.
				this.skillReloadTimeLimit = Mathf.Clamp(this.skillReloadTimeLimit - elapsedTime, 0f, this.skillReloadTimeLimit);
			}
		}

		/// <summary>
		/// 対象の種類と所属がスキル対象に一致するか
		/// </summary>
		private bool CheckSkillTarget(SkillTargetType type, BattleBasicModel target)
		{
			if (target is BattleHeroModel)
			{
				if ((type == SkillTargetType.all_enemy_battalion || type == SkillTargetType.enemy_battalion) && target.GroupId == BattleCondition.EnemyArmy.GroupID)
				{
					return true;
				}

				if ((type == SkillTargetType.all_player_battalion || type == SkillTargetType.player_battalion) && target.GroupId == BattleCondition.MyArmy.GroupID)
				{
					return true;
				}

				return false;
			}

			if (target is BattleBuildingModel)
			{
				if ((type == SkillTargetType.all_enemy_building || type == SkillTargetType.enemy_building) && target.GroupId == BattleCondition.EnemyArmy.GroupID)
				{
					return true;
				}

				if ((type == SkillTargetType.all_player_building || type == SkillTargetType.player_building) && target.GroupId == BattleCondition.MyArmy.GroupID)
				{
					return true;
				}

				return false;
			}

			if (target is BattleWeaponModel)
			{
				if ((type == SkillTargetType.all_enemy_weapon || type == SkillTargetType.enemy_weapon) && target.GroupId == BattleCondition.EnemyArmy.GroupID)
				{
					return true;
				}

				if ((type == SkillTargetType.all_player_weapon || type == SkillTargetType.player_weapon) && target.GroupId == BattleCondition.MyArmy.GroupID)
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// バフ状態に応じたスキル関連の状態を更新する
		/// </summary>
		private void UpdateSkillState()
		{
			this.skillEyesightExtent = this.slot.OurEyesightExtentFactor();
			this.isInvalidateDamage = CanInvalidateDamage();
			this.isImmunity = ExistBuff(SkillStateChangeTarget.immunity) || this.isInvalidateDamage;
			this.CanUseSkill = UpdateCanUseSkill();
			this.ScoutedEyesightExtent = this.slot.buffStatus.GetMaxEffectValue(SkillStateChangeTarget.scout_battalion);
		}

		/// <summary>
		/// スキルが使用可能かどうかを判定する
		/// </summary>
		private bool UpdateCanUseSkill()
		{
			if (this.IsDead || !this.HasSkill || !this.slot.buffStatus.CanUseSkill())
			{
				return false;
			}

			if (this.IsRangeSkill)
			{
				if (this.slot.skillStateChangeMaster.Any(x => x.effect_target == SkillStateChangeTarget.range_provoke))
				{
					this.RangeSkillTargetHeroes = GetRangeProvokeTargets();
					// A range provoke skill with no eligible heroes in range and sight cannot be
					// used. Other range skills skip this check.
					if (this.RangeSkillTargetHeroes != null && this.RangeSkillTargetHeroes.Count == 0)
					{
						return false;
					}
				}
			}

			// Passive skills ignore timers, cost and eyesight. They are usable only while no
			// attached effect skill is stored. Respawn power-up skills also need a spawn count of
			// at least 2.
			if (this.slot.hero.Skill.SkillType == HeroSkillType.passive)
			{
				if (HasSpecificChangeTargetSkill(SkillStateChangeTarget.respawn_power_up) && this.slot.spawnCount < 2)
				{
					return false;
				}

				return this.AddSkillEffectSkills.Count == 0;
			}

			if (IsSkillTimeRemain())
			{
				return false;
			}

			BattleBattalionModel host = BattleBattalionModel.Get(this.groupId);
			float eyesightRatio = BattleEyeSightModel.Instance != null ? BattleEyeSightModel.Instance.GetEyesightOpenRatio(this.groupId) : 0f;
			// Active skills need a use left, a finished cooldown, enough battalion BR for the
			// cost, and a group eyesight open ratio of at least the skill's requirement. Without
			// an eyesight model instance the ratio counts as 0.
			return this.SkillRemainCount > 0 && this.skillReloadTimeLimit <= 0f && host.BattleResources >= this.CostBR && eyesightRatio >= this.ConditionsEyesightRatio;
		}

		public override float UnwalkableRadius => 30f;

		public override double MaxAttackRange => (double)this.slot.MaxAttackRange();

		/// <summary>
		/// 長距離攻撃をもつユニットか
		/// </summary>
		public bool IsLongRangeUnit => this.SoldierCategory == SoldierCategory.archer || this.SoldierType == SoldierType.mameluke || this.SoldierType == SoldierType.throwing_axeman;

		public override float AttackSpeed => (float)this.slot.AttackSpeed();

		public override int ProductionCost => CalcSortieBr();

		public override double ProductionTime => (double)this.slot.SortieTime;

		public double RespawnWaitTime => (double)this.slot.RespawnWaitTime;

		/// <summary>
		/// The base eyesight constant plus the extent from the slot's current buffs, which is
		/// refreshed each Update.
		/// </summary>
		public override double FieldView => Model.Instance.D.Constant.BATTLE_EYESIGHT_EXTENT + skillEyesightExtent;

		/// <summary>
		/// Uses the grassland move speed of the slot, scaled by the boost rate, which is applied
		/// only to the player's own heroes in battles that are not synchronised.
		/// </summary>
		public double MoveSpeed => (double) this.slot.MoveSpeed(FieldState.Grassland) * GetBoostItemEffectRate();

		public string HeroGraphicName => this.slot.h_graphic;

		public string SoldierGraphicName => this.slot.s_graphic;

		public string SoldierGraphic2DName => this.slot.s_graphic2D;

		public string SoldierTextureName => this.slot.s_tex_name;

		public HorseModelType SoldierHorseModelType => this.slot.s_horse_model_type;

		public HorseTextureType SoldierHorseTextureType => this.slot.s_horse_texture_type;

		public string SoldierTypeIconName => this.slot.SoldierTypeIcon;

		public string SkillName => this.slot.skill != null ? this.slot.skill.Name : "skill none.";

		public string SkillDescription => this.slot.skill != null ? this.slot.skill.Description : string.Empty;

		public string SkillShortDescription => this.slot.skill != null ? this.slot.skill.ShortDescription : string.Empty;

		public string SkillGraphicName => this.slot.skill != null ? DMUtility.SkillIconName(slot.skill) : string.Empty;

		public bool IsSkillTimeZero => this.slot.skill != null && this.slot.skill.SkillTime == 0d;

		/// <summary>
		/// Returns -1 both when there is no skill and when the slot has no skill master id.
		/// </summary>
		public int SkillID => this.slot.skill != null ? (this.slot.skill_m_id != null ? this.slot.skill_m_id.Value : -1) : -1;

		public HeroSkillCategory SkillCategory => this.slot.skill != null ? this.slot.skill.HeroSkillCategory : 0;

		public BuffStatus BuffStatuses => this.slot.buffStatus;

		public AddEffectSkillStatus AddEffectSkillStatus => this.slot.addEffectSkillStatus;

		public SoldierCategory SoldierCategory => this.slot.SoldierCategory;

		/// <summary>兵士の名前</summary>
		public string SoldierName => this.slot.s_Name;

		/// <summary>兵士の種類</summary>
		public SoldierType SoldierType => this.slot.s_soldier_type;

		/// <summary>兵士のスキル</summary>
		public SkillEffectType SkillEffectType => this.slot.skill != null ? this.slot.skill.SkillEffectType : SkillEffectType.sk000;

		public HeroSkillType SkillType => this.slot.skill != null ? this.slot.skill.SkillType : HeroSkillType.active;

		/// <summary>兵士のスキル効果のリスト</summary>
		public List<AddEffectSkill> AddSkillEffectSkills => this.slot.addEffectSkillStatus.GetSkillList();

		/// <summary>兵士のスキルの行動範囲</summary>
		public int SkillRange => this.slot.skill != null ? this.slot.skill.SkillRange : 0;

		public string ModelName => this.slot.h_Name;

		public int Level => this.slot.level;

		public int HeroMasterId => this.slot.hero_m_id;

		/// <summary>兵士モデル（Unity）用のモーション情報</summary>
		public IMotionData HeroMotionEventData => this.slot.h_motion_data;

		/// <summary>兵士人形（Unity）用のモーション情報</summary>
		public IMotionData SoldierMotionEventData => this.slot.s_motion_event;

		public string HeroThumbBundleFile { get; private set; }

		public string HeroThumbBundleName { get; private set; }

		public override double DamageSource()
		{
			return this.slot.OurDamageSource();
		}

		public override double AttackScore()
		{
			// Attack score depends on the current soldier count, so it falls as the unit loses
			// soldiers, and it is scaled by the boost rate.
			return this.slot.OurAttackScore(SoldierNum) * GetBoostItemEffectRate();
		}

		public override double DefenseScore(bool shortRangeFlag)
		{
			return this.slot.OurDefenseScore(SoldierNum, shortRangeFlag);
		}

		public override double AttackSkillFactor()
		{
			return this.slot.OurAttackSkillFactor();
		}

		public override double DefenseSkillFactor()
		{
			return this.slot.OurDefenseSkillFactor();
		}

		public override double AttackAntiSoldierDamageRate()
		{
			return this.slot.AttackAntiSoldierDamageRate;
		}

		public override double AttackAntiFactor(BattleObjectGroupType defenceObjectGroup)
		{
			return this.slot.GetAttackAntiFactor(defenceObjectGroup);
		}

		public override bool ShortRangeAttackFlag()
		{
			return !this.slot.s_range_attack_flag;
		}

		public override BattleObjectType ObjectType()
		{
			return this.slot.battleObjectType;
		}

		/// <summary>
		/// Clears this hero's attached effect skills. It then damages enemy targets before friendly
		/// ones and finally deals damage equal to its own HP to itself. isInvalidateDamage is reset
		/// first so that invincibility cannot block the self-damage.
		/// </summary>
		private void FinalStrike(int damageRate, SkillEffectType effectType, BattleBasicModel[] targets = null)
		{
			BattleBasicModel[] targs = targets;
			if (targs == null)
			{
				targs = GetFinalStrikeTargets();
			}

			this.slot.addEffectSkillStatus.Clear();

			double rate = Permillion.ToRate(damageRate);
			BattleBasicModel[] enemys = targs.Where(target => target.IsEnemyGroup()).ToArray();
			this.FinalStrikeDamage(enemys, rate);

			BattleBasicModel[] mates = targs.Where(target => !target.IsEnemyGroup()).ToArray();
			this.FinalStrikeDamage(mates, rate);

			this.isInvalidateDamage = false;
			this.HeroModel.Damaged(null, this.HP);

			if (this.OnSkillUsed != null)
			{
				OnSkillUsed(effectType);
			}
		}

		private void FinalStrikeDamage(BattleBasicModel[] targets, double damageRate)
		{
			for (int i = 0, l = targets.Length; i < l; i++)
			{
				var target = targets[i];
				// Damage for each target is computed from this hero's current and maximum soldier
				// counts and the Permillion rate, then rounded to the nearest integer.
				int v = (int)Math.Round(BattleCalculator.FinalStrikeDamageCalculation(this, target.ParameterModel, SoldierNum, MaxSoldierNum, damageRate));
				target.Damaged(this.HeroModel, v);
			}
		}

		/// <summary>
		/// Collects sortying heroes other than this one, sortying weapons, and intact buildings
		/// this group fully sees. Only units that are alive, valid attack targets, within skill
		/// range and visible are kept.
		/// </summary>
		private BattleBasicModel[] GetFinalStrikeTargets()
		{
			List<BattleBasicModel> targets = new List<BattleBasicModel>();

			targets.AddRange(BattleHeroModel.HeroModels.Where(target => !this.HeroModel.Equals(target) && target.IsSortying()).Select(target => (BattleBasicModel)target));
			targets.AddRange(BattleWeaponModel.WeaponModels.Where(target => target.IsSortying()).Select(target => (BattleBasicModel)target));
			targets.AddRange(BattleBuildingModel.BuildingModels.Where(target => !target.IsBreakeage() && target.IsAbsoluteWithinEyesight(this.groupId)).Select(target => (BattleBasicModel)target));

			return targets.Where(target => !target.ParameterModel.IsDead && this.HeroModel.IsAttackTarget(target)).Where(target => CheckRangeSkillDistance(target)).ToArray();
		}

		/// <summary>
		/// 出撃できる兵士の数を算出
		/// </summary>
		private int CalcSortieBr()
		{
			var host = BattleBattalionModel.Get(groupId);
			int reduceValue = 0;
			int reduceFixValue = 0;
			var factor = host.activeArmy.SoldierBRReduceOnlyOnceFactor;
			// The one-time factor only applies while the battalion has sortied no hero yet.
			if (host.HeroSortieCount == 0 && factor.HasFactor)
			{
				reduceValue = Permillion.MILLION - factor.RateBaseValue;
				reduceFixValue = factor.FixValue;
			}

			double cost = slot.Cost - reduceFixValue;
			int brReduceValue = Permillion.MILLION - slot.buffStatus.GetBuffValue(SkillStateChangeTarget.sortie_br);
			int brRate = Permillion.MILLION - (reduceValue + brReduceValue);
			return FloorToInt((float)(cost * Permillion.ToRate(brRate)));
		}

		/// <summary>
		/// Drops buffs and attached skills without resetting HP, timers or the slot.
		/// </summary>
		public void ResetForRecreate()
		{
			this.slot.addEffectSkillStatus.Clear();
			this.slot.buffStatus.Clear();
		}

		/// <summary>
		/// After the base class sets HP from the synchronised value, HP is clamped to the valid
		/// range and the soldier count is recomputed from it.
		/// </summary>
		public override void SyncBasicParam(int hp)
		{
			base.SyncBasicParam(hp);
			HP = Mathf.Clamp(HP, 0, MaxHP);
			SoldierNum = slot.SoldierCount(HP);
		}

		public SyncHeroBuffParam[] GetSyncBuffParams()
		{
			return slot.buffStatus.GetSyncBuffParams();
		}

		/// <summary>
		/// Rebuilds a received buff through AddBuff without the first update, so the buff's own
		/// state comes from SyncParam. If the status rejected the buff, the sync data is skipped.
		/// </summary>
		public void SyncBuffParam(SyncHeroBuffParam param)
		{
			var buff = AddBuff(param.UserModelKey, param.GraphicName, param.TargetIsPlayer, param.Target, param.EffectType, param.EffectValue, param.EffectTime, param.Variable1, param.Variable2, param.Variable3, param.IsInfinity, isNeedFirstUpdate : false);
			if (buff != null)
			{
				buff.SyncParam(param);
			}
		}

		public AddEffectSkill[] GetSyncSkillParams()
		{
			return slot.addEffectSkillStatus.GetSyncSkillParams();
		}

		/// <summary>
		/// Stores a received attached skill through the skill status and raises OnSkillAdd only
		/// when the status returns a skill.
		/// </summary>
		public void SyncSkillParam(AddEffectSkill param)
		{
			var addSkill = slot.addEffectSkillStatus.SetSyncSkill(param, OnSkillRemove);

			if (OnSkillAdd != null && addSkill != null)
			{
				OnSkillAdd.Invoke(addSkill);
			}
		}

		/// <summary>
		/// Passes changed buff state received during synchronisation to the slot's buff status,
		/// where the buff is looked up by key and type.
		/// </summary>
		public void UpdateBuffParam(string buffKey, SkillStateChangeTarget targetType, object[] updateParam)
		{
			this.slot.buffStatus.UpdateBuffParam(buffKey, targetType, updateParam);
		}
	}   
}
