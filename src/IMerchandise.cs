using DataModel;
using JetBrains.Annotations;


/// <summary>
/// 売り場で取り扱われるショップ用商品
/// </summary>
public interface IMerchandise
{
	/// <summary>
	/// 商品名称
	/// </summary>
	string Name { get; }
	
	/// <summary>
	/// 商品画像
	/// </summary>
	string Graphic { get; }

	/// <summary>
	/// 値段
	/// </summary>
	string Price { get; }

	/// <summary>
	/// ショップの種別
	/// </summary>
	IShopType ShopType { get; }

	/// <summary>
	/// 商品のカテゴリ
	/// </summary>
	ShopBase.CategoryType Category { get; }

	/// <summary>
	/// アイテム取得
	/// </summary>
	[CanBeNull]
	Sisters.ItemMaster GetItem();
}
