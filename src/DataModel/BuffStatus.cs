/*
 * Keeps one unit's buffs and debuffs grouped by the stat target each was added under, and answers
 * queries about them: presence, combined or maximum value, lists, and whether the unit may act,
 * move, attack or use skills. A buff stays in its list until Clear and is only invalidated. Every
 * query apart from GetSyncBuffParams skips buffs whose IsValid is false. Most queries scan all
 * lists and test buff.CheckBuff(target) instead of looking only at the dictionary key, so a buff
 * can match targets other than the one it was stored under. Update advances each valid buff by the
 * elapsed time.
 */
using System.Collections.Generic;
using Sisters;

namespace DataModel {

	public class BuffStatus {
		/// <summary>
		/// Each list keeps growing with invalidated buffs until Clear, because nothing else removes
		/// entries.
		/// </summary>
		private readonly Dictionary<Sisters.SkillStateChangeTarget, List<Buff>> buffs = new Dictionary<Sisters.SkillStateChangeTarget, List<Buff>>();

		public BuffStatus() {
		}

		public Buff AddBuff(Buff addBuff) {

			List<Buff> buffList;
			if (buffs.TryGetValue(addBuff.BuffTarget, out buffList)) {

				for (int cnt = 0, max = buffList.Count; cnt < max; ++cnt) {
					Buff buff = buffList[cnt];
					// A valid buff with the same UserModelKey in this list is invalidated before
					// the new one is added. For range_provoke, every valid buff in the list is
					// invalidated, whatever its key.
					if (buff.UserModelKey == addBuff.UserModelKey || SkillStateChangeTarget.range_provoke == addBuff.BuffTarget) {
						// 同じスキルの場合(また対象がrange_provoke)は上書きにする．
						if (buff.IsValid) {
							// 上書きする場合はアニメーションを起動しない．
							buff.CreateInvalidCommand(true);
						}
					}
				}

				buffList.Add(addBuff);

			} else {

				buffList = new List<Buff>();
				buffList.Add(addBuff);
				buffs.Add(addBuff.BuffTarget, buffList);

			}
			// Returns the same instance it was given, now stored in the list.
			return addBuff;
		}

		public void RecoveryDebuff() {

			// Invalidates every valid debuff in every list with the same flag AddBuff uses when
			// overwriting; the entries stay in their lists.
			foreach (var pair in buffs) {
				foreach (Buff buff in pair.Value) {
					if (buff.IsDebuff && buff.IsValid) {
						buff.CreateInvalidCommand(true);
					}
				}
			}
		}

		public void Clear() {
			foreach (var pair in buffs) {
				foreach (Buff buff in pair.Value) {
					if (buff.IsValid) {
						// Calls Invalid directly rather than CreateInvalidCommand, and then
						// empties the whole dictionary.
						buff.Invalid();
					}
				}
			}
			buffs.Clear();
		}

		public bool ExistBuff(Sisters.SkillStateChangeTarget target) {

			foreach (var pair in buffs) {
				foreach (Buff buff in pair.Value) {
					if (!buff.IsValid) {
						continue;
					}
					if (buff.CheckBuff(target)) {
						// 効果対象．
						return true;
					}
				}
			}
			return false;
		}

		public bool ExistActiveSkillBuff(Sisters.SkillStateChangeTarget target) {
			foreach (var pair in buffs) {
				foreach (Buff buff in pair.Value) {
					if (!buff.IsValid) {
						continue;
					}
					// Same as ExistBuff, but infinite buffs are ignored, so only buffs with a
					// limited duration count.
					if ( !buff.IsInfinity && buff.CheckBuff(target)) {
						// 効果対象．
						return true;
					}
				}
			}
			return false;
		}
		
		public bool CheckAilment() {
			foreach (var pair in buffs) {
				foreach (Buff buff in pair.Value) {
					if (!buff.IsValid) {
						continue;
					}
					if (buff.IsStatusAilments) {
						return true;
					}
				}
			}
			return false;
		}

		public List<Buff> GetBuffList(Sisters.SkillStateChangeTarget target) {
			List<Buff> buffList = null;
			foreach (var pair in buffs) {
				foreach (Buff buff in pair.Value) {
					if (!buff.IsValid) {
						continue;
					}
					if (!buff.CheckBuff(target)) {
						continue;
					}
					if (null == buffList) {
						buffList = new List<Buff>();
					}
					buffList.Add(buff);
				}
			}
			// Returns null, not an empty list, when no valid buff matches, so callers must check
			// for null.
			return buffList;
		}

		public int GetBuffValue(Sisters.SkillStateChangeTarget target) {
			// 内部で１００万をベースに計算する．
			bool isCalcMul = IsCalcMulValueStateChangeTarget(target);
			// Values are per-million with MILLION as the neutral base. Additive targets add each
			// buff's offset from that base: buffs of 1,200,000 and 1,100,000 give 1,000,000 +
			// 200,000 + 100,000 = 1,300,000. For attack_speed the rates are multiplied instead,
			// and the result is cast back to int, which truncates it.
			int value = Permillion.MILLION;
			foreach (var pair in buffs) {
				foreach (Buff buff in pair.Value) {
					if (!buff.IsValid) {
						continue;
					}
					if (!buff.CheckBuff(target)) {
						continue;
					}

					if (isCalcMul) {
						value = (int)(Permillion.ToRate(value) * Permillion.ToRate(buff.GetBuffValue(target)) * Permillion.MILLION);
					} else {
						// スキルは効果は100がベースなので１００万するが，固有特技やそのほかのスキルエフェクトは倍率計算が+-になる．
						// その場合には基本値を引く．
						value += buff.GetBuffValue(target) - Permillion.MILLION;
					}
				}
			}
			return value;
		}

		public int GetEffectValue(Sisters.SkillStateChangeTarget target) {

			// A plain sum starting from 0 with no base subtracted, unlike GetBuffValue.
			int value = 0;
			foreach (var pair in buffs) {
				foreach (Buff buff in pair.Value) {
					if (!buff.IsValid) {
						continue;
					}
					if (!buff.CheckBuff(target)) {
						continue;
					}
					value += buff.GetBuffValue(target);
				}
			}
			return value;
		}

		public int GetMaxEffectValue(Sisters.SkillStateChangeTarget target) {
		
			// Starts at 0, so for most targets a negative buff never wins and a target with no
			// matching buffs gives 0. For scout_battalion it starts at -1, so with no matching
			// buffs, or only buffs below -1, the result is -1.
			int value = 0;
			// 移動速度はマイナス値が存在するため特別処理.
			if (target == Sisters.SkillStateChangeTarget.scout_battalion) { 
				value = -1;
			}
			
			foreach (var pair in buffs) {
				foreach (Buff buff in pair.Value) {
					if (!buff.IsValid) {
						continue;
					}
					if (!buff.CheckBuff(target)) {
						continue;
					}
					int rate_buf = buff.GetBuffValue(target);
					
					if (value < rate_buf) {
						value = rate_buf;
					}
				}
			}
			return value;
		}

		public List<Buff> GetBuffList() {
			List<Buff> result = new List<Buff>();
			// Iterates over a copy of the dictionary, so the set of keys walked stays fixed for
			// the loop; the buff lists themselves are shared with the original.
			Dictionary<Sisters.SkillStateChangeTarget, List<Buff>> buffs = new Dictionary<Sisters.SkillStateChangeTarget, List<Buff>>(this.buffs);
			foreach (var pair in buffs) {
				foreach (Buff buff in pair.Value) {
					if (buff.IsValid) {
						result.Add(buff);
					}
				}
			}
			return result;
		}

		public void Update(float elapsedTime) {
			foreach (var pair in buffs) {
				foreach (Buff buff in pair.Value) {
					if (buff.IsValid) {
						buff.Update(elapsedTime);
					}
				}
			}
		}

		public bool CanOperations() {
			// Each gate returns false if any valid buff matches one of its targets. Stun blocks
			// all four gates, and confuse, escape and stop_moving each block only the gates that
			// list them.
			if(ExistBuff(Sisters.SkillStateChangeTarget.stun) || ExistBuff(Sisters.SkillStateChangeTarget.confuse) || ExistBuff(Sisters.SkillStateChangeTarget.escape))
			{
				return false;
			}
			return true;
		}
		
		public bool CanMove() {
			if(ExistBuff(Sisters.SkillStateChangeTarget.stun) || ExistBuff(Sisters.SkillStateChangeTarget.stop_moving))
			{
				return false;
			}
			return true;
		}
		
		public bool CanAttack() {
			if(ExistBuff(Sisters.SkillStateChangeTarget.stun) || ExistBuff(Sisters.SkillStateChangeTarget.escape))
			{
				return false;
			}
			return true;
		}
		
		public bool CanUseSkill() {
			if(ExistBuff(Sisters.SkillStateChangeTarget.stun) || ExistBuff(Sisters.SkillStateChangeTarget.stop_moving) || ExistBuff(Sisters.SkillStateChangeTarget.confuse)|| ExistBuff(Sisters.SkillStateChangeTarget.escape))
			{
				return false;
			}
			return true;
		}
		
		/// <summary>
		/// Looks only in the list stored under targetType and updates just the first valid buff
		/// whose BuffKey matches, then stops.
		/// </summary>
		public void UpdateBuffParam(string buffKey, Sisters.SkillStateChangeTarget targetType, object[] updateParam)
		{
			List<Buff> buffList;
			if (!buffs.TryGetValue(targetType, out buffList)) {
				return;
			}
			foreach(Buff buff in buffList)
			{
				if (!buff.IsValid) {
					continue;
				}
				if (buff.BuffKey!=buffKey) {
					continue;
				}
				buff.UpdateBuffParam(updateParam);
				break;
			}
		}
		
		/// <summary>
		/// attack_speed is the only target combined by multiplication in GetBuffValue; every other
		/// target is combined additively.
		/// </summary>
		private bool IsCalcMulValueStateChangeTarget(Sisters.SkillStateChangeTarget target) {
			switch (target) {
				case Sisters.SkillStateChangeTarget.attack_speed:
					return true;
				default:
					return false;
			}
		}

		/// <summary>
		/// Converts every stored buff in every list, with no IsValid check, in dictionary and then
		/// list order.
		/// </summary>
		public Battle.SyncBattle.SyncHeroBuffParam[] GetSyncBuffParams() {
			List<Battle.SyncBattle.SyncHeroBuffParam> buffParams = new List<Battle.SyncBattle.SyncHeroBuffParam>();
			foreach (KeyValuePair<Sisters.SkillStateChangeTarget, List<Buff>> keyValuePair in buffs) {
				for (int i = 0, max = keyValuePair.Value.Count; i < max; ++i) {
					buffParams.Add(keyValuePair.Value[i].ToSyncParam());
				}
			}
			return buffParams.ToArray();
		}
	}
}
