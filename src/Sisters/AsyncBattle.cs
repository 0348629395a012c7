/*
 * Holds one battle record as plain public fields and converts it to and from a string-keyed
 * dictionary. The dictionary constructor reads the same seven keys that Serialize writes, so a
 * record that is serialized and then parsed again comes back with the same field values. The enum
 * travels as its integer value.
 */
using System;
using System.Collections.Generic;

namespace Sisters
{
	[Serializable]
	public class AsyncBattle : IDLiteBase
	{
		public long id;
		public int offense_person_id;
		public int defense_person_id;
		/// <summary>
		/// Null stays null through Serialize, because boxing an empty long? gives a null reference,
		/// not a number.
		/// </summary>
		public long? finished_at;
		public BattleFinishReason finished_reason;
		public int map_id;
		public long favorite_deck_id;

		public AsyncBattle(long id, int offense_person_id, int defense_person_id, long? finished_at, BattleFinishReason finished_reason, int map_id, long favorite_deck_id)
		{
			this.id = id;
			this.offense_person_id = offense_person_id;
			this.defense_person_id = defense_person_id;
			this.finished_at = finished_at;
			this.finished_reason = finished_reason;
			this.map_id = map_id;
			this.favorite_deck_id = favorite_deck_id;
		}

		public AsyncBattle(Dictionary<string, object> dict)
		{
			this.id = base.ParseLong(IDLiteBase.GetItem(dict, "id"));
			this.offense_person_id = base.ParseInt(IDLiteBase.GetItem(dict, "offense_person_id"));
			this.defense_person_id = base.ParseInt(IDLiteBase.GetItem(dict, "defense_person_id"));
			this.finished_at = base.ParseNullableLong(IDLiteBase.GetItem(dict, "finished_at"));
			// Casting an int to the enum does not check that the number is a defined member, so an
			// unknown reason in the data is kept as a raw value and does not fail here.
			this.finished_reason = (BattleFinishReason)(base.ParseInt(IDLiteBase.GetItem(dict, "finished_reason")));
			this.map_id = base.ParseInt(IDLiteBase.GetItem(dict, "map_id"));
			this.favorite_deck_id = base.ParseLong(IDLiteBase.GetItem(dict, "favorite_deck_id"));
		}

		/// <summary>
		/// string.Concat treats a null element as empty, so an unset finished_at prints as
		/// "finished_at=, finished_reason=".
		/// </summary>
		public override string ToString()
		{
			return string.Concat(new object[]
			{
				"AsyncBattle(id=",
				this.id,
				", offense_person_id=",
				this.offense_person_id,
				", defense_person_id=",
				this.defense_person_id,
				", finished_at=",
				this.finished_at,
				", finished_reason=",
				this.finished_reason,
				", map_id=",
				this.map_id,
				", favorite_deck_id=",
				this.favorite_deck_id,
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
					"offense_person_id",
					this.offense_person_id
				},
				{
					"defense_person_id",
					this.defense_person_id
				},
				{
					"finished_at",
					this.finished_at
				},
				{
					"finished_reason",
					(int)this.finished_reason
				},
				{
					"map_id",
					this.map_id
				},
				{
					"favorite_deck_id",
					this.favorite_deck_id
				}
			};
		}
	}
}
