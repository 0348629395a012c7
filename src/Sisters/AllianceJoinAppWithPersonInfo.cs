/*
 * Matches the alliance-keyed join application class but holds an OtherPerson instead, together
 * with its sent_at time and read-only properties over the public fields.
 */
using System.Collections.Generic;

namespace Sisters
{
	[System.Serializable]
	public class AllianceJoinAppWithPersonInfo : IDLiteBase
	{
		public OtherPerson person;

		public long sent_at;

		public AllianceJoinAppWithPersonInfo(OtherPerson person, long sent_at)
		{
			this.person = person;
			this.sent_at = sent_at;
		}

		public AllianceJoinAppWithPersonInfo(Dictionary<string, object> dict)
		{
			// There is no null test here, so a missing entry reaches the OtherPerson constructor
			// as null, and a null person makes Serialize throw.
			this.person = new OtherPerson((Dictionary<string, object>)IDLiteBase.GetItem(dict, "person"));
			this.sent_at = IDLiteBase.ParseLong(IDLiteBase.GetItem(dict, "sent_at"));
		}

		public override string ToString()
		{
			return "AllianceJoinAppWithPersonInfo(" + string.Concat(new object[]
			{
				"person=",
				this.person,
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
					"person",
					this.person.Serialize()
				},
				{
					"sent_at",
					this.sent_at
				}
			};
		}

		/// <summary>
		/// Sender and SentAt only read the fields; any change has to go through the public fields.
		/// </summary>
		public OtherPerson Sender
		{
			get
			{
				return this.person;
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
