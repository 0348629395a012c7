/*
 * Immutable world-map pin for one campaign treasure. The constructor stores every value as given,
 * without checks, and CampaignCategory supplies the pin position from its shuffled treasure
 * positions.
 */
namespace DataModelImplements
{
	using UnityEngine;
	using DataModel;
	using Sisters;

	public class WorldMapTreasure : IWorldMapTreasure, IWorldMapPin
	{
		#region Constructor

		public WorldMapTreasure (long id, GameElementType type, int amount, int catId, int x, int y)
		{
			ID = id;
			GameElementType = type;
			Amount = amount;
			CampaignCategoryId = catId;
			PinX = x;
			PinY = y;
		}

		#endregion Constructor

		#region Properties

		/// <summary>
		/// キャンペーン財宝 ＩＤ
		/// </summary>
		public long ID { get; private set; }

		/// <summary>
		/// 要素タイプ
		/// </summary>
		public GameElementType GameElementType { get; private set; }

		/// <summary>
		/// 初回報酬数
		/// </summary>
		public int Amount { get; private set; }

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

		#endregion Properties
	}
}
