/*
 * Presents one chronicle scenario master row to the screens and to the battle setup. The
 * constructor resolves the win and lose condition packs once, and most properties read the master
 * or the global repositories on each call. Rewards are rebuilt on every read from the player's
 * current highest age and the status given at construction, while EnemyMainHero is built once from
 * the enemy deck and then cached. BattleStart hands the scenario to the chronicle service, which
 * reads the map, enemy and resource properties to set the battle up.
 */
namespace DataModelImplements
{
	using DataModel;
	using Sisters;
	using System;
	using System.Collections.Generic;
	using System.Linq;

	/// <summary>
	/// One scenario of a chronicle event: its enemy, its conditions and its rewards from
	/// chronicle_scenario_m, the way a CampaignLevel takes them from campaign_level_m.
	/// </summary>
	public class ChronicleScenario : IChronicleScenario
	{
		#region Constructor

		public ChronicleScenario(ChronicleScenarioMaster master, CampaignLevelStatus status, bool isLast)
		{
			this.master = master;
			this.Status = status;
			this.IsLastChronicleScenario = isLast;

			// Win conditions are put in order_id order, so index 0 is the one VictoryCondition
			// shows; each pack row is mapped to its condition master by condition_master_id.
			WinCampaignConditionMasters = G.campaignMRepos.GetCampaignWinConditionPackMaster(master.win_condition_pack_id)
				.OrderBy(t => t.order_id)
				.Select(t => G.campaignMRepos.GetCampaignConditionMaster(t.condition_master_id)).ToList();
			LoseCampaignConditionMasters = G.campaignMRepos.GetCampaignLoseConditionPackMaster(master.lose_condition_pack_id)
				.Select(t => G.campaignMRepos.GetCampaignConditionMaster(t.condition_master_id)).ToList();
			// The wrappers are made from the master lists just built, so each master list and its
			// wrapper list share order and count; the bool is true for win and false for lose.
			WinCampaignConditions = WinCampaignConditionMasters
				.Select(c => (ICampaignCondition)new ChronicleScenarioCondition(master, c, true)).ToList();
			LoseCampaignConditions = LoseCampaignConditionMasters
				.Select(c => (ICampaignCondition)new ChronicleScenarioCondition(master, c, false)).ToList();
		}

		#endregion Constructor

		#region Fields
		private readonly ChronicleScenarioMaster master;
		private IHero enemyMainHero;
		#endregion Fields

		#region Properties
		public int ChronicleId { get { return master.chronicle_id; } }
		public int ChronicleScenarioId { get { return master.chronicle_scenario_id; } }
		public string Subject { get { return Localizer.Translate(master.subject); } }
		public string Description { get { return Localizer.Translate(master.description); } }
		public string BackgroundGraphic { get { return master.background_graphic; } }
		public ChronicleDifficulty Difficulty { get { return master.difficulty; } }
		/// <summary>
		/// Set only in the constructor, so a scenario object made before a clear keeps choosing
		/// first-clear rewards until it is made again.
		/// </summary>
		public CampaignLevelStatus Status { get; private set; }
		public BattleMapMaster Map { get { return G.battleMRepos.GetMap(master.map_id); } }
		public bool IsLastChronicleScenario { get; private set; }

		/// <summary>
		/// The first win condition in order.
		/// </summary>
		public string VictoryCondition
		{
			get { return WinCampaignConditions.Count > 0 ? WinCampaignConditions[0].Title : string.Empty; }
		}

		/// <summary>
		/// Every win condition, one a line.
		/// </summary>
		public string VictoryConditionDetail
		{
			get { return string.Join("\n", WinCampaignConditions.Select(c => c.Description).ToArray()); }
		}

		public int EnemyAge { get { return master.enemy_age; } }
		public int EnemyCivilizationId { get { return master.enemy_civ; } }
		public int EnemyTechnologyPackId { get { return master.enemy_technology_pack_id; } }
		public int EnemyDeckId { get { return master.enemy_deck_id; } }
		public int ReinforcementDeckId { get { return master.reinforcement_deck_id; } }
		public int EnemyAI { get { return master.enemy_ai; } }
		public int EnemyAISetting { get { return master.enemy_ai_setting; } }
		public int BattleResourceGetBase { get { return master.battle_resource_get_base; } }
		public int BattleResourceAddInterval { get { return master.battle_resource_add_interval; } }
		public int BattleResourceStartValue { get { return master.battle_resource_start_value; } }
		public int TimeLimit { get { return master.time_limit_sec; } }
		public bool FogEnable { get { return master.fog_enable; } }

		/// <summary>
		/// The hero of the enemy deck's slot 0.
		/// </summary>
		public IHero EnemyMainHero
		{
			get
			{
				if (enemyMainHero == null)
				{
					// Only the slot with order_id 0 counts; if the deck pack has none, nothing is
					// cached and every read throws.
					var slot = G.unitMRepos.GetDeckPackMaster(master.enemy_deck_id).FirstOrDefault(d => d.order_id == 0);
					if (slot == null) throw new Exception("no enemy hero set to #0 slot in deck");
					// Built the same way as the enemy deck heroes in
					// ChronicleService.SetUpEnemyArmyData, from the slot's level and hero id and
					// the scenario's enemy civilization and age.
					enemyMainHero = new Hero(new PersonHero(int.MaxValue, 0, 0, slot.hero_level, slot.hero_m_id, 0L), EnemyCivilizationId, EnemyAge);
				}
				return enemyMainHero;
			}
		}

		/// <summary>
		/// The first-clear rewards until the scenario is cleared, the repeat rewards after. Repeat
		/// resource rewards shrink when the enemy is one to three ages below the player's highest.
		/// </summary>
		public IList<ICampaignReward> Rewards
		{
			get
			{
				// Worked example: player MaxAge 5 and EnemyAge 3 differ by 2, so the _02 constant
				// becomes the rate; a gap of 0, a negative gap or one above 3 keeps
				// Permillion.MILLION.
				var playerAge = G.playerCivilization.MaxAge;
				var rate = Permillion.MILLION;
				if (playerAge - 1 == EnemyAge) rate = G.constant.CHRONICLE_REWARD_RESOURCE_PENALTY_AGE_DIFFERENCE_01;
				else if (playerAge - 2 == EnemyAge) rate = G.constant.CHRONICLE_REWARD_RESOURCE_PENALTY_AGE_DIFFERENCE_02;
				else if (playerAge - 3 == EnemyAge) rate = G.constant.CHRONICLE_REWARD_RESOURCE_PENALTY_AGE_DIFFERENCE_03;

				var rewards = new List<ICampaignReward>();
				// A new list with new reward objects is made on each read, so two reads never
				// return the same instances.
				foreach (var reward in G.chronicleMRepos.GetRewardMasterList(ChronicleId, ChronicleScenarioId, Status != CampaignLevelStatus.CLEARED))
				{
					var amount = reward.amount;
					// Only repeat rows of wood, food, stone or gold are scaled, and Math.Ceiling
					// rounds any fraction up: 1001 at a rate giving 0.5 becomes 501.
					if (!reward.is_first && IsResource(reward.game_element_type))
					{
						amount = (int)Math.Ceiling(reward.amount * Permillion.ToRate(rate));
					}
					rewards.Add(new ChronicleReward(reward, amount));
				}
				return rewards;
			}
		}

		public IList<ICampaignReward> IgnoreResourceRewards
		{
			// Filters a freshly built Rewards, so the age scaling is applied the same way here.
			get { return Rewards.Where(r => !IsResource(r.ElementType)).ToList(); }
		}

		public IList<CampaignConditionMaster> WinCampaignConditionMasters { get; private set; }
		public IList<CampaignConditionMaster> LoseCampaignConditionMasters { get; private set; }
		public IList<ICampaignCondition> WinCampaignConditions { get; private set; }
		public IList<ICampaignCondition> LoseCampaignConditions { get; private set; }
		#endregion Properties

		#region Methods
		public void BattleStart(IList<int> itemMIds, Action<bool> callback, Action onBattleEventFinished, Action onSoldierNotEnough, Action onRestrictedBattleError)
		{
			// Only forwards the call; the service records this scenario as the current battle
			// before contacting the server.
			G.chronicleService.BattleStart(this, itemMIds, callback, onBattleEventFinished, onSoldierNotEnough, onRestrictedBattleError);
		}

		private static bool IsResource(GameElementType type)
		{
			return type == GameElementType.wood || type == GameElementType.food || type == GameElementType.stone || type == GameElementType.gold;
		}
		#endregion Methods
	}
}
