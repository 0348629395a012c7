/*
 * Represents one alliance board post with its author, message, activity and two timestamps,
 * converted to and from a dictionary. The author is required: it has no null check on read and
 * gets a direct Serialize call on write. activity_id is an AllianceActivity enum stored as an int
 * in dictionary form.
 */
using System.Collections.Generic;

namespace Sisters
{
	[System.Serializable]
	public class AllianceBbsWithPersonInfo : IDLiteBase
	{
		public long id;

		public OtherPerson person;

		public string message;

		public AllianceActivity activity_id;

		/// <summary>
		/// sent_at and updated_at are longs read with ParseLong and written back unchanged; this
		/// class does not fix their unit.
		/// </summary>
		public long sent_at;

		public long updated_at;

		public AllianceBbsWithPersonInfo(long id, OtherPerson person, string message, AllianceActivity activity_id, long sent_at, long updated_at)
		{
			this.id = id;
			this.person = person;
			this.message = message;
			this.activity_id = activity_id;
			this.sent_at = sent_at;
			this.updated_at = updated_at;
		}

		public AllianceBbsWithPersonInfo(Dictionary<string, object> dict)
		{
			this.id = IDLiteBase.ParseLong(IDLiteBase.GetItem(dict, "id"));
			this.person = new OtherPerson((Dictionary<string, object>)IDLiteBase.GetItem(dict, "person"));
			this.message = IDLiteBase.ParseString(IDLiteBase.GetItem(dict, "message"));
			// An unchecked cast: an int with no matching AllianceActivity member is kept and
			// serialized back as that same int.
			this.activity_id = (AllianceActivity)IDLiteBase.ParseInt(IDLiteBase.GetItem(dict, "activity_id"));
			this.sent_at = IDLiteBase.ParseLong(IDLiteBase.GetItem(dict, "sent_at"));
			this.updated_at = IDLiteBase.ParseLong(IDLiteBase.GetItem(dict, "updated_at"));
		}

		public override string ToString()
		{
			return "AllianceBbsWithPersonInfo(" + string.Concat(new object[]
			{
				"id=",
				this.id,
				", person=",
				this.person,
				", message=",
				this.message,
				", activity_id=",
				this.activity_id,
				", sent_at=",
				this.sent_at,
				", updated_at=",
				this.updated_at,
				")"
			});
		}

		public override Dictionary<string, object> Serialize()
		{
			return new Dictionary<string, object>
			{
				{
					"id",
					this.id
				},
				{
					"person",
					this.person.Serialize()
				},
				{
					"message",
					this.message
				},
				{
					"activity_id",
					(int)this.activity_id
				},
				{
					"sent_at",
					this.sent_at
				},
				{
					"updated_at",
					this.updated_at
				}
			};
		}
	}
}
