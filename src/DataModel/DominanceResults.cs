/*
 * Wraps one dominance battle result into values for a results screen. The constructor keeps the
 * result, builds an axes wrapper from its evaluation_axes, and records the previous clear-time and
 * point high scores as baselines for the record checks. Most properties read a before or after
 * value from the stored result on each access. Daily rewards and their names are fetched once in
 * the constructor. When the dominance service is absent, both reward lists stay null and the count
 * stays zero. The two boost fields are not touched by the constructor.
 */
using Sisters;
using System.Collections.Generic;

namespace DataModel
{
	public class DominanceResults
	{
		/// <summary>
		/// Both boost fields default to zero, which HasBoostClearTime and HasBoostPoint read as no
		/// boost until something assigns them.
		/// </summary>
		public int BoostClearTimeValue;
		public double BoostPointRate;

		/// <summary>
		/// A public field, so it can be replaced after construction; IsUpdateClearTimeHighScore
		/// reads ClearTime from whatever it holds at call time.
		/// </summary>
		public DominanceEvaluationAxesResults evaluationAxes;

		private readonly DominanceBattleResult dominanceBattleResult;

		/// <summary>
		/// These are the bests from before this battle, fixed at construction, and the record
		/// checks compare the new result against them.
		/// </summary>
		private readonly int prevClearTimeHighScore;
		private readonly int prevPointHighScore;

		public DominanceResults(DominanceBattleResult dominanceBattleResult, int clearTime, int pointHighScore)
		{
			this.dominanceBattleResult = dominanceBattleResult;
			// The result is dereferenced here, so a null result throws during construction rather
			// than on the first property read.
			evaluationAxes = new DominanceEvaluationAxesResults(dominanceBattleResult.evaluation_axes);

			this.prevClearTimeHighScore = clearTime;
			this.prevPointHighScore = pointHighScore;

			// These are the values callers see when the service is missing; DailyRewards and
			// RewardNames then remain null.
			RewardCount = 0;
			HasOtherRewards = false;
			var dominanceService = DataModelImplements.G.dominanceService;
			if (dominanceService == null) return;

			this.DailyRewards = dominanceService.DominanceData.DailyRewards();
			this.RewardNames = dominanceService.DominanceData.GetDailyRewardNames();
			// The count is of the outer list, one entry per reward group; for example, two groups
			// give a count of 2 and HasOtherRewards true.
			RewardCount = DailyRewards.Count;
			HasOtherRewards = RewardCount > 0;
		}

		public int TotalCoefficient { get { return dominanceBattleResult.total_coefficient; } }

		public int GainedPoint { get { return dominanceBattleResult.gained_point.after; } }

		public List<string> RewardNames { get; private set; }
		public int RewardCount { get; private set; }

		public bool HasOtherRewards { get; private set; }

		public List<IList<IDominanceReward>> DailyRewards { get; private set; }

		public int BeforeRankHighScore { get { return dominanceBattleResult.rank_high_score.before; } }

		public int AfterRankHighScore { get { return dominanceBattleResult.rank_high_score.after; } }

		public int BeforeRankTotal { get { return dominanceBattleResult.rank_total.before; } }

		public int AfterRankTotal { get { return dominanceBattleResult.rank_total.after; } }

		/// <summary> タイムブースト 0で無効</summary>
		public bool HasBoostClearTime { get { return BoostClearTimeValue != 0; } }

		/// <summary> ポイントブースト 0で無効 </summary>
		public bool HasBoostPoint { get { return BoostPointRate != 0; } }

		/// <summary>
		/// A shorter clear time is the better record, so the check is previous greater than new.
		/// With a previous 120 and a new 95 it is true; an equal time is not a new record.
		/// </summary>
		public bool IsUpdateClearTimeHighScore { get { return prevClearTimeHighScore > evaluationAxes.ClearTime; } }

		/// <summary>
		/// The check uses the after value of gained_point, not BasePoint. A previous 500 against an
		/// after of 520 is true, while a tie is false.
		/// </summary>
		public bool IsUpdatePointHighScore { get { return prevPointHighScore < dominanceBattleResult.gained_point.after; } }

		public int BasePoint { get { return dominanceBattleResult.base_point; } }

		public int BeforeRankClearTime { get { return dominanceBattleResult.rank_time.before; } }
		public int AfterRankClearTime { get { return dominanceBattleResult.rank_time.after; } }

		public int BeforeAllianceTotalScore { get { return dominanceBattleResult.alliance_total_score.before; } }
		public int AfterAllianceTotalScore { get { return dominanceBattleResult.alliance_total_score.after; } }
		public int BeforeAllianceTotalHighScore { get { return dominanceBattleResult.alliance_high_score.before; } }
		public int AfterAllianceTotalHighScore { get { return dominanceBattleResult.alliance_high_score.after; } }
	}

	/// <summary>
	/// Exposes each evaluation axis as a value and coefficient pair. Two of the axes carry boolean
	/// values; the rest are ints. Every property reads the wrapped axes on access, so a null
	/// argument only fails when a property is read.
	/// </summary>
	public class DominanceEvaluationAxesResults
	{
		private readonly EvaluationAxes evaluationAxes;

		public DominanceEvaluationAxesResults(EvaluationAxes evaluationAxes)
		{
			this.evaluationAxes = evaluationAxes;
		}

		public int ClearTime { get { return evaluationAxes.clear_time.value; } }
		public int ClearTimeCoefficient { get { return evaluationAxes.clear_time.coefficient; } }

		public int OpenView { get { return evaluationAxes.open_view.value; } }
		public int OpenViewCoefficient { get { return evaluationAxes.open_view.coefficient; } }

		public bool AttackWeakPoint { get { return evaluationAxes.attack_weak_point.value; } }
		public int AttackWeakPointCoefficient { get { return evaluationAxes.attack_weak_point.coefficient; } }

		public int DamagePlayerGarrison { get { return evaluationAxes.damage_player_garrison.value; } }
		public int DamagePlayerGarrisonCoefficient { get { return evaluationAxes.damage_player_garrison.coefficient; } }

		public int RateAttackWeakPoint { get { return evaluationAxes.rate_attack_weak_point.value; } }
		public int RateAttackWeakPointCoefficient { get { return evaluationAxes.rate_attack_weak_point.coefficient; } }

		public int RateBattleResource { get { return evaluationAxes.rate_battle_resource.value; } }
		public int RateBattleResourceCoefficient { get { return evaluationAxes.rate_battle_resource.coefficient; } }

		public int ReSortieCount { get { return evaluationAxes.re_sortie_count.value; } }
		public int ReSortieCountCoefficient { get { return evaluationAxes.re_sortie_count.coefficient; } }

		public int TotalDamagePlayer { get { return evaluationAxes.total_damage_player.value; } }
		public int TotalDamagePlayerCoefficient { get { return evaluationAxes.total_damage_player.coefficient; } }

		public int TotalDamageEnemy { get { return evaluationAxes.total_damage_enemy.value; } }
		public int TotalDamageEnemyCoefficient { get { return evaluationAxes.total_damage_enemy.coefficient; } }

		public int MatchCompatibleSoldier { get { return evaluationAxes.match_compatible_soldier.value; } }
		public int MatchCompatibleSoldierCoefficient { get { return evaluationAxes.match_compatible_soldier.coefficient; } }

		public bool MatchCivilization { get { return evaluationAxes.match_civilization.value; } }
		public int MatchCivilizationCoefficient { get { return evaluationAxes.match_civilization.coefficient; } }

		public int MatchCivilizationHero { get { return evaluationAxes.match_civilization_hero.value; } }
		public int MatchCivilizationHeroCoefficient { get { return evaluationAxes.match_civilization_hero.coefficient; } }

		public int MatchHero { get { return evaluationAxes.match_hero.value; } }
		public int MatchHeroCoefficient { get { return evaluationAxes.match_hero.coefficient; } }
	}
}
