/*
 * Holds what a BuildingItem needs to draw one building: the asset bundle, atlas and sprite names,
 * plus the before/after build limit. Two constructors derive the names from a building ID, an age
 * level and the civilization ID read from LevelUpService; the third takes the names directly.
 */
using Sisters;
using DataModel;

namespace LevelUp
{
	/// <summary>
	/// 建物のレベルアップ表示の際に子のBuildingItemに渡すデータ
	/// </summary>
	public class BuildingItemData
	{
		public int Id { get; private set; }
		public string AssetBundleName { get; private set; }
		public string AtlasName { get; private set; }
		public string SpriteName { get; private set; }
		public IntPair Limit { get; private set; }

		/// <summary>
		/// コンストラクタ。
		/// </summary>
		/// <param name="id">建物ID</param>
		/// <param name="before">変更前値</param>
		/// <param name="after">変更後値</param>
		public BuildingItemData(int id, int before, int after)
		{
			Id = id;
			// Read from the level-up service, not from the city, so the name lookups use that
			// service's current civilization.
			int nextCivilizationId = Model.Instance.D.LevelUpService.CurrentCivilization.CivilizationID;
			// The age level is fixed at 1 here; the four-argument constructor lets the caller
			// choose it.
			AssetBundleName = DMUtility.GetBuildingAssetBundleName(id, 1, nextCivilizationId);
			AtlasName = DMUtility.GetBuildingAtlasName(id, 1, nextCivilizationId);
			SpriteName = DMUtility.GetBuildingGraphic(id, 1, nextCivilizationId);
			Limit = new IntPair(before, after);
		}

		/// <summary>
		/// コンストラクタ(解放条件の指定)
		/// </summary>
		/// <param name="id">建物ID</param>
		/// <param name="ageLevel">解放条件</param>
		/// <param name="before">変更前値</param>
		/// <param name="after">変更後値</param>
		public BuildingItemData(int id, int ageLevel, int before, int after)
		{
			Id = id;
			int nextCivilizationId = Model.Instance.D.LevelUpService.CurrentCivilization.CivilizationID;
			AssetBundleName = DMUtility.GetBuildingAssetBundleName(id, ageLevel, nextCivilizationId);
			AtlasName = DMUtility.GetBuildingAtlasName(id, ageLevel, nextCivilizationId);
			SpriteName = DMUtility.GetBuildingGraphic(id, ageLevel, nextCivilizationId);
			Limit = new IntPair(before, after);
		}

		/// <summary>
		/// コンストラクタ(アセットバンドル名、アトラス名、立ち絵ファイル名の指定)
		/// </summary>
		/// <param name="before">変更前値</param>
		/// <param name="after">変更後値</param>
		public BuildingItemData(int before, int after, string assetBundleName, string atlasName, string spriteName)
		{
			// Id is not assigned here and keeps its default of 0.
			AssetBundleName = assetBundleName;
			AtlasName = atlasName;
			SpriteName = spriteName;
			Limit = new IntPair(before, after);
		}
	}
}
