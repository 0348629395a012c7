/*
 * Describes one assist entry with an id, a GameElementType, an optional amount and an optional
 * assisted person. The enum travels as an int in dictionary form, cast on read and on write. Both
 * amount and assisted_person may be null.
 */
using System.Collections.Generic;

namespace Sisters
{
	[System.Serializable]
	public class AllianceBbsAssistInfo : IDLiteBase
	{
		public long id;

		public GameElementType game_element_type;

		/// <summary>
		/// Read with ParseNullableInt; Serialize boxes a null amount to null rather than 0.
		/// </summary>
		public int? amount;

		public OtherPerson assisted_person;

		public AllianceBbsAssistInfo(long id, GameElementType game_element_type, int? amount, OtherPerson assisted_person)
		{
			this.id = id;
			this.game_element_type = game_element_type;
			this.amount = amount;
			this.assisted_person = assisted_person;
		}

		public AllianceBbsAssistInfo(Dictionary<string, object> dict)
		{
			this.id = IDLiteBase.ParseLong(IDLiteBase.GetItem(dict, "id"));
			// The int is cast to the enum without a range check, so an unknown number is kept as
			// an unnamed enum value and written back as the same int.
			this.game_element_type = (GameElementType)IDLiteBase.ParseInt(IDLiteBase.GetItem(dict, "game_element_type"));
			this.amount = IDLiteBase.ParseNullableInt(IDLiteBase.GetItem(dict, "amount"));
			this.assisted_person = ((IDLiteBase.GetItem(dict, "assisted_person") != null) ? new OtherPerson((Dictionary<string, object>)IDLiteBase.GetItem(dict, "assisted_person")) : null);
		}

		public override string ToString()
		{
			return "AllianceBbsAssistInfo(" + string.Concat(new object[]
			{
				"id=",
				this.id,
				", game_element_type=",
				this.game_element_type,
				", amount=",
				this.amount,
				", assisted_person=",
				this.assisted_person,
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
					"game_element_type",
					(int)this.game_element_type
				},
				{
					"amount",
					this.amount
				},
				{
					"assisted_person",
					(this.assisted_person != null) ? this.assisted_person.Serialize() : null
				}
			};
		}
	}
}
