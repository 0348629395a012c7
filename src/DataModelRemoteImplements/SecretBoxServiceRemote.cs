/*
 * Uses a secret box once G.interiorServiceRemote.Save calls back. It posts the box id, the cost
 * type as its integer value and the preAchievedIds as JSON to /secret_box/use, then wraps the
 * reply in a SecretBoxUseResponse.
 */
using System;
using DataModelImplements;
using DataModelRemote;
using Sisters;
using System.Collections.Generic;

namespace DataModelRemoteImplements
{
	public class SecretBoxServiceRemote : ISecretBoxServiceRemote
	{
		public SecretBoxServiceRemote ()
		{
		}
		public void SecretBoxUse (SecretBoxUseRequest request, Action<SecretBoxUseResponse> callback,
			Dictionary<ErrorCode, Action> errorCallback)
		{
			G.interiorServiceRemote.Save(() => {
				var requestParams = new Dictionary<string, string> {
					{"secret_box_m_id", request.SecretBoxMId.ToString()},
					{"cost_type", ((int)request.CostType).ToString()},
					{"objective_ids", MiniJSON.Json.Serialize (request.PreAchievedIds)}
				};
				// An item id is sent only for item cost; for any other cost type ItemMId is not
				// read, even when it is set.
				if (request.CostType == GameElementType.item) {
					requestParams.Add ("item_m_id", request.ItemMId.Value.ToString ());
				}
				G.CallAPI ("/secret_box/use", requestParams,
					(Dictionary<string, object> data) => {
						callback (new Sisters.SecretBoxUseResponse (data));
					}, errorCallback, false, false, true);
			});
		}
	}
}
