/*
 * Shop calls over G.CallAPI. Buy and DirectBuy run only after G.interiorServiceRemote.Save calls
 * back, and they pass the caller's error handlers. GetLogs and GetMoneyLogs call the server at
 * once and pass none. Each method wraps the reply dictionary in the response type that matches its
 * endpoint.
 */
using System;
using DataModelImplements;
using DataModelRemote;
using Sisters;
using System.Collections.Generic;
using DataModel;

namespace DataModelRemoteImplements
{
	public class ShopServiceRemote : IShopServiceRemote
	{
		public ShopServiceRemote ()
		{
		}
		public void Buy (ShopBuyRequest request, Action<ShopBuyResponse> callback,
			Dictionary<ErrorCode, Action> errorCallback)
		{
			G.interiorServiceRemote.Save(() => {
				var requestParams = new Dictionary<string, string> {
					{"shop_commodity_m_id", request.ShopCommodityMId.ToString()},
					{"amount", request.Amount.ToString()},
					{"cost", request.Cost.ToString()},
					{"resource_amount", request.ResourceAmount.ToString()},
					{"objective_ids", MiniJSON.Json.Serialize (request.PreAchievedIds)}
				};
				G.CallAPI ("/shop/buy", requestParams,
					(Dictionary<string, object> data) => {
						callback (new Sisters.ShopBuyResponse (data));
					}, errorCallback, false, false, true);
			});
		}

		public void GetLogs (Action<Sisters.ShopLogsResponse> callback)
		{
			var requestParams = new Dictionary<string, string> {
			};
			G.CallAPI ("/shop/logs", requestParams,
				(Dictionary<string, object> data) => {
					callback (new Sisters.ShopLogsResponse (data));
				}, null, false, false, true);
		}
		/// <summary>
		/// The ids go out as one JSON array string, e.g. [1, 2] becomes "[1,2]".
		/// </summary>
		public void GetMoneyLogs (IList<int> managedVirutalMoneyMIds, Action<Sisters.ShopMoneyLogsResponse> callback)
		{
			var requestParams = new Dictionary<string, string> {
				{"managed_virtual_money_m_ids", MiniJSON.Json.Serialize(managedVirutalMoneyMIds)},
			};
			G.CallAPI ("/shop/money_logs", requestParams,
				(Dictionary<string, object> data) => {
					callback (new Sisters.ShopMoneyLogsResponse (data));
				}, null, false, false, true);
		}

		public void DirectBuy(IList<IMyItem> shopCommodities, Action<ShopDirectBuyResponse> callback,
			Dictionary<ErrorCode, Action> errorCallback){

			// The commodities are turned into dictionaries when DirectBuy is called, before the
			// save starts, not inside the save callback.
			var requestParamsData = new List<Dictionary<string,object>>();
			foreach (var shopCommodity in shopCommodities) {
				requestParamsData.Add (shopCommodity.SerializeByShopCommodity ());
			}

			Dictionary<string, object> requestParams = new Dictionary<string, object>() {};
			requestParams.Add ("shop_commodities", requestParamsData);

			G.interiorServiceRemote.Save(() => {
				// Serializing the wrapper yields one string such as
				// {"shop_commodities":[{...},{...}]}, sent as the single shop_commodity_json
				// parameter.
				G.CallAPI ("/shop/direct_buy", 
				new Dictionary<string, string>(){
					{"shop_commodity_json", MiniJSON.Json.Serialize(requestParams)},
				},
				(Dictionary<string, object> data) => {
					callback (new Sisters.ShopDirectBuyResponse (data));
				}, errorCallback, false, false, true);
			});
		}
	}
}
