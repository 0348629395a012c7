/*
 * Contract and request object for using a secret box. The request names the box, the cost type, an
 * optional item id and the preAchievedIds list.
 */
using System;
using System.Collections.Generic;
using Sisters;
using DataModel;

namespace DataModelRemote
{
	public interface ISecretBoxServiceRemote
	{
		void SecretBoxUse(SecretBoxUseRequest request, Action<SecretBoxUseResponse> callback,
			Dictionary<ErrorCode, Action> errorCallback);
	}

	public class SecretBoxUseRequest
	{
		public readonly int SecretBoxMId;
		public readonly GameElementType CostType;
		/// <summary>
		/// Must have a value when CostType is item, because the implementation then reads
		/// ItemMId.Value, which throws on null.
		/// </summary>
		public readonly int? ItemMId;
		public readonly List<int> PreAchievedIds;
		public SecretBoxUseRequest(int secretBoxMId, GameElementType costType, int? itemMId, List<int> preAchievedIds)
		{
			SecretBoxMId = secretBoxMId;
			CostType = costType;
			ItemMId = itemMId;
			PreAchievedIds = preAchievedIds;
		}

	}
}
