/*
 * Holds one friend entry: the other person, an sns_id, an optional alliance, two counters and
 * created_at. Data moves to and from the dictionary form under six shared keys. IsSnsFriend sits
 * outside that form and changes only through SetIsSnsFriend.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Sisters
{
	[Serializable]
	public class FriendWithPersonInfo : IDLiteBase
	{
		public OtherPerson person;
		public String sns_id;
		public OtherAlliance alliance;
		public Int32 explored_amount;
		public Int32 explore_amount;
		public Int64 created_at;
		
		public FriendWithPersonInfo(OtherPerson person, String sns_id, OtherAlliance alliance, Int32 explored_amount, Int32 explore_amount, Int64 created_at)
		{
			this.person = person;
			this.sns_id = sns_id;
			this.alliance = alliance;
			this.explored_amount = explored_amount;
			this.explore_amount = explore_amount;
			this.created_at = created_at;
		}
		
		public FriendWithPersonInfo(Dictionary<String, object> dict)
		{
			// person is wrapped without a null check, and Serialize calls person.Serialize()
			// without one too, so this entry is required.
			this.person = new OtherPerson((Dictionary<String, object>)GetItem(dict, "person"));
			// Read through ParseNullableString rather than the ParseString used for hash in
			// GetMasterVersionResponse. Whatever it returns, null included, Serialize writes back
			// unchanged.
			this.sns_id = ParseNullableString(GetItem(dict, "sns_id"));
			// The first GetItem call tests for null and the second supplies the dictionary. When
			// the entry is null, alliance stays null.
			this.alliance = (GetItem(dict, "alliance") == null) ? null : new OtherAlliance((Dictionary<String, object>)GetItem(dict, "alliance"));
			this.explored_amount = ParseInt(GetItem(dict, "explored_amount"));
			this.explore_amount = ParseInt(GetItem(dict, "explore_amount"));
			this.created_at = ParseLong(GetItem(dict, "created_at"));
		}
		
		public override string ToString()
		{
			return "FriendWithPersonInfo(person=" + person + ", sns_id=" + sns_id + ", alliance=" + alliance + ", explored_amount=" + explored_amount + ", explore_amount=" + explore_amount + ", created_at=" + created_at + ")";
		}
		
		public override Dictionary<String, object> Serialize()
		{
			// IsSnsFriend is left out, so a round trip through Serialize and the dictionary
			// constructor gives a new object whose IsSnsFriend is false.
			return new Dictionary<String, object>() {
				{ "person", person.Serialize() },
				{ "sns_id", sns_id },
				{ "alliance", (alliance == null) ? null : alliance.Serialize() },
				{ "explored_amount", explored_amount },
				{ "explore_amount", explore_amount },
				{ "created_at", created_at }
			};
		}

	  /// <summary>
	  /// These are read-only views of public fields. explored_amount, explore_amount and created_at
	  /// have no property and are reached only through the fields.
	  /// </summary>
	  public string SnsID {
	    get { return sns_id; }
	  }

	  public OtherPerson Person {
	    get { return person; }
	  }

	  public OtherAlliance Alliance {
	    get { return alliance; }
	  }
		
		/// <summary>
		/// Neither constructor sets this, so it starts false. It has a private setter, so
		/// SetIsSnsFriend is the only way to change it from outside.
		/// </summary>
		public bool IsSnsFriend { get; private set; }

		public void SetIsSnsFriend(bool b)
		{
			this.IsSnsFriend = b;
		}
	}
}
