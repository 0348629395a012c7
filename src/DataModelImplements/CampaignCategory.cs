/*
 * Builds one world-map campaign category from its master row and the player's progress. It
 * scatters this category's rivals and treasures over randomly shuffled pin positions, then wraps
 * every scenario master of the category in a CampaignScenario. Along the way it derives the
 * unlocked, blinking and completed flags from the per-scenario difficulty map. All work happens in
 * the constructor, after which the object is read-only and Status folds the three flags into one
 * display state. The rival and treasure lists built here are passed by reference to every
 * CampaignScenario, so all scenarios of the category share the same two list instances.
 */
namespace DataModelImplements
{
	using DataModel;
	using Sisters;
	using System.Collections.Generic;
	using System.Linq;
	using System;

	public class CampaignCategory : ICampaignCategory, IWorldMapPin
	{
		#region Constructor

		public CampaignCategory(
			WorldMapCampaignCategoryMaster campaignCategoryMaster,
			Dictionary<int, CampaignDifficulty> campaignDifficulty,
			IList<Sisters.WorldMapRival> worldMapRivals,
			IList<PersonWorldMapTreasure> personWorldMapTreasures,
			int finalCampaingScenarioId)
		{
			// Must be assigned first: CampaignCategoryID reads this master, and every repository
			// lookup below is keyed on that ID.
			CampaignCategoryMaster = campaignCategoryMaster;
			campaignScenarios = new List<CampaignScenario>();

			// OtherPersonの準備
			RivalPersons = new List<IWorldMapRival>();

			// 状態の初期化
			IsCompleted = false;
			IsBlinking = false;
			IsUnlocked = false;

			// 財宝の準備
			PersonWorldMapTreasures = new List<IWorldMapTreasure> ();

			// One generator serves both shuffles below. Sorting by a random key per element gives
			// a random order, and pushing that order onto a stack lets each Pop hand out a
			// distinct, unused position.
			System.Random random = new System.Random();

			// 座標の生成
			Stack<WorldMapCampaignCategoryPositionMaster> OccupancyXY = new Stack<WorldMapCampaignCategoryPositionMaster>();
			// それぞれの座標に対してランダムに数値を生成し、整列させることで、ランダムな座標の配列を生成する
			var popRival = G.campaignMRepos.GetWorldMapCampaignCategoryPositionMasterList(CampaignCategoryID, WorldMapPositionType.rival)
				.OrderBy(order => random.Next());
			// The stack size caps how many rivals can be shown; once it is empty the loops below
			// stop adding rivals rather than reuse a position.
			foreach (var rival in popRival) OccupancyXY.Push(rival);

			// 財宝座標の生成
			Stack<WorldMapCampaignCategoryPositionMaster> TreasureXY = new Stack<WorldMapCampaignCategoryPositionMaster>();
			// 財宝用の座標配列を生成する
			var popTreasure = G.campaignMRepos.GetWorldMapCampaignCategoryPositionMasterList(CampaignCategoryID, WorldMapPositionType.treasure)
				.OrderBy(order => random.Next());
			foreach (var treasure in popTreasure) TreasureXY.Push(treasure);

			// キャンペーン取得済みのライバルリストの作成
			if (G.battleSrvc.IsAsyncBattleTutorial == true)
			{
				// 非同期バトルチュートリアルのときはNPCのライバルを使う
				foreach (var battle_bpc in G.battleMRepos.GetBattleNPCMastersByCampaignCategoryId(CampaignCategoryID))
				{
					// If there are more NPC masters than rival positions, the surplus NPCs are
					// dropped.
					if (OccupancyXY.Count == 0) {
						break;
					}
					WorldMapCampaignCategoryPositionMaster pin = OccupancyXY.Pop();

					// ライバル作成
					TierClassesMaster tierClassesMaster = G.tireMRepos.GetTireClassesMaster(battle_bpc.tier_class_m_id);
					CivilizationMaster civilization = G.technologyMRepos.GetCivilizationMaster (battle_bpc.civilization_m_id);
					// The person ID is passed as 0 and the NPC master ID as the last argument,
					// which makes WorldMapRival use the NPC ID as PersonId and set IsNPC.
					RivalPersons.Add (new WorldMapRival(
							0,
							battle_bpc.name,
							G.unitMRepos.GetHeroMaster(battle_bpc.icon_hero_m_id).graphic,
							battle_bpc.civilization_age,
							civilization.ID,
							civilization.Name,
							tierClassesMaster.Title,
							tierClassesMaster.class_number.ToString(),
							tierClassesMaster.tier_type.ToSpriteName (),
							tierClassesMaster.tier_type.ToTierIconSpriteName(), 
							CampaignCategoryID,
							pin.pin_x, pin.pin_y, battle_bpc.battle_npc_id
						));
				}
			}
			else
			{
				// 非同期バトルチュートリアルを除いてサーバーで設定したほんもののライバルを使う
				foreach (var worldMapRival in worldMapRivals)
				{
					// The server list can hold rivals for several categories; only entries for
					// this category are placed, and a category with no matching entry gets no
					// rivals.
					if (worldMapRival.campaign_category_id == CampaignCategoryID)
					{
						foreach (var otherPerson in worldMapRival.rival_persons)
						{
							if (OccupancyXY.Count < 1) break;
							WorldMapCampaignCategoryPositionMaster pin = OccupancyXY.Pop();

							RivalPersons.Add(new WorldMapRival(
								otherPerson.ID,
								otherPerson.Name,
								G.unitMRepos.GetHeroMaster (otherPerson.icon_hero_m_id).graphic,
								otherPerson.Age,
								otherPerson.Civilization.ID, 
								otherPerson.Civilization.Name,
								otherPerson.TierText,
								otherPerson.TierClassNumber,
								otherPerson.TierSpriteName,
								otherPerson.TierIconSpriteName,
								CampaignCategoryID,
								pin.pin_x, pin.pin_y
							));
						}
					}
				}
			}

			// キャンペーン財宝取得リストの作成
			foreach (var personWorldMapTreasure in personWorldMapTreasures)
			{
				// Treasures of other categories are skipped; when positions run out, the remaining
				// treasures of this category are not shown.
				if (this.CampaignCategoryID != personWorldMapTreasure.campaign_category_id) continue;
				if (TreasureXY.Count < 1) break;
				// 整列済みの座標配列から財宝が使用する座標をセット
				WorldMapCampaignCategoryPositionMaster pin = TreasureXY.Pop();

				PersonWorldMapTreasures.Add(new WorldMapTreasure(
					personWorldMapTreasure.id,
					personWorldMapTreasure.game_element_type,
					personWorldMapTreasure.amount,
					CampaignCategoryID, 
					pin.pin_x, pin.pin_y
				));
			}

			// キャンペーンシナリオリストの作成
			var clearedScenarioCounter = 0;
			IEnumerable<WorldMapCampaignScenarioMaster> worldMapCampaignScenarioMasterList = G.campaignMRepos
			                                                                                  .GetWorldMapCampaignScenarioMasterList (CampaignCategoryID);
			// Each scenario falls into one of three cases: it has a recorded difficulty (played),
			// or its ID is one past finalCampaingScenarioId (shown blinking), or neither applies
			// (shown with a null status).
			foreach (var worldMapCampaignScenarioMaster in worldMapCampaignScenarioMasterList)
			{
				var isScenarioBlinking = false;
				if (campaignDifficulty.ContainsKey(worldMapCampaignScenarioMaster.campaign_scenario_id))
				{
					// Only scenarios recorded at hard count toward completion, while a recorded
					// easy or normal still unlocks the category.
					if (campaignDifficulty[worldMapCampaignScenarioMaster.campaign_scenario_id] == CampaignDifficulty.hard)
					{
						clearedScenarioCounter++;
					}
					IsUnlocked = true;

					campaignScenarios.Add(new CampaignScenario(
						worldMapCampaignScenarioMaster,
						RivalPersons,
						PersonWorldMapTreasures,
						isScenarioBlinking,
						finalCampaingScenarioId,
						campaignDifficulty[worldMapCampaignScenarioMaster.campaign_scenario_id]
					));
				}
				else if (worldMapCampaignScenarioMaster.campaign_scenario_id - 1 == finalCampaingScenarioId)
				{
					// For example, with finalCampaingScenarioId 12, scenario 13 without a recorded
					// difficulty lands here. It both unlocks the category and makes it blink, and
					// it is also kept separately as BlinkingCampaignScenario.
					IsBlinking = true;
					IsUnlocked = true;
					isScenarioBlinking = true;

					BlinkingCampaignScenario = new CampaignScenario(
						worldMapCampaignScenarioMaster, 
						RivalPersons, 
						PersonWorldMapTreasures, 
						isScenarioBlinking, 
						finalCampaingScenarioId,
						null);
					campaignScenarios.Add((CampaignScenario)BlinkingCampaignScenario);
				}
				else
				{
					campaignScenarios.Add(new CampaignScenario(
						worldMapCampaignScenarioMaster,
						RivalPersons,
						PersonWorldMapTreasures,
						isScenarioBlinking,
						finalCampaingScenarioId,
						null
					));
				}
			}

			// Completed only when every scenario master is recorded at hard, e.g. 3 of 3; the
			// counter check keeps a category with no scenario masters (0 == 0) from counting as
			// completed.
			if (clearedScenarioCounter > 0 && worldMapCampaignScenarioMasterList.Count() == clearedScenarioCounter)
			{
				IsCompleted = true;
			}
		}

		#endregion Constructor

		#region Fields
		private WorldMapCampaignCategoryMaster CampaignCategoryMaster;
		private List<CampaignScenario> campaignScenarios;
		#endregion Fields

		#region Properties

		/// <summary>
		/// 出現しているライバルの一覧を取得する
		/// </summary>
		/// <returns>ライバルの一覧</returns>
		public List<IWorldMapRival> RivalPersons 
		{ 
			get;
			private set;
		}

		/// <summary>
		/// アンロック済みか？
		/// </summary>
		/// <value><c>true</c> if is unlocked; otherwise, <c>false</c>.</value>
		public bool IsUnlocked
		{
			get;
			private set;
		}

		/// <summary>
		/// キャンペーンカテゴリをコンプリートしたかどうか
		/// </summary>
		/// <value><c>true</c> if is completed; otherwise, <c>false</c>.</value>
		public bool IsCompleted
		{
			get;
			private set;
		}

		/// <summary>
		/// 点滅中のキャンペーンシナリオがあるかどうか
		/// </summary>
		/// <value><c>true</c> if is blinking; otherwise, <c>false</c>.</value>
		public bool IsBlinking
		{
			get;
			private set;
		}

		/// <summary>
		/// 出現しているキャンペーン財宝の一覧を取得する
		/// </summary>
		/// <returns>キャンペーン財宝の配列</returns>
		public List<IWorldMapTreasure> PersonWorldMapTreasures 
		{ 
			get;
			private set;
		}

		public ICampaignScenario BlinkingCampaignScenario
		{
			get;
			private set;
		}

		#region ICampaignCategory implementation

		/// <summary>
		/// キャンペーンカテゴリＩＤ
		/// </summary>
		/// <value>The campaign category I.</value>
		public int CampaignCategoryID 
		{
			get {
				return this.CampaignCategoryMaster.campaign_category_id;
			}
		}

		/// <summary>
		/// キャンペーンカテゴリタイトル取得
		/// </summary>
		/// <value>The category subject.</value>
		public string CategorySubject
		{
			get {
				return this.CampaignCategoryMaster.CategorySubject;
			}
		}

		/// <summary>
		/// キャンペーンカテゴリ選択座標 X
		/// </summary>
		/// <value>The pin x.</value>
		public int PinX 
		{
			get {
				return this.CampaignCategoryMaster.pin_x;
			}
		}

		/// <summary>
		/// キャンペーンカテゴリ選択座標 Y
		/// </summary>
		/// <value>The pin y.</value>
		public int PinY 
		{
			get {
				return this.CampaignCategoryMaster.pin_y;
			}
		}

		/// <summary>
		/// フォグ画像のＡＳＳＥＴ名
		/// </summary>
		/// <value>The fog asset bundle.</value>
		public string FogAssetBundle 
		{
			get {
				return this.CampaignCategoryMaster.fog_asset_bundle;
			}
		}

		/// <summary>
		/// ワールドマップ画面キャンペーンカテゴリ選択肢の状態を表す
		/// </summary>
		/// <value>The state.</value>
		public CampaignCategoryStatus Status
		{
			get {
				// The order sets priority: a blinking category shows as blinking even when it is
				// also completed, and completed outranks merely unlocked.
				if(IsBlinking)
				{
					return CampaignCategoryStatus.BLINKING;
				}
				else if(IsCompleted)
				{
					return CampaignCategoryStatus.COMPLETED;
				}
				else if(IsUnlocked)
				{
					return CampaignCategoryStatus.UNLOCKED;
				}
				return CampaignCategoryStatus.LOCKED;
			}
		}

		/// <summary>
		/// このキャンペーンカテゴリに属するキャンペーンシナリオを取得する
		/// </summary>
		/// <value>The campaign scenarios.</value>
		public IList<ICampaignScenario> CampaignScenarios
		{
			get {
				// Returns a fresh array on each call, so callers cannot add to or remove from the
				// internal list, though the scenario objects themselves are shared.
				var count = campaignScenarios.Count;
				var ar = new ICampaignScenario[count];
				for (var i = 0; i < count; ++i)
					ar[i] = campaignScenarios[i];
				return ar;
			}
		}

		#endregion ICampaignCategory implementation

		#endregion Properties
	}
}
