/*
 * Describes how one result moved the player's tier. Points, tier master id and promotion counter
 * arrive as before/after change pairs, and the constructor loads the current tier master plus its
 * higher and lower neighbours. The promotion and demotion flags combine those changes with the
 * current master's thresholds and check whether a neighbour shares its tier type. The load methods
 * replace all three masters but keep the change pairs, so flags read afterwards use the newly
 * loaded current master.
 */
using Sisters;
using DataModelImplements;

namespace DataModel
{
	public class TierResults : ITierInformation
	{
		#region properties
		// 現在の所属ポイント
		public int CurrentPoint { get { return AfterPoint; } }
		// 現在の勝利数
		public int CurrentConsecutiveCount { get { return G.battleSrvc.TierPromotionCount; } }

		// 報酬ポイント
		public int RewardPoint { get { return onerPoint.delta; } }
		public int BeforePoint { get { return onerPoint.before; } }
		// 上昇後の勝利所属ポイント
		public int AfterPoint { get { return onerPoint.after; } }
		// ポイントが上昇したか
		public bool IsIncrease { get { return onerPoint.didIncrease; } }
		// クラス昇格カウントが上昇したか
		public bool IsPromotionCountIncrease { get { return promotionCounter.didIncrease; } }
		// ポイントが減少したか
		public bool IsDecrease { get { return onerPoint.didDecrease; } }

		/// <summary>
		/// Two routes lead to a class promotion. The first is a tier id increase within one tier
		/// type, other than gold, with points at or above promotion_point. The second is a counter
		/// increase with points at the threshold, the same type, and the counter at or above the
		/// required count. For example, with a threshold of 100, an AfterPoint of 100, and a
		/// counter of 3 against 3 required, the second route is true.
		/// </summary>
		public bool IsClassPromote
		{
			get
			{
				return !IsTopClass
				&& ((this.tierMasterId.didIncrease
					&& this.currentMaster.tier_type != Sisters.TierType.gold
					&& this.upperMaster.tier_type == this.currentMaster.tier_type
					&& currentMaster.promotion_point <= AfterPoint)
				|| ((promotionCounter.didIncrease
					&& currentMaster.promotion_point <= AfterPoint)
					&& upperMaster.tier_type == currentMaster.tier_type
					&& !(RequiredConsecutiveCount > AfterConsecutiveCount)));
			}
		}
		/// <summary>
		/// Because &amp;&amp; binds tighter than ||, the first route is its own group and needs
		/// points at the threshold. The second route needs only a counter increase, a change of
		/// tier type, and enough consecutive wins.
		/// </summary>
		public bool IsTierPromote
		{
			get
			{
				return !IsTopClass
				&& (this.tierMasterId.didIncrease
					&& this.upperMaster.tier_type != this.currentMaster.tier_type
					&& currentMaster.promotion_point <= AfterPoint
				|| ((promotionCounter.didIncrease
					&& upperMaster.tier_type != currentMaster.tier_type
					&& !(RequiredConsecutiveCount > AfterConsecutiveCount)) ));
			}
		}
		/// <summary>
		/// AfterPoint at or below demotion_point passes; for example, a threshold of 20 with an
		/// AfterPoint of 20 counts.
		/// </summary>
		public bool IsClassDemote
		{
			get
			{
				return !IsBottomClass
				&& this.tierMasterId.didDecrease
				&& this.lowerMaster.tier_type == this.currentMaster.tier_type
				&& !(AfterPoint > currentMaster.demotion_point);
			}
		}
		public bool IsTierDemote
		{
			get
			{
				return !IsBottomClass
				&& this.tierMasterId.didDecrease
				&& this.lowerMaster.tier_type != this.currentMaster.tier_type
				&& !(AfterPoint > currentMaster.demotion_point);
			}
		}

		public bool IsPromoteOrDemote
		{
			get { return IsClassPromote || IsClassDemote || IsTierPromote || IsTierDemote; }
		}

		public string CurrentClassName { get { return this.currentMaster.Title; } }
		public Sisters.TierType CurrentClassGrade { get { return this.currentMaster.tier_type; } }

		/// <summary>
		/// A null upper master means top class. The upper grade then falls back to gold, the lower
		/// grade to bronze, and names and bonuses to null and 0.
		/// </summary>
		public string UpperClassName
		{
			get
			{
				if (upperMaster == null)
					return null;
				return upperMaster.Title;
			}
		}
		public int CurrentClassResourceBonus
        {
            get
            {
				if (currentMaster == null)
					return 0;
				return currentMaster.resources_bonus;
			}
        }

		public Sisters.TierType UpperClassGrade
		{
			get
			{
				if (upperMaster == null)
					return Sisters.TierType.gold;
				return upperMaster.tier_type;
			}
		}
		public int UpperClassResourceBonus
		{
			get
			{
				if (upperMaster == null)
					return 0;
				return upperMaster.resources_bonus;
			}
		}

		public string LowerClassName
		{
			get
			{
				if (this.lowerMaster == null) return null;
				return this.lowerMaster.Title;
			}
		}
		public Sisters.TierType LowerClassGrade
		{
			get
			{
				if (lowerMaster == null)
					return Sisters.TierType.bronze;
				return lowerMaster.tier_type;
			}
		}
		public int LowerClassResourceBonus
		{
			get
			{
				if (lowerMaster == null)
					return 0;
				return lowerMaster.resources_bonus;
			}
		}

		/// <summary>
		/// The counter is null when the constructor's default was used, and both counts then read
		/// 0.
		/// </summary>
		public int BeforeConsecutiveCount {
			get {
				if (promotionCounter == null)
					return 0;

				return promotionCounter.before;
			}
		}
		public int AfterConsecutiveCount {
			get {
				if (promotionCounter == null)
					return 0;
				return promotionCounter.after;
			}
		}
		public int RequiredConsecutiveCount {
			// Fetched on every read, never stored.
			get { return G.tireServices.GetTireGoldWinConsecutiveAmount(); }
		}
		public int PromotionPoint { get { return currentMaster.promotion_point; } }
		public int DemotionPoint { get { return currentMaster.demotion_point; } }

		public bool IsTopClass { get { return this.upperMaster == null; } }
		public bool IsBottomClass { get { return this.lowerMaster == null; } }

		/// <summary> 昇格条件を満たしている状態で勝ち星加算を待っているか </summary>
		public bool IsWaitForPromotion
		{
			get
			{
				// This applies only in the gold tier below the top. It is true when points were
				// already at the threshold before this result, for example a BeforePoint of 100
				// against 100.
				if (CurrentClassGrade != TierType.gold || IsTopClass)
					return false;

				return BeforePoint == PromotionPoint;
			}
		}

		/// <summary> 昇格条件を満たしているか </summary>
		public bool WillWaitForPromotion
		{
			get
			{
				if (CurrentClassGrade != TierType.gold || IsTopClass)
					return false;

				// True only when this result lands exactly on the threshold: before 90 and after
				// 100 with a threshold of 100 gives true, but an after of 110 gives false.
				return BeforePoint < PromotionPoint && PromotionPoint == AfterPoint;
			}
		}

		/// <summary> 昇格するか </summary>
		public bool WillPromoteInGoldTier
		{
			get
			{
				return IsWaitForPromotion && AfterConsecutiveCount == RequiredConsecutiveCount;
			}
		}
		#endregion

		//初期化用
		public TierResults(Sisters.Changes onerPoint, Sisters.Changes tierMasterId, Sisters.Changes promotionCounter = null, int masterId = 0)
		{
			this.onerPoint = onerPoint;
			this.tierMasterId = tierMasterId;
			this.promotionCounter = promotionCounter;

			// A masterId of 0 means the after value of the tier id change. Clone passes
			// currentMaster.id, so a clone keeps whichever master was loaded, even after a promote
			// or demote.
			if (masterId == 0)
			{
				SetMasterData(tierMasterId.after);
			}
			else
			{
				SetMasterData(masterId);
			}
		}

		public TierResults Clone()
		{
			// The clone shares the same change objects rather than copies of them.
			return new TierResults(onerPoint, tierMasterId, promotionCounter, currentMaster.id);
		}

		public void SetMasterData(int tierMasterId)
		{
			// A null higher or lower neighbour is exactly what IsTopClass and IsBottomClass test.
			currentMaster = G.tireMRepos.GetTireClassesMaster(tierMasterId);
			var around = new AroundTireClassesMasters(tierMasterId);
			upperMaster = around.higher;
			lowerMaster = around.lower;
		}

		public void PromoteMasterData()
		{
			// Steps the current master id by one and reloads both neighbours for the new id.
			SetMasterData(currentMaster.id + 1);
		}

		public void ResetPromotionCounter()
		{
			// After this, both consecutive counts read 0.
			promotionCounter = new Sisters.Changes(0, 0);
		}

		public void DemoteMasterData()
		{
			SetMasterData(currentMaster.id - 1);
		}

		public void SetBeforeMasterData()
		{
			SetMasterData(tierMasterId.before);
		}

		public void SetAfterMasterData()
		{
			SetMasterData(tierMasterId.after);
		}

		#region GraphQLResults
		private Sisters.Changes onerPoint;
		private Sisters.Changes tierMasterId;
		private Sisters.Changes promotionCounter;

		private Sisters.TierClassesMaster currentMaster;
		private Sisters.TierClassesMaster upperMaster;
		private Sisters.TierClassesMaster lowerMaster;

		#endregion
	}
}
