namespace DataModelImplements
{
	using UnityEngine;
	using DataModel;
	using Sisters;

	/// <summary>
	/// DataModel.ICampaignWorldMapInfoインターフェースの実体オブジェクトキャンペーン用マップ情報
	/// </summary>
	public class CampaignWorldMapInfo : ICampaignWorldMapInfo
	{
		#region Constructor

		public CampaignWorldMapInfo(
			float MapX,
			float MapY,
			WorldMapGraphicType MapType,
			string AssetPath)
		{
			this.MapX = MapX;
			this.MapY = MapY;
			this.MapType = MapType;
			this.AssetPath = AssetPath;
		}

		#endregion Constructor

		#region Properties
		/// <summary>
		/// ワールドマップ上でのＸ座標
		/// </summary>
		/// <value>The map x.</value>
		public float MapX
		{
			get;
			private set;
		}

		/// <summary>
		/// ワールドマップ上でのＹ座標
		/// </summary>
		/// <value>The map y.</value>
		public float MapY
		{
			get;
			private set;
		}

		/// <summary>
		/// ワールドマップグラフィックタイプ
		/// </summary>
		/// <value>The type of the map.</value>
		public WorldMapGraphicType MapType
		{
			get;
			private set;
		}

		/// <summary>
		/// 使用するＡＳＳＥＴ名
		/// </summary>
		/// <value>The asset path.</value>
		public string AssetPath
		{
			get;
			private set;
		}
		#endregion Properties
	}
}
