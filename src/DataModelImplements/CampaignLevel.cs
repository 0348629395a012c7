/*
 * Represents one difficulty of a campaign scenario by pairing the scenario with a difficulty and a
 * precomputed clear status. It exposes the level master row, fetched lazily from the campaign
 * repository by scenario ID and difficulty. The constructor resolves the win and lose condition
 * masters up front and wraps them in CampaignCondition objects, and most other properties read
 * straight through to the cached level master. The enemy hero name and level are filled together
 * on first read from slot 0 of the enemy deck. Rewards are recomputed on every read with a
 * resource penalty based on the age gap between player and enemy, and battle start is delegated to
 * the campaign service.
 */
namespace DataModelImplements
{
	using Sisters;
	using DataModel;
	using System.Collections.Generic;
	using System.Linq;
	using System;

	/// <summary>
	/// DataModel.ICampaignLevelインターフェースの実体オブジェクト
	/// キャンペーンの難度ごとのレベルを表すオブジェクト
	/// </summary>
	public class CampaignLevel : ICampaignLevel
	{
		#region Constructor

		public CampaignLevel(
			CampaignScenario CampaignScenario,
			CampaignDifficulty difficulty,
			CampaignLevelStatus status)
		{
			// CampaignScenario and Difficulty must be set before SetCampaignConditionMasters runs,
			// because levelMaster uses both as its lookup key.
			this.CampaignScenario = CampaignScenario;
			this.Difficulty = difficulty;
			this.Status = status;

			// ダイアログにだすためのキャンペーン勝利条件に使うマスタを取得する
			SetCampaignConditionMasters();
		}

		#endregion Constructor

		#region Fields
		private CampaignLevelMaster mLevelMaster;

		/// <summary>
		/// Both fields start in a not-loaded state: a null name and a level of -1 (below 1) make
		/// the getters call CheckEnemyHero.
		/// </summary>
		private string mEnemyHeroName = null;
		private int mEnemyHeroLevel = -1;
		#endregion Fields

		#region Methods

		public int CampaignScenarioID
		{
			get {
				return this.CampaignScenario.CampaignScenarioID;
			}
		}

		public ICampaignScenario CampaignScenario
		{
			get;
			private set;
		}

		public CampaignDifficulty Difficulty
		{
			get;
			private set;
		}

		public CampaignLevelStatus Status
		{
			get;
			private set;
		}

		/// <summary>
		/// Rebuilds all four condition lists from the level master's win and lose pack IDs; the
		/// master lists and the wrapped condition lists keep the same order, index for index.
		/// </summary>
		public void SetCampaignConditionMasters()
		{
			// 勝利条件取得
			var winCampaignConditionMasters = new List<CampaignConditionMaster>();
			// 番号順に勝利条件を取得しリストにいれる
			var winConditionPackMaster = G.campaignMRepos.GetCampaignWinConditionPackMaster(levelMaster.win_condition_pack_id)
				.OrderBy(t => t.order_id);
			foreach (var winConditionPack in winConditionPackMaster)
			{
				// 条件を決定するマスタ
				var campaignConditionMasters = G.campaignMRepos.GetCampaignConditionMaster(winConditionPack.condition_master_id);
				winCampaignConditionMasters.Add(campaignConditionMasters);
			}

			// 敗北条件取得
			var loseCampaignConditionMasters = new List<CampaignConditionMaster>();
			// 敗北条件を取得しリストにいれる
			var loseConditionPackMaster = G.campaignMRepos.GetCampaignLoseConditionPackMaster(levelMaster.lose_condition_pack_id);
			foreach (var loseConditionPack in loseConditionPackMaster)
			{
				// 条件を決定するマスタ
				var campaignConditionMasters = G.campaignMRepos.GetCampaignConditionMaster(loseConditionPack.condition_master_id);
				loseCampaignConditionMasters.Add(campaignConditionMasters);
			}

			WinCampaignConditionMasters = winCampaignConditionMasters;
			LoseCampaignConditionMasters = loseCampaignConditionMasters;

			// 条件を作る
			var winCampaignConditions = new List<ICampaignCondition>();
			foreach (var winCampaignConditionMaster in winCampaignConditionMasters)
			{
				// The true flag marks a win condition and false below marks a lose condition; each
				// wrapper also receives the level master.
				winCampaignConditions.Add(new CampaignCondition (levelMaster, winCampaignConditionMaster, true));
			}
			WinCampaignConditions = winCampaignConditions;

			// 条件を作る
			var loseCampaignConditions = new List<ICampaignCondition>();
			foreach (var loseCampaignConditionMaster in loseCampaignConditionMasters)
			{
				loseCampaignConditions.Add(new CampaignCondition (levelMaster, loseCampaignConditionMaster, false));
			}
			LoseCampaignConditions = loseCampaignConditions;
		}

		/// <summary>
		/// 勝利の条件となるマスタ取得
		/// </summary>
		/// <value>The campaign condition master.</value>
		public IList<CampaignConditionMaster> WinCampaignConditionMasters
		{
			get;
			private set;
		}

		/// <summary>
		/// 敗北の条件となるマスタ取得
		/// </summary>
		/// <value>The campaign condition master.</value>
		public IList<CampaignConditionMaster> LoseCampaignConditionMasters
		{
			get;
			private set;
		}

		/// <summary>
		/// 勝利条件稼働条件の取得
		/// </summary>
		/// <value>The campaign conditions.</value>
		public IList<ICampaignCondition> WinCampaignConditions
		{
			get;
			private set;
		}

		/// <summary>
		/// 敗北条件稼働条件の取得
		/// </summary>
		/// <value>The campaign conditions.</value>
		public IList<ICampaignCondition> LoseCampaignConditions
		{
			get;
			private set;
		}

		/// <summary>
		/// この難度での制限時間
		/// </summary>
		/// <value>The time.</value>
		public int TimeLimit
		{
			get {
				return levelMaster.time_limit_sec;
			}
		}

		/// <summary>
		/// バトルチュートリアルのＩＤ
		/// </summary>
		/// <value>The battle tutorial I.</value>
		public int? BattleTutorialID
		{
			get{
				return levelMaster.battle_tutorial_id;
			}
		}
		/// <summary>
		/// フォグ有無
		/// </summary>
		/// <value><c>true</c> if fog enable; otherwise, <c>false</c>.</value>
		public bool FogEnable
		{
			get {
				return levelMaster.fog_enable;
			}
		}

		/// <summary>
		/// CPU思考パターン
		/// </summary>
		/// <value>The enemy ai.</value>
		public int EnemyAI
		{
			get {
				return levelMaster.enemy_ai;
			}
		}

		/// <summary>
		/// ＡＩ追加設定
		/// </summary>
		/// <value>The enemy AI setting.</value>
		public int EnemyAISetting
		{
			get {
				return levelMaster.enemy_ai_setting;
			}
		}

		#region Battle Condition
		/// <summary>
		/// 金採集量
		/// </summary>
		/// <value>The battle resource get base.</value>
		public int BattleResourceGetBase
		{
			get {
				return levelMaster.battle_resource_get_base;
			}
		}
		/// <summary>
		/// 上昇間隔秒
		/// </summary>
		/// <value>The battle resource add interval.</value>
		public int BattleResourceAddInterval
		{
			get {
				return levelMaster.battle_resource_add_interval;
			}
		}
		/// <summary>
		/// 初期値
		/// </summary>
		/// <value>The battle resource start value.</value>
		public int BattleResourceStartValue
		{
			get {
				return levelMaster.battle_resource_start_value;
			}
		}
		#endregion

		#region private properties
		/// <summary>
		/// キャンペーンレベルデータ取得
		/// </summary>
		/// <value>The level master.</value>
		private CampaignLevelMaster levelMaster
		{
			get {
				// Caches the row on first access; if the repository returns null, the lookup is
				// repeated on the next access.
				if(mLevelMaster == null)
				{
					mLevelMaster = G.campaignMRepos
						.GetCampaignLevelMaster(this.CampaignScenario.CampaignScenarioID, Difficulty);
				}
				return mLevelMaster;
			}
		}
		#endregion

		/// <summary>
		/// キャンペーン勝利条件
		/// </summary>
		/// <value>The victory condition.</value>
		public string VictoryCondition
		{
			get {
				return "no victory condition column defined in the DB yet";
			}
		}

		/// <summary>
		/// キャンペーン勝利条件詳細
		/// </summary>
		/// <value>The victory condition detail.</value>
		public string VictoryConditionDetail
		{
			get {
				return "no victory condition detail column defined in the DB yet";
			}
		}

		/// <summary>
		/// 敵の時代
		/// </summary>
		/// <value>The enemy age.</value>
		public int EnemyAge
		{
			get {
				return levelMaster.enemy_age;
			}
		}

		/// <summary>
		/// 敵文明
		/// </summary>
		/// <value>The enemy civilization.</value>
		public int EnemyCivilizationId
		{
			get {
				return levelMaster.enemy_civ;
			}
		}

		public int EnemyTechnologyPackId
		{
			get {
				return levelMaster.enemy_technology_pack_id;
			}
		}

		public int EnemyDeckId
		{
			get {
				return levelMaster.enemy_deck_id;
			}
		}


		public int ReinforcementDeckId
		{
			get {
				return levelMaster.reinforcement_deck_id;
			}
		}

		/// <summary>
		/// 敵ヒーロー
		/// </summary>
		/// <value>The enemy hero.</value>
		public string EnemyHeroName
		{
			get {
				// The name and level are filled together by CheckEnemyHero, so reading either one
				// first loads both.
				if(string.IsNullOrEmpty(mEnemyHeroName))
				{
					CheckEnemyHero();
				}
				return mEnemyHeroName;
			}
		}

		public int EnemyHeroLevel
		{
			get {
				if(mEnemyHeroLevel < 1)
				{
					CheckEnemyHero();
				}
				return mEnemyHeroLevel;
			}
		}

		private void CheckEnemyHero()
		{
			var deckPackMasters = G.unitMRepos.GetDeckPackMaster (levelMaster.enemy_deck_id);
			// Placeholders are written before the scan. If the exception below is caught by a
			// caller, these values remain, and because the name is non-empty and 9999 is at least
			// 1, later reads return them without scanning again.
			mEnemyHeroName = "order id 0 not found";
			mEnemyHeroLevel = 9999;
			var enemyHeroId = -1;
			foreach (var deckPack in deckPackMasters)
			{
				// The deck entry with order_id 0 supplies the enemy hero; the first match wins and
				// its level is taken along with it.
				if(deckPack.order_id == 0)
				{
					enemyHeroId = deckPack.hero_m_id;
					mEnemyHeroLevel = deckPack.hero_level;
					break;
				}
			}
			// A deck without an order_id 0 entry leaves the ID at -1 and throws.
			if(enemyHeroId < 0) throw new Exception("no enemy hero set to #0 slot in deck");
			mEnemyHeroName = G.unitMRepos.GetHeroMaster(enemyHeroId).Name;
		}

		/// <summary>
		/// 報酬
		/// </summary>
		/// <value>The rewards.</value>
		public IList<ICampaignReward> Rewards
		{
			// Recomputed on each read, using the player's maximum age at that moment and a fresh
			// reward list from the repository.
			get
			{
				var playerAge = G.playerCivilization.MaxAge;

				var rate = Permillion.MILLION; // 初期化 100%
				// The rate is in parts per million and starts at the full rate. It drops only when
				// the enemy age is exactly 1, 2 or 3 below the player's maximum age; e.g. player
				// age 5 and enemy age 3 select the second penalty constant. Any other gap,
				// including an enemy at or above the player's age, keeps the full rate.
				if (playerAge - 1 == levelMaster.enemy_age) rate = G.constant.CAMPAIGN_REWARD_RESOURCE_PENALTY_AGE_DIFFERENCE_01;
				else if (playerAge - 2 == levelMaster.enemy_age) rate = G.constant.CAMPAIGN_REWARD_RESOURCE_PENALTY_AGE_DIFFERENCE_02;
				else if (playerAge - 3 == levelMaster.enemy_age) rate = G.constant.CAMPAIGN_REWARD_RESOURCE_PENALTY_AGE_DIFFERENCE_03;

				var rewards = new List<ICampaignReward> ();
				// The last argument is true whenever this level's status is anything other than
				// CLEARED.
				var campaignRewardMasterList = G.campaignMRepos.GetCampaignRewardMasterList (
					this.CampaignScenario.CampaignScenarioID, 
					Difficulty, 
					Status != CampaignLevelStatus.CLEARED);
				foreach (var campaignReward in campaignRewardMasterList)
				{
					// Only repeatable (is_first == 0) wood, food, stone and gold rewards are
					// scaled; first-time rewards and other element types are added unchanged.
					if (campaignReward.is_first == 0 && 
					    (campaignReward.ElementType == GameElementType.wood ||
					    campaignReward.ElementType == GameElementType.food ||
					    campaignReward.ElementType == GameElementType.stone ||
					    campaignReward.ElementType == GameElementType.gold))
					{
						// Scales by the rate and rounds up, so a scaled 7.5 becomes 8.
						var amount = (int)Math.Ceiling(campaignReward.Amount * Permillion.ToRate(rate));
						// A copy of the master row with only the amount replaced, so the
						// repository's row is left as it was.
						CampaignRewardMaster penaltyCampaignReward = new CampaignRewardMaster (
							                                             campaignReward.id,
							                                             campaignReward.campaign_scenario_id,
							                                             campaignReward.difficulty,
							                                             campaignReward.is_first,
							                                             campaignReward.game_element_type,
							                                             campaignReward.element_m_id,
							                                             amount,
							                                             campaignReward.rate
						                                             );
						rewards.Add (penaltyCampaignReward);
					}
					else
					{
						rewards.Add(campaignReward);
					}
				}
				return rewards;
			}
		}

		/// <summary>
		/// バトル開始
		/// </summary>
		/// <param name="is_event">If set to <c>true</c> is_event.</param>
		/// <param name="itemMIds">Item m ids.</param>
		/// <param name="callback">Callback.</param>
		/// <param name="onBattleEventFinished">On battle event finished.</param>
		/// <param name="onSoldierNotEnough">On soldier not enough.</param>
		public void BattleStart (bool is_event, 
		                         IList<int> itemMIds, 
		                         Action<bool> callback, 
		                         Action onBattleEventFinished, 
		                         Action onSoldierNotEnough, 
		                         Action onRestrictedBattleError)
		{
			// Hands this level object and all callbacks unchanged to the campaign service.
			G.campaignService.BattleStart (this, is_event, itemMIds, callback, onBattleEventFinished, onSoldierNotEnough, onRestrictedBattleError);
		}

		/// <summary>
		/// チュートリアルを作る
		/// </summary>
		public IList<ITutorial> InitTutorial()
		{
			// バトルチュートリアルでなければ抜ける
			if (!BattleTutorialID.HasValue)
				return null;

			// 戦場設定大枠作成
			BattleCondition.InsertBattleSetting(0);

			// 戦場設定変更
			BattleCondition.SwitchBattleSetting(0);

			// チュートリアルに必要な初期設定を作る
			G.tutorialService.BattlePreparation(BattleTutorialID.Value, BattleCondition.GetBattleSetting(1));

			// チュートリアル配列取得
			return G.tutorialService.GetBattleSequenceList(BattleTutorialID.Value);
		}
		#endregion Methods
	}
}
