using System;


namespace AtlasManager
{
	/// <summary>
	/// 入れ物用データのインターフェース
	/// </summary>
	public interface IReplacableTextureData
	{
		/// <summary>
		/// 一意IDです。
		/// </summary>
		Guid ID{get;}

		/// <summary>
		/// マテリアルへのパスです。
		/// </summary>
		string MaterialPath{get;}

		/// <summary>
		/// AssetBundle上のテクスチャへのパスです。
		/// </summary>
		string AssetBundleTexturePath{get;}

		/// <summary>
		/// どのカテゴリで使われたかを返します。
		/// </summary>
		Daughters.CategoryEnum UsedCategory{get;}

		/// <summary>
		/// ダブル画像かどうかを表します。
		/// </summary>
		bool IsDoubleSprite{get;} 
	}
}
