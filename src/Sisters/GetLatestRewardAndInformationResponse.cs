/*
 * Carries four integer counters and an optional maintenance notice in the dictionary form. Each
 * counter is parsed with ParseInt and written back as an int. maintenance_news is wrapped only
 * when its entry is non-null; otherwise it stays null in the object and is written as null by
 * Serialize.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Sisters
{
	[Serializable]
	public class GetLatestRewardAndInformationResponse : IDLiteBase
	{
		/// <summary>
		/// Counters come straight from ParseInt, and nothing here clamps them, so zero or negative
		/// values pass through unchanged.
		/// </summary>
		public Int32 unopened_reward_count;
		public Int32 unread_information_count;
		public OperationMaintenanceNews maintenance_news;
		public Int32 alliance_bbs_count;
		public Int32 alliance_activity_count;
		
		public GetLatestRewardAndInformationResponse(Int32 unopened_reward_count, Int32 unread_information_count, OperationMaintenanceNews maintenance_news, Int32 alliance_bbs_count, Int32 alliance_activity_count)
		{
			this.unopened_reward_count = unopened_reward_count;
			this.unread_information_count = unread_information_count;
			this.maintenance_news = maintenance_news;
			this.alliance_bbs_count = alliance_bbs_count;
			this.alliance_activity_count = alliance_activity_count;
		}
		
		public GetLatestRewardAndInformationResponse(Dictionary<String, object> dict)
		{
			this.unopened_reward_count = ParseInt(GetItem(dict, "unopened_reward_count"));
			this.unread_information_count = ParseInt(GetItem(dict, "unread_information_count"));
			// The first GetItem call tests for null and the second supplies the dictionary. With a
			// null entry, no OperationMaintenanceNews is built.
			this.maintenance_news = (GetItem(dict, "maintenance_news") == null) ? null : new OperationMaintenanceNews((Dictionary<String, object>)GetItem(dict, "maintenance_news"));
			this.alliance_bbs_count = ParseInt(GetItem(dict, "alliance_bbs_count"));
			this.alliance_activity_count = ParseInt(GetItem(dict, "alliance_activity_count"));
		}
		
		public override string ToString()
		{
			// A null maintenance_news prints as empty text after its label.
			return "GetLatestRewardAndInformationResponse(unopened_reward_count=" + unopened_reward_count + ", unread_information_count=" + unread_information_count + ", maintenance_news=" + maintenance_news + ", alliance_bbs_count=" + alliance_bbs_count + ", alliance_activity_count=" + alliance_activity_count + ")";
		}
		
		public override Dictionary<String, object> Serialize()
		{
			// Each key name must equal the one read in the constructor. For example, renaming
			// alliance_bbs_count on one side only would leave the constructor reading a key that
			// Serialize no longer writes.
			return new Dictionary<String, object>() {
				{ "unopened_reward_count", unopened_reward_count },
				{ "unread_information_count", unread_information_count },
				{ "maintenance_news", (maintenance_news == null) ? null : maintenance_news.Serialize() },
				{ "alliance_bbs_count", alliance_bbs_count },
				{ "alliance_activity_count", alliance_activity_count }
			};
		}
	  }
}
