/*
 * Fetches login news and information entries and marks them as read through G.CallAPI. Categories
 * and news types are sent as integers and ids as decimal strings. Handlers either wrap the
 * response data or just invoke the callback, without a null check.
 */
using System;
using System.Collections.Generic;
using DataModelRemote;
using Sisters;
using MiniJSON;
using DataModelImplements;


namespace DataModelRemoteImplements
{
	public class NewsServiceRemote : INewsServiceRemote
	{
		public NewsServiceRemote()
		{
		}

		public void LoginNewsGetAll(Action<LoginNewsGetAllResponse> callback)
		{
			var param = new Dictionary<string, string>();

			G.CallAPI(
				"/login_news/get_all",
				param,
				(Dictionary<string, object> data) =>
				{
					callback(new LoginNewsGetAllResponse(data));
				}
			);
		}

		public void InformationGetAll(Action<InformationGetAllResponse> callback)
		{
			var param = new Dictionary<string, string>();

			G.CallAPI(
				"/information/get_all",
				param,
				(Dictionary<string, object> data) =>
				{
					callback(new InformationGetAllResponse(data));
				}
			);
		}

		public void InformationGetNextPage(
			InformationCategory category,
			Int64 informationFromId,
			Action<InformationGetNextPageResponse> callback
		)
		{
			// The next page is selected by category and the id to continue from; both are always
			// sent.
			var param = new Dictionary<string, string>();
			param.Add("information_category", ((Int32)category).ToString());
			param.Add("information_from_id", informationFromId.ToString());

			G.CallAPI(
				"/information/get_next_page",
				param,
				(Dictionary<string, object> data) =>
				{
					callback(new InformationGetNextPageResponse(data));
				}
			);
		}

		public void InformationRead(
			InformationCategory category,
			IList<Int64> operationNewsIds,
			Int64? informationFromId,
			Action callback
		)
		{
			var param = new Dictionary<string, string>();
			param.Add("information_category", ((Int32)category).ToString());

			// informationFromId、operationNewsIds は運営お知らせのInformationでRead
			if (operationNewsIds != null && operationNewsIds.Count > 0) 
			{
				// The id list is sent only when it is non-empty, for example [4,9]; a null or
				// empty list leaves the key out.
				param.Add("operation_news_ids", Json.Serialize(operationNewsIds));
			}
			// The from-id is sent only when present and positive. Null, 0 or a negative value
			// omits it, so the request can carry only the category.
			if (informationFromId != null) 
			{
				if ( informationFromId.HasValue && informationFromId.Value > 0 ) 
				{
					param.Add("information_from_id", informationFromId.Value.ToString());
				}
			}

			G.CallAPI(
				"/information/read",
				param,
				(Dictionary<string, object> data) =>
				{
					callback();
				}
			);
		}

		public void InfomationMaintenanceNewsRead(
			Int64 operation_news_id,
			OperationMaintenanceNewsType news_type,
			Action callback
		)
		{
			var param = new Dictionary<string, string>();
			// Both values are always sent; the news type goes as its integer value.
			param.Add( "operation_news_id", operation_news_id.ToString() );
			param.Add( "news_type", ((int)news_type).ToString() );


			G.CallAPI(
				"/information/maintenance_news_read",
				param,
				(Dictionary<string, object> data) =>
				{
					callback();
				}
			);
		}

	}
}
