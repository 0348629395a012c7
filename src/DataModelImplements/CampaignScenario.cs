/*
 * Wraps one campaign scenario master for the world map, together with its category's shared rival
 * and treasure lists, its recorded clear difficulty (null when none) and the blinking flag chosen
 * by CampaignCategory. Its main job is to turn the recorded difficulty into a per-difficulty level
 * status through GetCampaignLevel. The Easy, Normal and Hard properties call it to build a new
 * CampaignLevel on every read.
 */
namespace DataModelImplements
{
	using DataModel;
	using Sisters;
	using System.Collections.Generic;

	public class CampaignScenario : ICampaignScenario, IWorldMapPin
	{
		#region Constructor

		public CampaignScenario(
			WorldMapCampaignScenarioMaster campaignScenarioMaster,
			List<IWorldMapRival> rivalPersons,
			List<IWorldMapTreasure> personWorldMapTreasures,
			bool scenarioBlinking,
			int final_campaing_scenario_id,
			CampaignDifficulty? status)
		{
			this.CampaignScenarioMaster = campaignScenarioMaster;
			this.RivalPersons = rivalPersons;
			this.PersonWorldMapTreasures = personWorldMapTreasures;
			this.Status = status;
			this.IsBlinking = scenarioBlinking;
			this.FinalCampaingScenarioId = final_campaing_scenario_id;
		}

		#endregion Constructor

		#region Fields
		private WorldMapCampaignScenarioMaster CampaignScenarioMaster;
		#endregion Fields

		#region Properties
		/// <summary>
		/// カテゴリＩＤ
		/// </summary>
		/// <value>The category I.</value>
		public int CategoryId
		{
			get {
				return CampaignScenarioMaster.campaign_category_id;
			}
		}

		/// <summary>
		/// カテゴリー
		/// </summary>
		/// <value>The category.</value>
		public ICampaignCategory Category
		{
			get {
				// Searches the campaign service's category list on every read and returns null
				// when no category has this scenario's category ID.
				foreach (var item in G.campaignService.CampaignCategories)
				{
					if (item.CampaignCategoryID == CampaignScenarioMaster.campaign_category_id)
					{
						return item;
					}
				}
				return null;
			}
		}

		/// <summary>
		/// 終了状態
		/// </summary>
		/// <value>The status.</value>
		public CampaignDifficulty? Status
		{
			get;
			private set;
		}

		/// <summary>
		/// 敵リストの取得
		/// </summary>
		/// <value>The rival persons.</value>
		public List<IWorldMapRival> RivalPersons
		{
			get;
			private set;
		}

		/// <summary>
		/// 財宝リストの取得
		/// </summary>
		/// <value>The person world map treasures.</value>
		public List<IWorldMapTreasure> PersonWorldMapTreasures
		{
			get;
			private set;
		}

		#region ICampaignScenario implementation

		/// <summary>
		/// キャンペーンシナリオＩＤ取得
		/// </summary>
		/// <value>The campaign scenario I.</value>
		public int CampaignScenarioID
		{
			get {
				return this.CampaignScenarioMaster.campaign_scenario_id;
			}
		}

		/// <summary>
		/// キャンペーンシナリオサブジェクト取得
		/// </summary>
		/// <value>The subject.</value>
		public string Subject
		{
			get {
				return this.CampaignScenarioMaster.Subject;
			}
		}

		/// <summary>
		/// キャンペーンシナリオサブジェクト取得(サウンド再生用キー)
		/// </summary>
		/// <value>The subject.</value>
		public string SubjectKey 
		{
			get {
				return this.CampaignScenarioMaster.subject;
			}
		}

		/// <summary>
		/// キャンペーンシナリオ説明文取得
		/// </summary>
		/// <value>The description.</value>
		public string Description
		{
			get {
				return this.CampaignScenarioMaster.Description;
			}
		}

		/// <summary>
		/// キャンペーンシナリオ選択座標Ｘ
		/// </summary>
		/// <value>The pin x.</value>
		public int PinX
		{
			get {
				return this.CampaignScenarioMaster.pin_x;
			}
		}

		/// <summary>
		/// キャンペーンシナリオ選択座標Ｙ
		/// </summary>
		/// <value>The pin y.</value>
		public int PinY
		{
			get {
				return this.CampaignScenarioMaster.pin_y;
			}
		}

		public bool IsBlinking
		{
			get;
			private set;
		}

		public int FinalCampaingScenarioId
		{
			get;
			private set;
		}

		public BattleMapMaster Map
		{
			get {
				// Looked up from the battle repository on every read.
				return G.battleMRepos.GetMap (CampaignScenarioMaster.battle_map_m_id);
			}
		}

		public ICampaignLevel GetCampaignLevel (CampaignDifficulty difficulty)
		{
			CampaignLevelStatus status;
			// Compares enum values, with no recorded status counting as 0. A difference of 0 or
			// less means that difficulty is already cleared, exactly 1 means it is the next one to
			// play, and more than 1 locks it; e.g. a status of value 2 makes a difficulty of value
			// 3 NOT_CLEARED and one of value 4 LOCKED.
			var difference = (int)difficulty - (int)(Status ?? (CampaignDifficulty)0);
			if (difference <= 0)
			{
				status = CampaignLevelStatus.CLEARED;
			}
			else if (difference == 1)
			{
				status = CampaignLevelStatus.NOT_CLEARED;
			}
			else
			{
				status = CampaignLevelStatus.LOCKED;
			}

			// Whatever the difference, a scenario more than one ID past FinalCampaingScenarioId is
			// locked at every difficulty; e.g. with 12, scenario 13 keeps its computed status and
			// scenario 14 is locked.
			if (CampaignScenarioID > FinalCampaingScenarioId + 1) status = CampaignLevelStatus.LOCKED;

			return new CampaignLevel(this, difficulty, status);
		}

		public ICampaignLevel Easy
		{
			get {
				// Each read builds a new CampaignLevel, which queries the condition masters in its
				// constructor.
				return GetCampaignLevel (CampaignDifficulty.easy);
			}
		}

		public ICampaignLevel Normal
		{
			get {
				return GetCampaignLevel (CampaignDifficulty.normal);
			}
		}

		public ICampaignLevel Hard
		{
			get {
				return GetCampaignLevel (CampaignDifficulty.hard);
			}
		}

		#endregion ICampaignScenario implementation

		#endregion Properties
	}
}
