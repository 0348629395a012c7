/*
 * A store product as the shop sees it: vendor and server ids, currency categories, display text,
 * the price both as a formatted string and as an integer, the face amount, purchase and
 * limited-sale limits, stock state, and the billing Product.
 */
using DataModel;
using Jackpot.Billing;
using Sisters;


/// <summary>
/// ストア商品
/// </summary>
public interface IPurchaseProduct
{
	/// <summary>
	/// ベンダー側アイテムID
	/// </summary>
	string ID { get; }

	/// <summary>
	/// サーバ側プロダクトID
	/// </summary>
	int SaleProductId { get; }

	/// <summary>
	/// Nullable, so a product may have no related id.
	/// </summary>
	int? RelationalId { get; }
	VirtualMoneyCategory VirtualMoneyCategory { get; }
	DisplayableVirtualMoneyCategory DisplayableCategory { get; }
	string Name { get; }
	string Description { get; }
	string Price { get; }
	int PriceValue { get; }
	int Amount { get; }   // 商品の額面
	string Graphic { get; }
	/// <summary>
	/// 購入制限数
	/// </summary>
	int PurchaseLimit { get; }
	/// <summary>
	/// IsLimitedSale, LimitedRemainingAmount and IsOutOfStock describe limited stock, separately
	/// from PurchaseLimit.
	/// </summary>
	bool IsLimitedSale { get; }
	int LimitedRemainingAmount { get; }
	bool IsOutOfStock { get; }
	Product Product { get; }
}
