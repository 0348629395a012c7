/*
 * Declares news calls: fetching login news and information, paging one category from a long id,
 * and marking items read.
 */
using Sisters;
using System;
using System.Collections.Generic;

namespace DataModelRemote
{
    public interface INewsServiceRemote
    {
		void LoginNewsGetAll(Action<LoginNewsGetAllResponse> callback);
		void InformationGetAll(Action<InformationGetAllResponse> callback);
		void InformationGetNextPage(InformationCategory category, long informationFromId, Action<InformationGetNextPageResponse> callback);
		/// <summary>
		/// informationFromId is a nullable long here but not in InformationGetNextPage, so a read
		/// can omit the starting id.
		/// </summary>
		void InformationRead(InformationCategory category, IList<long> operationNewsIds, long? informationFromId, Action callback);
		void InfomationMaintenanceNewsRead(long operation_news_id, OperationMaintenanceNewsType news_type, Action callback);
    }
}
