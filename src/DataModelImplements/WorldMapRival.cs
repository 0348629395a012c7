/*
 * Immutable world-map pin for one rival, holding display data and a pin position within a campaign
 * category. The rival is either a real player supplied by the server or an NPC from battle
 * masters, and which kind it is depends only on the optional NPC master ID given to the
 * constructor.
 */
namespace DataModelImplements
{
	using DataModel;
	using Sisters;

	public class WorldMapRival : IWorldMapRival, IWorldMapPin
	{
		#region Constructor

		public WorldMapRival (int id, string name, string iconGraphic, int age, int civiId, string civiName, 
			string tierName, string tierClassNumber, string tierSpriteName,string tierIconName, int cat, int x, int y, 
			int battleNPCMasterId = 0)
		{
			// A nonzero NPC master ID wins: it becomes PersonId and the id argument is ignored,
			// which is why CampaignCategory passes 0 as id for NPCs. Leaving the argument at its
			// default of 0 gives a real player whose PersonId comes from id.
			if (battleNPCMasterId != 0)
			{
				PersonId = battleNPCMasterId;
				IsNPC = true;
			}
			else
			{
				PersonId = id;
				IsNPC = false;
			}
			Name = name;
			IconGraphic = iconGraphic;
			Age = age;
			CivilizationId = civiId;
			CivilizationName = civiName;
			TierName = tierName;
			TierClassNumber = tierClassNumber;
			TierSpriteName = tierSpriteName;
			TierIconSpriteName = tierIconName;
			CampaignCategoryId = cat;
			PinX = x;
			PinY = y;
		}

		#endregion Constructor

		#region Properties

		/// <summary>
		/// ライバルの人物ID
		/// </summary>
		public int PersonId { get; private set; }

		/// <summary>
		/// ライバルの名前
		/// </summary>
		public string Name { get; private set; }

		/// <summary>
		/// ライバルのアイコンのグラフィック名
		/// </summary>
		public string IconGraphic { get; private set; }

		/// <summary>
		/// ライバルの年齢
		/// </summary>
		public int Age { get; private set; }

		/// <summary>
		/// キャラクターの文明Id
		/// </summary>
		public int CivilizationId { get; private set; }

		/// <summary>
		/// キャラクターの文明名称
		/// </summary>
		public string CivilizationName { get; private set; }

		/// <summary>
		/// ライバルの階級
		/// </summary>
		public string TierName { get; private set; }

		/// <summary>
		/// 階級の数値
		/// </summary>
		public string TierClassNumber { get; private set; }

		/// <summary>
		/// 階級のスプライト名(メダル)
		/// </summary>
		public string TierSpriteName { get; private set; }

		/// <summary>
		/// 階級のスプライト名(グレード)
		/// </summary>
		 public string TierIconSpriteName { get; private set; }
		 
		/// <summary>
		/// キャンペーンカテゴリＩＤ
		/// </summary>
		public int CampaignCategoryId { get; private set; }

		/// <summary>
		/// ワールドマップ上でのＸ座標
		/// </summary>
		public int PinX { get; private set; }

		/// <summary>
		/// ワールドマップ上でのＹ座標
		/// </summary>
		public int PinY { get; private set; }

		/// <summary>
		/// NPCかどうか
		/// </summary>
		public bool IsNPC { get; private set; }
		#endregion Properties
	}
}
