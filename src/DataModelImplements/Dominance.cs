/*
 * Wraps the event master data and server replies for a dominance event so that the game can show
 * it and run battles. `Dominance` derives the event phase, day number and remaining time from
 * `G.Clock.Now`, and it turns master rows into tier, ranking-reward and daily-reward objects; each
 * of these resolves its item packs into `DominanceReward` entries. `BaseDominanceData` holds the
 * player's `DominanceInfo` and runs the battle cycle. `BattlePreload` builds both armies and loads
 * the rival, then `BattleStart` picks a map and starts the battle on the server. `BattleFinish`
 * replaces the cached info and keeps the finish reply, which the daily-reward readers use later.
 * The shared `DataModel.BattleCondition` state is reset in preload and then filled in by later
 * steps, so the calls must come in that order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DataModel;
using Sisters;
using DataModel.TroopsClasses;

namespace DataModelImplements
{
	/// <summary>
	/// 支配イベントのデータです。
	/// </summary>
	public class Dominance : IDominance
	{
		/// <summary>
		/// 集計時間。
		/// </summary>
		const int SUMMARY_TIME = 60*60;

		/// <summary>
		/// 支配イベントマスター。
		/// </summary>
		DominanceMaster dominanceMaster;

		/// <summary>
		/// 評価軸のキャッシュ。
		/// </summary>
		Dictionary<DominanceEvaluationAxis, bool> evaluationAxis;

		/// <summary>
		/// イベントの初期化を行います。
		/// </summary>
		/// <param name="dominanceMaster">支配イベントマスター。</param>
		public Dominance(DominanceMaster dominanceMaster)
		{
			// The master is kept and read on every property access, so all derived values follow
			// it rather than a snapshot.
			this.dominanceMaster = dominanceMaster;
			// The title is translated once here and is not looked up again later.
			Title = Localizer.Translate(this.dominanceMaster.title);
		}

		public int DominanceId { get { return dominanceMaster.dominance_id; } }

		/// <summary>
		/// オペレーション名。
		/// </summary>
		/// <value>オペレーション名。</value>
		public string Title { get; private set; }

		/// <summary>
		/// シーン開始：効果アニメーション画像名。
		/// </summary>
		/// <value>シーン開始：効果アニメーション画像名。</value>
		public string StartEffectGraphic { get { return dominanceMaster.start_effect_graphic; } }

		/// <summary>
		/// バトル開始：効果音名（BGM開始）。
		/// </summary>
		/// <value>バトル開始：効果音名（BGM開始）。</value>
		public string BattleBgmStartEvent { get { return dominanceMaster.battle_bgm_start_event; } }

		/// <summary>
		/// バトル終了：効果音名（BGM終了）。
		/// </summary>
		/// <value>バトル終了：効果音名（BGM終了）。</value>
		public string BattleBgmStopEvent { get { return dominanceMaster.battle_bgm_stop_event; } }

		/// <summary>
		/// 評価軸とそのマスタ（勝利必要条件を含む）。
		/// </summary>
		/// <value>評価軸とそのマスタ（勝利必要条件を含む）。</value>
		public IDictionary<DominanceEvaluationAxis, bool> EvaluationAxis
		{
			get
			{
				// Built on first read and cached for the lifetime of the object; later reads
				// return the same dictionary even if the repository changes.
				if(evaluationAxis == null)
				{
					evaluationAxis = new Dictionary<DominanceEvaluationAxis, bool>();
					var axisMasters = G.dominanceMRepos.GetDominanceEvaluationAxisMaster(DominanceId);
					// Maps each axis to its is_only_win flag. Dictionary.Add throws if the
					// repository returns the same axis twice.
					foreach(var axis in axisMasters) evaluationAxis.Add(axis.evaluation_axis, axis.is_only_win);
				}
				return evaluationAxis;
			}
		}

		/// <summary>
		/// 支配イベントの状態。
		/// </summary>
		/// <value>支配イベントの状態。</value>
		public DominanceEventStatus EventStatus
		{
			get
			{
				// The checks run in order and the first match wins. Times are compared as plain
				// numbers in seconds, the same unit that EventRemainingSeconds subtracts. ANNOUNCE
				// covers display start up to, but not including, event start.
				if(dominanceMaster.term_display_start <= G.Clock.Now && G.Clock.Now < dominanceMaster.term_event_start) return DominanceEventStatus.ANNOUNCE;
				// OPEN is half-open: it includes event start and excludes event end.
				if(dominanceMaster.term_event_start <= G.Clock.Now && G.Clock.Now < dominanceMaster.term_event_end) return DominanceEventStatus.OPEN;
				// SUMMARY runs from event end through end plus SUMMARY_TIME (3600 seconds),
				// inclusive at both ends. With end = 1000, a clock of 1000 or 4600 gives SUMMARY.
				if(dominanceMaster.term_event_end <= G.Clock.Now && G.Clock.Now <= dominanceMaster.term_event_end + SUMMARY_TIME) return DominanceEventStatus.SUMMARY;
				// Because SUMMARY was tested first, RESULT only applies after the summary hour.
				// With end = 1000, a clock of 4601 gives RESULT if it is still at or before
				// term_display_end. Anything outside every window falls through to CLOSED.
				if(dominanceMaster.term_event_end <= G.Clock.Now && G.Clock.Now <= dominanceMaster.term_display_end) return DominanceEventStatus.RESULT;
				return DominanceEventStatus.CLOSED;
			}
		}

		///<summary>
		/// 出撃開始から何日目か（日付単位ではなく「対象イベント開始時間からの経過時間単位」で計算される）。
		/// </summary>
		/// <value>出撃開始から何日目か。</value>
		public int Day
		{
			get
			{
				// Both instants are converted to whole day counts by the same TimeUtil call, so
				// the difference counts day boundaries crossed under that rule.
				var today = TimeUtil.TotalDaysInAoeTime(G.Clock.Now);
				var sortieFirstDay = TimeUtil.TotalDaysInAoeTime(dominanceMaster.term_event_start);
				// The +1 makes the event's first day Day 1. One day boundary after the start gives
				// 2. Before the start the result can be 0 or negative.
				return today - sortieFirstDay + 1;
			}
		}

		/// <summary>
		/// 今回の支配イベントが終了するまで残り何秒か。
		/// </summary>
		/// <value>今回の支配イベントが終了するまで残り何秒か。</value>
		public long EventRemainingSeconds
		{
			get
			{
				// Negative once the end has passed; it is clamped to 0 below, so callers never see
				// a negative countdown.
				var remainingSeconds = dominanceMaster.term_event_end - G.Clock.Now;
				if(remainingSeconds < 0) return 0;
				return remainingSeconds;
			}
		}

		///<summary>
		/// 今日が終わるまでの残り秒数を計算する。
		/// </summary>
		/// <value>今日が終わるまでの残り秒数。</value>
		public long DailyRewardRemainingSeconds
		{
			get
			{
				// Passes the event's remaining seconds along with the current time, so the
				// day-change countdown is computed with the event end in view.
				return TimeUtil.RemainingSecondsChangeDay(G.Clock.Now, EventRemainingSeconds);
			}
		}

		///<summary>
		/// イベント中チュートリアルのID
		/// </summary>
		/// <value>イベント中チュートリアルID</value>
		public int EventEasyTutorialId { get { return dominanceMaster.event_easy_tutorial_id; } }
		
		/// <summary>
		/// 階層区分。
		/// </summary>
		/// <value>階層区分。</value>
		public IList<IDominanceTierDivision> TierDivisions
		{
			get
			{
				// A fresh list is built from the repository on every read; nothing is cached,
				// unlike EvaluationAxis.
				var list = new List<IDominanceTierDivision>();
				foreach(var div in G.dominanceMRepos.GetDominanceTierDivisionDetailMasterList(dominanceMaster.dominance_id))
					list.Add(new DominanceTierDivision(div));
				return list;
			}
		}

		public void GetRanking(int division_id, DominanceRankingAwardType award_type, int offset, Action<IList<DominanceRanking>> onResponse)
		{
			// Passes an empty error map, so no error code gets a handler here. The callback is
			// skipped when onResponse is null, and only the rank list is passed on.
			G.dominanceServiceRemote.CallRanking(division_id, award_type, offset,
					(response) => { if(onResponse != null) onResponse.Invoke(response.dominance_ranks); },
					new Dictionary<ErrorCode, Action>{});
		}

		public void GetAllianceRanking(DominanceRankingAwardType award_type, int offset, Action<IList<DominanceAllianceRanking>> onResponse)
		{
			// Same pattern as GetRanking, but with no division id.
			G.dominanceServiceRemote.CallAllianceRanking(award_type, offset,
					(response) => { if(onResponse != null) onResponse.Invoke(response.dominance_ranks); },
					new Dictionary<ErrorCode, Action>{});
		}

		public IList<IDominanceRankingReward> GetRankingRewards(int division_id, DominanceRankingAwardType award_type)
		{
			IList<IDominanceRankingReward> retRankingRewards = new List<IDominanceRankingReward>();
			// Copied into a List so the rows can be indexed by position; the end rank of each tier
			// is read from the row after it.
			IList<DominanceRankingRewardMaster> miMasters = new List<DominanceRankingRewardMaster>(G.dominanceMRepos.GetDominanceRankingRewardMasterList(dominanceMaster.dominance_id, division_id, award_type));
			for (int i = 0; i < miMasters.Count; i++)
			{
				int n = 0;
				// A tier ends one rank before the next tier starts. With starts of 1, 4 and 11,
				// the ends are 3, 10 and 0; the last row keeps n = 0. This assumes the rows come
				// back ordered by rank_range_over.
				if(!miMasters[i].Equals(miMasters.Last())) n = miMasters[i + 1].rank_range_over - 1;
				retRankingRewards.Add(new DominanceRankingReward(miMasters[i], n));
			}
			return retRankingRewards;
		}

		public IList<IDominanceRankingReward> GetAllianceRankingRewards(DominanceRankingAwardType award_type)
		{
			// Alliance rankings are looked up as division 0 in the same reward table.
			int AllianceDivisionId = 0;
			return GetRankingRewards(AllianceDivisionId, award_type);
		}

		public IList<IDominanceDailyReward> GetDailyRewardsToday()
		{
			IList<IDominanceDailyReward> dominanceDailyRewards = new List<IDominanceDailyReward>();
			// Uses the current Day, so the rewards shown change once a day boundary is crossed.
			IList<DominanceDailyRewardMaster> miMasters = new List<DominanceDailyRewardMaster>(G.dominanceMRepos.GetDominanceDailyRewardMasterList(dominanceMaster.dominance_id, Day));
			foreach(var reward in miMasters)
			{
				dominanceDailyRewards.Add(new DominanceDailyReward(reward));
			}
			return dominanceDailyRewards;
		}

		/// <summary>
		/// PvPイベントかどうか。
		/// </summary>
		/// <value>PvPイベントかどうか。</value>
		public bool IsPvPDominance
		{
			get
			{
				// Compared against the master's dominance_type; IsPvPDominance and
				// IsAllianceDominance cannot both be true.
				return dominanceMaster.dominance_type == DominanceType.pvp;
			}
		}

		/// <summary>
		/// アライアンスイベントかどうか。
		/// </summary>
		/// <value>アライアンスイベントかどうか。</value>
		public bool IsAllianceDominance
		{
			get
			{
				return dominanceMaster.dominance_type == DominanceType.alliance;
			}
		}

		/// <summary>
		/// ヘルプの小カテゴリを取得する
		/// </summary>
		public IHelpSmallCategory HelpSmallCategory
		{
			get
			{
				// Any type other than alliance, PvP included, maps to the general dominance help
				// page.
				var help_type = IsAllianceDominance ? DirectHelpType.alliance_dominance : DirectHelpType.dominance;
				return G.helpService.GetSmallCategoyByHelpType(help_type);
			}
		}
	}

	/// <summary>
	/// Read-only view over a single tier division master row.
	/// </summary>
	public class DominanceTierDivision : IDominanceTierDivision
	{
		DominanceTierDivisionDetailMaster dominanceTierDivisionDetailMaster;

		/// <summary>
		/// コンストラクタ。
		/// </summary>
		/// <param name="dominanceTierDivisionDetailMaster">マスタ。</param>
		public DominanceTierDivision(
			DominanceTierDivisionDetailMaster dominanceTierDivisionDetailMaster)
		{
			this.dominanceTierDivisionDetailMaster = dominanceTierDivisionDetailMaster;
		}

		/// <summary>
		/// Passed on as division_id, the value that GetRanking and GetRankingRewards take.
		/// </summary>
		public int DivisionId { get { return dominanceTierDivisionDetailMaster.division_id; } }

		/// <summary>
		/// 階層区分ランキング名。
		/// </summary>
		/// <value>階層区分ランキング名。</value>
		public string Name { get { return dominanceTierDivisionDetailMaster.name; } }
	}

	/// <summary>
	/// Flat reward entry built from either a ranking pack row or a daily pack row. The
	/// type-specific getters below each return a value only when game_element_type matches, and
	/// return null otherwise.
	/// </summary>
	public class DominanceReward : IDominanceReward
	{
		/// <summary>
		/// The four fields are copied from the pack row at construction, so later reads do not
		/// touch that row.
		/// </summary>
		int reward_pack_id;
		GameElementType game_element_type;
		int amount;
		int element_m_id;

		/// <summary>
		/// Lazily created by the Hero getter and cached here.
		/// </summary>
		IHero hero;


		/// <summary>
		/// The ranking and daily constructors copy the same four fields, so both sources behave the
		/// same from here on.
		/// </summary>
		public DominanceReward(DominanceRankingRewardPackMaster dominanceRankingRewardPackMaster)
		{
			reward_pack_id = dominanceRankingRewardPackMaster.reward_pack_id;
			game_element_type = dominanceRankingRewardPackMaster.game_element_type;
			amount = dominanceRankingRewardPackMaster.amount;
			element_m_id = dominanceRankingRewardPackMaster.element_m_id;
		}
		public DominanceReward(DominanceDailyRewardPackMaster dominanceDailyRewardPackMaster)
		{
			reward_pack_id = dominanceDailyRewardPackMaster.reward_pack_id;
			game_element_type = dominanceDailyRewardPackMaster.game_element_type;
			amount = dominanceDailyRewardPackMaster.amount;
			element_m_id = dominanceDailyRewardPackMaster.element_m_id;
		}

		/// <summary>
		/// 報酬ID。
		/// </summary>
		/// <value>報酬ID。</value>
		public int ID { get { return reward_pack_id; } }
		
		/// <summary>
		/// ゲーム要素の区分。
		/// </summary>
		/// <value>ゲーム要素の区分。</value>
		public GameElementType ElementType { get { return game_element_type; } }
		/// <summary>
		/// 付与数(1od付与)。
		/// </summary>
		/// <value>付与数(1od付与)。</value>
		public int Amount { get { return amount; } }
		/// <summary>
		/// 要素IDに紐づくゲーム要素名。
		/// </summary>
		/// <value>要素IDに紐づくゲーム要素名。</value>
		public string Name
		{
			get
			{
				// Name and SpriteName go through the game element dictionary for every type,
				// unlike the typed getters below.
				return G.gameElementDictionary.GetName(game_element_type, element_m_id);
			}
		}
		/// <summary>
		/// 要素IDに紐づく画像名。
		/// </summary>
		/// <value>要素IDに紐づく画像名。</value>
		public string SpriteName
		{
			get
			{
				return G.gameElementDictionary.GetGraphic(game_element_type, element_m_id);
			}
		}
		/// <summary>
		/// 紐づくアライアンス紋章マスター。
		/// </summary>
		/// <value>アライアンス紋章マスター。</value>
		public AllianceEmblemMaster EmblemMaster
		{
			get
			{
				// Looked up on each read, with no caching.
				if(game_element_type == GameElementType.alliance_emblem)
				{
					return G.allianceMRepos.GetAllianceEmblemMaster(element_m_id);
				}
				return null;
			}
		}
		/// <summary>
		/// 紐づくアイテムマスター。
		/// </summary>
		/// <value>アイテムマスター。</value>
		public ItemMaster ItemMaster
		{
			get
			{
				// Item rewards resolve to their ItemMaster; any other type gives null.
				if(game_element_type == GameElementType.item)
				{
					return G.itemMRepos.GetItemMaster(element_m_id);
				}
				return null;
			}
		}
		/// <summary>
		/// 紐づく兵士のヒーロー。
		/// </summary>
		/// <value>ヒーロー。</value>
		public IHero Hero
		{
			get
			{
				// Only a hero type ever fills the cache; for other types the check below returns
				// null on every read.
				if(hero == null)
				{
					if(game_element_type != GameElementType.hero) return null;
					// Built from the master id alone. The remaining arguments are passed as 0L and
					// nulls.
					hero = new Hero(element_m_id, 0L, null, null);
				}
				return hero;
			}
		}
		/// <summary>
		/// 紐づく兵士の称号マスター。
		/// </summary>
		/// <value>称号マスター。</value>
		public PersonTitleMaster TitleMaster
		{
			get
			{
				// Title rewards resolve to their PersonTitleMaster; any other type gives null.
				if(game_element_type == GameElementType.person_title)
				{
					return G.playerMRepos.GetPersonTitleMaster(element_m_id);
				}
				return null;
			}
		}
		/// <summary>
		/// 紐づくショップパックセット。
		/// </summary>
		/// <value>ショップパックセット。</value>
		public IList<ShopPackSetMaster> ShopPackSet
		{
			get
			{
				if(game_element_type == GameElementType.shop_pack)
				{
					// A shop pack id returns the whole set of pack rows, not a single master.
					return G.shopMRepos.GetShopPackSetMasters(element_m_id);
				}
				return null;
			}
		}
		/// <summary>
		/// 紐づく建物。
		/// </summary>
		/// <value>建物。</value>
		public BuildingMaster Building
		{
			get
			{
				// Building rewards are looked up through GetBuildingClassMaster.
				if(game_element_type == GameElementType.building)
				{
					return G.buildingMRepos.GetBuildingClassMaster(element_m_id);
				}
				return null;
			}
		}
		/// <summary>
		/// Returns the technology master only for technology rewards; any other type gives null.
		/// </summary>
		public TechnologyMaster Technology
		{
			get
			{
				if(game_element_type == GameElementType.technology)
				{
					return G.technologyMRepos.GetTechnologyMaster(element_m_id);
				}
				return null;
			}
		}
	}

	/// <summary>
	/// One rank band of ranking rewards. The start comes from the master; the end is computed by
	/// Dominance.GetRankingRewards.
	/// </summary>
	public class DominanceRankingReward : IDominanceRankingReward
	{
		DominanceRankingRewardMaster dominanceRankingRewardMaster;

		public DominanceRankingReward(DominanceRankingRewardMaster dominanceRankingRewardMaster, int targetRankEnd)
		{
			this.dominanceRankingRewardMaster = dominanceRankingRewardMaster;
			// 0 marks the last band, which has no following row to bound it.
			TargetRankEnd = targetRankEnd;
		}
		/// <summary>
		/// 対象ランキング開始。
		/// </summary>
		/// <value>対象ランキング開始。</value>
		public int TargetRankStart { get { return dominanceRankingRewardMaster.rank_range_over; } }
		/// <summary>
		/// Set once in the constructor; this is the end rank computed by the caller.
		/// </summary>
		public int TargetRankEnd { get; private set; }
		/// <summary>
		/// 獲得できる報酬。
		/// </summary>
		/// <value>獲得できる報酬。</value>
		public IList<IDominanceReward> Rewards
		{
			get
			{
				IList<IDominanceReward> retRewards = new List<IDominanceReward>();
				// A null pack id gives an empty list, not null.
				if(dominanceRankingRewardMaster.ranking_reward_pack_id != null)
				{
					var id = dominanceRankingRewardMaster.ranking_reward_pack_id.Value;
					// Queried fresh on every read of Rewards.
					var rewardPacks = G.dominanceMRepos.GetDominanceRankingRewardPackMasterList(id);
					foreach(var pack in rewardPacks)
					{
						retRewards.Add(new DominanceReward(pack));
					}
				}
				return retRewards;
			}
		}
	}

	/// <summary>
	/// Read-only view over one daily reward master row.
	/// </summary>
	public class DominanceDailyReward : IDominanceDailyReward
	{
		DominanceDailyRewardMaster dominanceDailyRewardMaster;

		public DominanceDailyReward(DominanceDailyRewardMaster dominanceDailyRewardMaster)
		{
			this.dominanceDailyRewardMaster = dominanceDailyRewardMaster;
		}
		/// <summary>
		/// 日々報酬ID。
		/// </summary>
		/// <value>日々報酬ID。</value>
		public int DailyId { get { return dominanceDailyRewardMaster.daily_id; } }

		/// <summary>
		/// 報酬名。
		/// </summary>
		/// <value>報酬名。</value>
		public string Name { get { return dominanceDailyRewardMaster.name; } }

		/// <summary>
		/// 説明文。
		/// </summary>
		/// <value>説明文。</value>
		public string Description { get { return dominanceDailyRewardMaster.description; } }

		/// <summary>
		/// 日課報酬種別。
		/// </summary>
		/// <value>日課報酬種別。</value>
		public DominanceDailyRewardType DailyRewardType { get { return dominanceDailyRewardMaster.daily_reward_type; } }

		/// <summary>
		/// 達成基準（回数など）。
		/// </summary>
		/// <value>達成基準（回数など）。</value>
		public int Criterion { get { return dominanceDailyRewardMaster.criterion; } }

		/// <summary>
		/// 獲得できる報酬。
		/// </summary>
		/// <value>獲得できる報酬。</value>
		public IList<IDominanceReward> Rewards
		{
			get
			{
				IList<IDominanceReward> retRewards = new List<IDominanceReward>();
				// Unlike the ranking version, the daily pack id is used without a null check.
				var rewardPacks = G.dominanceMRepos.GetDominanceDailyRewardPackMasterList(dominanceDailyRewardMaster.daily_reward_pack_id);
				foreach(var pack in rewardPacks)
				{
					retRewards.Add(new DominanceReward(pack));
				}
				return retRewards;
			}
		}
	}

    /// <summary>
    /// 個人支配イベントのデータです。
    /// </summary>
    public class BaseDominanceData : IBattleSortiedSoldiersData, IBaseDominanceData
    {
		/// <summary>
		/// ランダムマップ
		/// </summary>
		System.Random rnd;

		/// <summary>
		/// 選択したマップ。
		/// </summary>
		BattleMapMaster selectedMap;

		/// <summary>
		/// イベント情報のキャッシュ。
		/// </summary>
		/// <value>イベント情報のキャッシュ。</value>
		protected DominanceInfo DominanceInfo { get; private set; }

		/// <summary>
		/// These three read the current DominanceInfo, which BattleFinish replaces, so their values
		/// can change after a battle.
		/// </summary>
		public int DominanceId { get { return DominanceInfo.dominance_id; } }
		public int DivisionId { get { return DominanceInfo.status.division_id; } }
        /// <summary>
        /// Set to true in memory by ReadTutorial once the server call succeeds.
        /// </summary>
        public bool IsReadTutorial { get { return DominanceInfo.status.is_read_tutorial; } }

		 /// <summary>
        /// 自分のランキングが存在するかどうか。
        /// 時間ランキングのキャッシュ。
        /// </summary>
        /// <value>自分のランキングが存在するかどうか。</value>
        public bool ExistTimeRanking { get; private set; }

		/// <summary>
		/// 遊び方説明済にする。
		/// </summary>
		public void ReadTutorial()
		{
			// The empty error map leaves failures unhandled here. The local flag is only set in
			// the success callback, so it stays false if the call fails.
			G.dominanceServiceRemote.CallReadTutorial(
				() => {
					DominanceInfo.status.is_read_tutorial = true;
				},
				new Dictionary<ErrorCode, Action>
				{
				});
		}

		/// <summary>
		/// 過去の最高ランク。
		/// </summary>
		/// <param name="award_type">何ランキングか</param>
		/// <value>ランク。</value>
		public int GetRank(DominanceRankingAwardType award_type)
		{
			// Returns the first entry for the award type, or 0 when none exists.
			foreach(var r in DominanceInfo.ranks)
				if(r.award_type == award_type) return r.rank;
			return 0;
		}

		/// <summary>
		/// 過去の最高得点。
		/// </summary>
		/// <param name="award_type">何ランキングか</param>
		/// <value>得点。</value>
		public int GetHighScore(DominanceRankingAwardType award_type)
		{
			// Same lookup as GetRank over the scores list, with 0 when absent.
			foreach(var r in DominanceInfo.scores)
				if(r.award_type == award_type) return r.score;
			return 0;
		}

		/// <summary>
		/// 同Day同Typeの日課報酬進捗度
		/// </summary>
		/// <param name="reward_type">日課報酬進捗度</param>
		/// <value>日課報酬進捗度。</value>
		public int GetDailyRewardProgress(int day, DominanceDailyRewardType reward_type)
		{
			// Both day and type must match; a missing entry counts as 0 progress.
			foreach(var r in DominanceInfo.daily_reward_status)
				if(r.daily_reward_type == reward_type && r.day == day) return r.total_value;
			return 0;
		}

		/// <summary>
		/// 日課報酬取得状況
		/// </summary>
		/// <param name="day">Day</param>
		/// <param name="daily_id">daily_id</param>
		/// <value>取得状況。</value>
		public bool IsDailyRewardAchieved(int day, int daily_id)
		{
			// True as soon as any achieved record matches both the day and the daily id.
			foreach(var r in DominanceInfo.daily_reward_achieved)
				if(r.daily_id == daily_id && r.day == day) return true;
			return false;
		}

		/// <summary>
		/// 相手の情報（初回戦闘前の情報ロード時に取得）。
		/// </summary>
		/// <value>相手の情報。</value>
		public RivalInfoResponse RivalInfo { get; private set; }

		/// <summary>
		/// 戦闘開始前情報を取得します。
		/// </summary>
		/// <param name="rival_person_id">支配イベントの対人相手。</param>
		/// <param name="onResponse">コールバック。</param>
		public void BattlePreload(long rival_person_id, System.Action onResponse)
		{
			// Resets the shared battle state first; every later setter in the preload and start
			// path builds on this reset.
			DataModel.BattleCondition.Initialize();
			DataModel.BattleCondition.SetExistsFog(true);
			// Our army is built before the rival call, so it is already in BattleCondition when
			// the enemy is added.
			SetUpMyArmyData();

			G.battleServiceRemote.CallRivalInfo(rival_person_id,
				(response)=>
				{
					// RivalInfo must be stored before SetUpEnemyArmyData, which reads it.
					RivalInfo = response;
					SetUpEnemyArmyData();
					onResponse();
				});
		}

		/// <summary>
		/// 戦闘開始を知らせます。
		/// </summary>
		/// <param name="onResponse">コールバック。</param>
		public void BattleStart(long rivalPersonId, int mapId, IList<int> itemMIds, long revengeId, Action<bool> onResponse, Action onSoldierNotEnoughError, Action onRestrictedBattleError, Action onNotInTerm, Action onRevengeTimeOver, Action onRevengeNotAvailable, Action onRevengeNotInAlliance)
		{

			// A positive map id picks that map; 0 or less picks one at random from the event's
			// maps.
			SetSelectMap(mapId > 0 ? G.battleMRepos.GetMap(mapId) : RandomMap());

			// Rebuilt here, so troop counts reflect any change since preload.
			SetUpMyArmyData();

			MyArmy.GroupID = rnd.Next(1);
			// The enemy always takes the other group of the two (0 or 1).
			Enemy.GroupID = 1-MyArmy.GroupID;

			// メモリ上に展開されているデータをサーバーに保存してから
			G.interiorServiceRemote.Save(
				() => {

					// Runs only inside the save callback, so the server starts the battle with the
					// city data already saved.
					G.dominanceServiceRemote.CallStartBattle(rivalPersonId, SelectedMap.id, itemMIds,
					G.objectiveService.PreAchievedIdsForServerCheck, revengeId,
					(response)=>
					{
						if(response != null){
							// Re-fetches the map master by the same id.
							SetSelectMap(G.battleMRepos.GetMap(SelectedMap.id));
						}

						// Clears the other battle modes and turns on dominance mode, then copies
						// the map time limit and the server's battle id and used items.
						DataModel.BattleCondition.SetCampaignMode(false);
						DataModel.BattleCondition.SetRobMode(false);
						DataModel.BattleCondition.SetRevengeMode(false);
						DataModel.BattleCondition.SetDominanceMode(true);
						DataModel.BattleCondition.SetTimeLimit(SelectedMap.time_limit_sec);
						DataModel.BattleCondition.SetBattleID(response.battle_id);
						DataModel.BattleCondition.SetUsingBoostItem(response.used_items);
						// The error map sends each listed server code to its own callback instead
						// of this one.
						onResponse(response != null ? true : false);
					},
					new Dictionary<ErrorCode, Action>
					{
						{ErrorCode.SOLDIER_NOT_ENOUGH,						 onSoldierNotEnoughError},
						{ErrorCode.RESTRICTED_BATTLE, 						 onRestrictedBattleError},
						{ErrorCode.BATTLE_EVENT_FINISHED,					 onNotInTerm},
						{ErrorCode.ALLIANCE_REVENGE_TIME_OUT,				 onRevengeTimeOver},
						{ErrorCode.ALLIANCE_REVENGE_NOT_AVAILABLE,			 onRevengeNotAvailable},
						{ErrorCode.NOT_IN_ALLIANCE,							 onRevengeNotInAlliance},
					});

				},
				false
			);
		}

		public DominanceFinishBattleResponse FinishResponse { get; private set; }

		/// <summary>
		/// バトル終了を報告します。
		/// </summary>
		/// <param name="finishType">終了タイプ。</param>
		/// <param name="damageRatio">ダメージ割合。</param>
		/// <param name="evaluationParams">評価軸の評価パラメータ。</param>
		/// <param name="onResponse">コールバック。</param>
		public void BattleFinish(BattleFinishReason finishType, long damageRatio, IDictionary<DominanceEvaluationAxis, int> evaluationParams, Action onResponse, Action onNotInTerm)
		{
			// SortieSoldiers is evaluated here, so it uses MyArmy and the heroes added through
			// AddSortieHero at the time of the call.
			G.dominanceServiceRemote.CallFinishBattle(finishType, damageRatio, evaluationParams, SortieSoldiers,
				G.objectiveService.PreAchievedIdsForServerCheck,
				(response) =>
				{
					// The cached info is replaced with the server's, which updates rank, score,
					// daily status and tutorial reads.
					DominanceInfo = response.dominance_info;
					// Stored before onResponse runs, so DailyRewards and GetDailyRewardNames see
					// this battle's result.
					FinishResponse = response;
					foreach(var v in response.battle_result_rewards.objective_statistics)
					{
						// Objective totals are updated before the resources are applied and before
						// the caller is notified.
						G.objectiveService.UpdateObjectiveCriteriaTotal(v.ObjectiveGroup, v.TotalValue);
					}
					ApplyBattleResult(response.battle_result_rewards);
					onResponse();
				},
				new Dictionary<ErrorCode, Action>{
					{ErrorCode.BATTLE_EVENT_FINISHED,	 					onNotInTerm},
				});
		}

		void SetUpEnemyArmyData()
		{
			// The enemy's battle resource gain, interval and start value come from the rival's
			// tier class master.
			DataModel.BattleCondition.SetEnemyAddBrInfo(RivalInfo.rival_args.person.TireClassMaster.battle_resource_get_base, RivalInfo.rival_args.person.TireClassMaster.battle_resource_add_interval, RivalInfo.rival_args.person.TireClassMaster.battle_resource_start_value);

			//本拠戦に送るデッキを選択
			PersonBattleDeck battleDeck = RivalInfo.rival_args.decks[0];
			foreach(var deck in RivalInfo.rival_args.decks)
			{
				// The first deck marked favorite wins over the default.
				if(deck.is_favorite)
				{
					battleDeck = deck;
					break;
				}
			}

			var technologyIds = RivalInfo.rival_args.technologies;
			IHero[] heroes = new IHero[Constants.DECK_MEMBER_COUNT];
			int[] loadedSoldierCount = new int[Constants.DECK_MEMBER_COUNT];
			int[] reqHabitatPopulation = new int[Constants.DECK_MEMBER_COUNT];
			foreach(var heroDetail in battleDeck.hero_list)
			{
				var orderId = heroDetail.order_id;
				// Matches by hero id; if the hero is not found, the slot stays empty below.
				var heroData = RivalInfo.rival_args.heroes.FirstOrDefault(t => t.id == heroDetail.hero_id);
				if(heroData == null)
				{
					// A missing hero leaves the slot null with zero required population.
					heroes[orderId] = null;
					reqHabitatPopulation[orderId] = 0;
				}
				else
				{
					Hero hero = new Hero(heroData, RivalInfo.rival_args.person.MainCivilizationID, RivalInfo.rival_args.person.Age);
					heroes[orderId] = hero;
					// Required population per slot is the hero's NumberOfSoldier.
					reqHabitatPopulation[orderId] = hero.NumberOfSoldier;
				}
				// This array holds each slot's soldier_id. It goes in the same ActiveArmy argument
				// position as soldierIds does in SetUpMyArmyData.
				loadedSoldierCount[orderId] = heroDetail.soldier_id;
			}
			var person = RivalInfo.rival_args.person;
			Enemy = new ActiveArmy(
				person.id,
				battleDeck.id,
				person.MainCivilizationID,
				person.Age,
				technologyIds,
				heroes,
				loadedSoldierCount,
				reqHabitatPopulation,
				person.Name,
				person.Level,
				string.Empty
				);
			DataModel.BattleCondition.SetUpEnemyArmyData(Enemy);
			// The AI type and settings also come from the rival's tier class master; the flag
			// passed is true.
			DataModel.BattleCondition.SetEnemyPlayerAIData(RivalInfo.rival_args.person.TireClassMaster.enemy_ai, true, RivalInfo.rival_args.person.TireClassMaster.enemy_ai_setting);
		}
		/// <summary>
		/// 選択したマップ。
		/// </summary>
		public BattleMapMaster SelectedMap
		{
			get
			{
				// A map is picked at random on first read when none was set.
				if(selectedMap == null)
					selectedMap = RandomMap();
				return selectedMap;
			}
			private set
			{
				selectedMap = value;
			}
		}

		BattleMapMaster RandomMap()
		{
			// Candidates are maps that are both async battle maps and configured for this event.
			IList<BattleMapMaster> asyncBattleMaps = G.battleMRepos.GetAsyncBattleMaps();
			List<BattleMapMaster> candidateMaps = new List<BattleMapMaster>();
			var mapConfigs = G.dominanceMRepos.GetDominanceBattleMapMasterList(DominanceId);
			foreach(DominanceBattleMapMaster mapConfig in mapConfigs)
			{
				foreach(var v in asyncBattleMaps)
				{
					if(mapConfig.battle_map_id == v.id)
					{
						// A map listed twice in the event config is added twice, which doubles its
						// chance of being picked.
						candidateMaps.Add(v);
					}
				}
			}
			// With no candidate, Next(0) returns 0 and indexing the empty list throws.
			return candidateMaps[rnd.Next(candidateMaps.Count)];
		}

		void SetSelectMap(BattleMapMaster mapMaster)
		{
			SelectedMap = mapMaster;
			// Keeps the local selection and BattleCondition in step.
			DataModel.BattleCondition.SetSelectMap(SelectedMap);
		}

		/// <summary>
		/// 自身の兵力情報。
		/// </summary>
		public ActiveArmy MyArmy { get; private set; }

		/// <summary>
		/// 相手の兵力情報。
		/// </summary>
		public ActiveArmy Enemy { get; private set; }

		/// <summary>
		/// 戦闘に送るヒーローIDリスト。
		/// </summary>
		List<int> sortieHeroes = new List<int>();

		/// <summary>
		/// 戦闘に送る兵士IDリスト。
		/// </summary>
		public IList<SortieSoldier> SortieSoldiers
		{
			get
			{
				IList<SortieSoldier> sortieSoldiers = new List<SortieSoldier>();
				for(int i=0; i<MyArmy.Length;++i)
				{
					// Only valid slots whose hero was added through AddSortieHero are sent.
					if(MyArmy[i].isValid && sortieHeroes.Contains(MyArmy[i].hero_m_id))
					{
						// Rebuilt from MyArmy on every read, with the hero id, soldier type and
						// soldier count of each slot.
						sortieSoldiers.Add(new SortieSoldier(MyArmy[i].hero_m_id, MyArmy[i].s_battle_soldier_m_id, MyArmy[i].s_num));
					}
				}
				return sortieSoldiers;
			}
		}

		public void SetUpMyArmyData()
		{

			var civilization = G.playerCivilization.CurrentCivilization;

			int civilizationId = civilization.CivilizationID;
			int age = civilization.Age;
			var technologyIds = G.city.TechnologyTree.UnlockedTechnologies;
			var deck = G.deckService.ActiveDeck;
			var heroes = deck.GetHeroes();
			// One soldier type per deck slot, taken in the troop order returned by the deck.
			var soldierIds = deck.GetTroops().Select(t => t.SoldierTypeId).ToArray();
			var loadedSoldierCount = new int[Constants.DECK_MEMBER_COUNT];
			var soldierCounts = G.battleSrvc.GetSoldierCounts();
			for(int i = 0; i < Constants.DECK_MEMBER_COUNT; i++)
			{
				var requiredPopulation = 0;
				// Empty hero slots need no soldiers, so they load 0.
				if(heroes[i] != null)
				{
					requiredPopulation = heroes[i].NumberOfSoldier;
				}

				var soldierCount = 0;
				var soldierId = soldierIds[i];
				//-1対策
				if(soldierCounts.ContainsKey(soldierId))
				{
					var count = soldierCounts[soldierId];
					// Loads the smaller of the required and available counts. Soldier types
					// missing from the count map, such as -1, load 0.
					soldierCount = Math.Min(requiredPopulation, count);

					// Removes the loaded soldiers from the pool so a later slot with the same type
					// gets only what remains. With 10 available and two slots needing 6 each, the
					// slots load 6 and 4.
					soldierCounts[soldierId] = count - soldierCount;
				}
				loadedSoldierCount[i] = soldierCount;
			}

			MyArmy = new ActiveArmy(
				G.playerService.ID,
				deck.ID,
				civilizationId,
				age,
				technologyIds,
				heroes,
				soldierIds,
				loadedSoldierCount,
				G.playerService.Name,
				G.playerService.Level,
				string.Empty
			);
			DataModel.BattleCondition.SetUpMyArmyData(MyArmy);
		}

		/// <summary>
		/// コンストラクタ。
		/// </summary>
		/// <param name="dominanceInfo">支配イベントの情報。</param>
		public BaseDominanceData(DominanceInfo dominanceInfo)
		{
			// Throws at once on null, before any state is set.
			if(dominanceInfo == null)
				throw new ArgumentNullException();

			// Seeded from the clock ticks narrowed to int; this generator serves both the random
			// map and the group choice.
			rnd = new System.Random((int)DateTime.Now.Ticks);

			DominanceInfo = dominanceInfo;
			// Must run after DominanceInfo is set, because it reads DivisionId from that info.
			CheckTimeRanking(dominanceInfo.dominance_id);
		}

		/// <summary>
		/// 出撃に行く兵士を追加します（ヒーローの追加）。
		/// </summary>
		/// <param name="heroMId">ヒーローIDの追加。</param>
		public void AddSortieHero(int heroMId)
		{
			// Duplicate ids are ignored, so each hero is listed once.
			if(sortieHeroes.Contains(heroMId)) return;
			sortieHeroes.Add(heroMId);
		}

		/// <summary>
		/// 戦闘結果を適用する
		/// </summary>
		/// <param name="results">戦闘結果の報酬。</param>
		private void ApplyBattleResult(BattleResultRewards results)
		{
			foreach(PersonResourceBonus bonus in results.resource_bonuses)
			{
				// Every resource bonus in the result is applied to the city in the order the
				// server returned it.
				G.city.AddResourceBonus(bonus);
			}
		}

		public DataModel.ResourceSet GetRevengeResourceSet()
		{
			// Reads RivalInfo, so BattlePreload must have completed first.
			var rs = RivalInfo.rival_args.async_resource_reward;

			return new DataModel.ResourceSet(rs.food, rs.wood, rs.stone, rs.gold);
		}

		/// <summary>
		/// initのときに得た情報から日課報酬情報を得ます
		/// </summary>
		/// <param name="dominanceId">Dominance identifier</param>
		/// <param name="day">Day</param>
		/// <param name="dailyId">Daily identifier</param>
		public IList<IDominanceDailyReward> GetDailyRewardInfo(int dominanceId, int day, int dailyId)
		{
			var retRewardValue = new List<IDominanceDailyReward>();
			var rewards = G.dominanceMRepos.GetDominanceDailyRewardMasterList(dominanceId, day);


			foreach(var v in rewards) {
				// Keeps only the masters for the requested daily id on that day.
				if(dailyId != v.daily_id) continue;
				retRewardValue.Add(new DominanceDailyReward(v));
			}
			return retRewardValue;
		}

		//戦闘の情報から報酬情報を得ます
		public List<IList<IDominanceReward>> DailyRewards()
		{
			var retRewardValue = new List<IList<IDominanceReward>>();
			// Before any BattleFinish reply this returns an empty list rather than null.
			if(FinishResponse == null)
			{
				return retRewardValue;
			}
			var achievedDailyRewards = FinishResponse.dominance_battle_result.daily_reward_achieved;
			if(achievedDailyRewards.Count == 0) return retRewardValue;
			// Uses the dominance id from the finish reply, not the one in the constructor's info.
			var dominanceId = FinishResponse.dominance_info.dominance_id;
			for (int i = 0, l = achievedDailyRewards.Count; i < l; ++i)
			{
				var dailyRewards = GetDailyRewardInfo(dominanceId, achievedDailyRewards[i].day, achievedDailyRewards[i].daily_id);
				for (int j = 0, l2 = dailyRewards.Count; j < l2; ++j)
				{
					// Adds one reward list per matching master, for each achieved entry.
					retRewardValue.Add(dailyRewards[j].Rewards);
				}
			}
			return retRewardValue;
		}
		//戦闘の情報から報酬名を得ます
		public List<string> GetDailyRewardNames()
		{
			var retRewardValue = new List<string>();
			if(FinishResponse == null)
			{
				return retRewardValue;
			}
			var achievedDailyRewards = FinishResponse.dominance_battle_result.daily_reward_achieved;
			// The names follow the same traversal as DailyRewards, so the two lists line up by
			// index.
			if(achievedDailyRewards.Count == 0) return retRewardValue;
			var dominanceId = FinishResponse.dominance_info.dominance_id;
			for (int i = 0, l = achievedDailyRewards.Count; i < l; ++i)
			{
				var dailyRewards = GetDailyRewardInfo(dominanceId, achievedDailyRewards[i].day, achievedDailyRewards[i].daily_id);
				for (int j = 0, l2 = dailyRewards.Count; j < l2; ++j)
				{
					retRewardValue.Add(dailyRewards[j].Name);
				}
			}
			return retRewardValue;
		}
		
		/// <summary>
		/// 自分のランキングが存在するかどうか。
		/// </summary>
		void CheckTimeRanking(int dominanceId)
		{
			// A null result and an empty list both leave ExistTimeRanking false.
			var rw = G.dominanceMRepos.GetDominanceRankingRewardMasterList(dominanceId, DivisionId, DominanceRankingAwardType.time);
			if(rw == null)
			{
				ExistTimeRanking = false;
				return;
			}

			var cnt = rw.Count();
			// True whenever any time ranking reward row exists for this event and division.
			ExistTimeRanking = cnt > 0;
		}
	}

	/// <summary>
	/// Same data and battle cycle as the base class, plus a lookup of the player's own ranking.
	/// </summary>
	public class PersonDominance : BaseDominanceData, IBattleSortiedSoldiersData, IBaseDominanceData, IPersonDominance
	{
		/// <summary>
		/// コンストラクタ。
		/// </summary>
		/// <param name="dominanceInfo">支配イベントの情報。</param>
		public PersonDominance(DominanceInfo dominanceInfo): base(dominanceInfo)
		{}

		/// <summary>
		/// 自分の順位
		/// </summary>
		public void GetMyRanking(DominanceRankingAwardType award_type, Action<IList<DominanceRanking>> onResponse)
		{
			// Like the other ranking calls: the error map is empty and a null callback is skipped.
			G.dominanceServiceRemote.CallMyRanking(award_type,
				(response) => { if(onResponse != null) onResponse.Invoke(response.dominance_ranks); },
				new Dictionary<ErrorCode, Action>{});
		}
	}
}
