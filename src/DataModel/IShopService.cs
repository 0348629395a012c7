using System.Collections.Generic;
using System;
using Sisters;
using DataModel.ShopClasses;


namespace DataModel
{
	/// <summary>
	/// Shop access. Buy and GetLogs answer through callbacks, while the other members return their
	/// results directly.
	/// </summary>
	public interface IShopService
	{
		/// <summary>
		/// ゲーム内で出現するショップタイプを取得します.
		/// </summary>
		/// <returns>The shop types.</returns>
		IList<IShopType> GetShopTypes();
		/// <summary>
		/// 指定したIDのアイテムがショップ商品かどうか
		/// </summary>
		/// <returns>The shop enchant item.</returns>
		/// <param name="itemId">Item identifier.</param>
		bool IsShopEnchantItem(int itemId);
		/// <summary>
		///  セール中のショップ商品が存在するかを返します。
		/// </summary>
		/// <returns><c>true</c>, セール中のショップ商品が存在する場合, <c>false</c> otherwise.</returns>
		bool ExistsSaleShopCommodity();
		/// <summary>
		/// 指定したショップ種別の商品リストを返します
		/// </summary>
		/// <returns>The commodities.</returns>
		/// <param name="shopType">Shop type.</param>
		IList<IShopCommodity> GetCommodities (ShopType shopType);
		/// <summary>
		/// ゲーム内で出現する商品を並び替えます.
		/// </summary>
		/// <returns>The sorted commodities.</returns>
		/// <param name="shopType">Shop type.</param>
		IList<IShopCommodity> GetSortedCommodities(ShopType shopType);
		/// <summary>
		/// 販売対象に入っている鎧アイテムかどうか
		/// </summary>
		/// <returns><c>true</c>, if sale item was ised, <c>false</c> otherwise.</returns>
		/// <param name="itemId">Item identifier.</param>
		bool IsSaleItem(int itemId);
		/// <summary>
		/// 商品の購入
		/// </summary>
		/// <param name="shopId">Shop identifier.</param>
		/// <param name="price">購入実行時に画面に表示していたPrice(コスト).</param>
		/// <param name="amount">購入数.</param>
		/// <param name="callback">Callback.</param>
		/// <param name="onOutOfPeriod">Error callback.</param>
		void Buy (
			int shopId, int price, int amount,
			Action <BuyResponse> callback,
			Action onOutOfPeriod,
			Action onNotInAlliance,
			Action onNotMasterOfAlliance,
			Action onDuplicatedEmblems,
			Action onEmblemNotExchangable,
			Action onAlliancePointNotEnough,
			Action onInPurchaseLimit,
			Action onProofPointNotEnough
		);
		/// <summary>
		/// 購入ログの取得
		/// </summary>
		/// <param name="callback">Callback.</param>
		void GetLogs (Action<IList<IShopBuyingLog>> callback);
		/// <summary>
		/// 本日の購入回数を購入限定商品用に記録する.
		/// </summary>
		/// <param name="vCounter">v counter.</param>
		void UpdatePersonLimitedVirtualMoneyCounter (List<PersonLimitedVirtualMoneyCounter> vCounter);
		/// <summary>
		/// 購入時、商品ごとに必要なcostと購入怒取引できるかを取得します.
		/// </summary>
		/// <returns>The status buy.</returns>
		/// <param name="shopId">Shop identifier.</param>
		/// <param name="price">Price.</param>
		/// <param name="amount">Amount.</param>
		BuyStatus GetStatusBuy(int shopId, int price, int amount);
	}
}
