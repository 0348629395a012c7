/*
 * Carries a message list, an assist list and objective statistics, all as typed lists. Each list
 * is filled by casting every element to Dictionary<string, object> and passing it to the element
 * type's constructor. Serialize turns each list back with SerializeList under the same key.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Sisters
{
	[System.Serializable]
	public class SendBbsMessageResponse : IDLiteBase
	{
		public List<AllianceBbsWithPersonInfo> message_list;
		public List<AllianceBbsAssistInfo> assist_list;
		public List<PersonObjectiveStatistic> objective_statistics;
		public SendBbsMessageResponse(List<AllianceBbsWithPersonInfo> message_list, List<AllianceBbsAssistInfo> assist_list, List<PersonObjectiveStatistic> objective_statistics)
		{
			this.message_list = message_list;
			this.assist_list = assist_list;
			this.objective_statistics = objective_statistics;
		}


		/// <summary>
		/// The three lists are read in the order of the constructor's parameters. Any element that
		/// is not a dictionary makes the cast throw InvalidCastException.
		/// </summary>
		public SendBbsMessageResponse(Dictionary<string, object> dict) :
			this(GetList<AllianceBbsWithPersonInfo>(dict, "message_list", o => new AllianceBbsWithPersonInfo((Dictionary<string, object>)o)), GetList<AllianceBbsAssistInfo>(dict, "assist_list", o => new AllianceBbsAssistInfo((Dictionary<string, object>)o)), GetList<PersonObjectiveStatistic>(dict, "objective_statistics", o => new PersonObjectiveStatistic((Dictionary<string, object>)o)))
		{
		}

		public override string ToString()
		{
			// Each list prints as its type name rather than its elements.
			return $"SendBbsMessageResponse(message_list={message_list}, assist_list={assist_list}, objective_statistics={objective_statistics})";
		}

		public override Dictionary<string, object> Serialize()
		{
			return new Dictionary<string, object>
			{
				{ "message_list", SerializeList(message_list) },
				{ "assist_list", SerializeList(assist_list) },
				{ "objective_statistics", SerializeList(objective_statistics) }
			};
		}
	}
}
