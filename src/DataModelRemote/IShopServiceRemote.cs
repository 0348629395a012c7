/*
 * Declares shop calls for buying, reading purchase and money logs, and direct buying.
 */
using Sisters;
using System.Collections.Generic;
using System;
using DataModel;

namespace DataModelRemote
{
    public interface IShopServiceRemote
    {
        void Buy(ShopBuyRequest request, Action<ShopBuyResponse> callback, Dictionary<ErrorCode, Action> errorCallback);
        void GetLogs(Action<ShopLogsResponse> callback);
        /// <summary>
        /// Money logs are filtered by a list of int virtual money ids.
        /// </summary>
        void GetMoneyLogs(IList<int> managedVirtualMoneyMIds, Action<ShopMoneyLogsResponse> callback);
        /// <summary>
        /// DirectBuy passes IMyItem objects, not int ids.
        /// </summary>
        void DirectBuy(IList<IMyItem> shopCommodityMIds, Action<ShopDirectBuyResponse> callback, Dictionary<ErrorCode, Action> errorCallback);
    }
}
