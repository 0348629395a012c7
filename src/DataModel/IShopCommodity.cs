using Sisters;
using System.Collections.Generic;

namespace DataModel
{
	/// <summary>
	/// A sellable shop entry. Nullable members such as CommodityId, Limited and NewcomerHours are
	/// absent when null, not zero.
	/// </summary>
	public interface IShopCommodity
	{
		int ID {get;}
		string Description {get;}
		int ReleaseStart {get;}
		int ReleaseEnd {get;}
		GameElementType CategoryId {get;}
		int? CommodityId {get;}
		ShopCostType CostType {get;}
		int? Limited {get;}
		int? LimitedResetDay {get;}
		int CommodityAmount {get;}
		int CommodityRatioAmount {get;}
		int DefaultCost {get;}
		int? NewcomerHours {get;}
		string Graphic {get;}
		AtlasType Atlas {get;}
		string Name {get;}
		int Cost {get;}
		IList<IPackItem> Packs {get;}
		int HasAmount {get;}
		bool IsNew {get;}

		/// <summary>
		/// Clears the IsNew flag for this commodity.
		/// </summary>
		void ToRead ();
		/// <summary>
		/// 新規購入商品かどうか
		/// </summary>
		bool IsNewcomer {get;}
		/// <summary>
		/// 新規購入商品の残り時間
		/// </summary>
		int NewcomerRemainingTime {get;}
		/// <summary>
		/// 割引商品かどうか
		/// </summary>
		bool IsSale {get;}
		/// <summary>
		/// 割引商品の残り時間
		/// </summary>
		int SaleRemainingTime {get;}
		/// <summary>
		/// 新規購入商品と割引商品の残り時間
		/// </summary>
		int RemainingTime {get;}
		/// <summary>
		/// 限定商品かどうか
		/// </summary>
		bool IsLimitedSale {get;}
		/// <summary>
		/// 期間限定商品かどうか（本日の購入時間限定含む）
		/// </summary>
		bool IsLimitedTerm {get;}
		/// <summary>
		/// 本日の購入時間限定商品の残り時間
		/// </summary>
		int LimitedRemainingTimeInToday {get;}
		/// <summary>
		/// 限定商品で残っている個数
		/// </summary>
		int LimitedRemainingAmount {get;}
		/// <summary>
		/// 売り切れているかどうか
		/// </summary>
		bool IsOutOfStock {get;}
		/// <summary>
		/// 値引き商品かどうか
		/// </summary>
		bool IsDiscountSale {get;}
		/// <summary>
		/// 値引き商品の残り時間
		/// </summary>
		int DiscountRemainingTime {get;}
		/// <summary>
		/// 割引商品（セットアイテム）かどうか
		/// </summary>
		bool IsRatioCommondity { get; }
		/// <summary>
		/// True when owning more would exceed the holding capacity.
		/// </summary>
		bool IsOverCapacity { get; }
		bool IsAlreadyExchangedEmblem { get; }
	}
}
