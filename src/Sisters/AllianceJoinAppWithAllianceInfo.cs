/*
 * Pairs a target alliance with the time an application was sent, converts both to and from a
 * dictionary and exposes them through read-only properties. The alliance is required: it is built
 * without a null check and serialized with a direct Serialize call.
 */
using System.Collections.Generic;

namespace Sisters
{
	[System.Serializable]
	public class AllianceJoinAppWithAllianceInfo : IDLiteBase
	{
		public OtherAlliance alliance;

		public long sent_at;

		public AllianceJoinAppWithAllianceInfo(OtherAlliance alliance, long sent_at)
		{
			this.alliance = alliance;
			this.sent_at = sent_at;
		}

		public AllianceJoinAppWithAllianceInfo(Dictionary<string, object> dict)
		{
			this.alliance = new OtherAlliance((Dictionary<string, object>)IDLiteBase.GetItem(dict, "alliance"));
			this.sent_at = IDLiteBase.ParseLong(IDLiteBase.GetItem(dict, "sent_at"));
		}

		public override string ToString()
		{
			return "AllianceJoinAppWithAllianceInfo(" + string.Concat(new object[]
			{
				"alliance=",
				this.alliance,
				", sent_at=",
				this.sent_at,
				")"
			});
		}

		public override Dictionary<string, object> Serialize()
		{
			return new Dictionary<string, object>
			{
				{
					"alliance",
					this.alliance.Serialize()
				},
				{
					"sent_at",
					this.sent_at
				}
			};
		}

		/// <summary>
		/// The property returns the field's reference, so the public field and the property always
		/// agree.
		/// </summary>
		public OtherAlliance TargetAlliance
		{
			get
			{
				return this.alliance;
			}
		}

		public long SentAt
		{
			get
			{
				return this.sent_at;
			}
		}
	}
}
