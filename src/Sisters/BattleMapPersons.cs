/*
 * Describes the two sides of a battle result, winner and loser, each as an OtherPerson with an
 * integer rank. The dictionary constructor builds both people from nested dictionaries and parses
 * the two ranks. Serialize writes them back in the same shape, so the four keys match in both
 * directions.
 */
using System;
using System.Collections.Generic;

namespace Sisters
{
	[Serializable]
	public class BattleMapPersons : IDLiteBase
	{
		public OtherPerson winner_person;
		public int winner_rank;
		public OtherPerson loser_person;
		public int loser_rank;

		public BattleMapPersons(OtherPerson winner_person, int winner_rank, OtherPerson loser_person, int loser_rank)
		{
			this.winner_person = winner_person;
			this.winner_rank = winner_rank;
			this.loser_person = loser_person;
			this.loser_rank = loser_rank;
		}

		public BattleMapPersons(Dictionary<string, object> dict)
		{
			this.winner_person = new OtherPerson((Dictionary<string, object>)IDLiteBase.GetItem(dict, "winner_person"));
			this.winner_rank = base.ParseInt(IDLiteBase.GetItem(dict, "winner_rank"));
			this.loser_person = new OtherPerson((Dictionary<string, object>)IDLiteBase.GetItem(dict, "loser_person"));
			this.loser_rank = base.ParseInt(IDLiteBase.GetItem(dict, "loser_rank"));
		}

		public override string ToString()
		{
			return string.Concat(new object[]
			{
				"BattleMapPersons(winner_person=",
				this.winner_person,
				", winner_rank=",
				this.winner_rank,
				", loser_person=",
				this.loser_person,
				", loser_rank=",
				this.loser_rank,
				")"
			});
		}

		/// <summary>
		/// Both person fields are dereferenced to call their Serialize, so neither may be null. The
		/// ranks go out as plain ints.
		/// </summary>
		public override Dictionary<string, object> Serialize()
		{
			return new Dictionary<string, object>
			{
				{
					"winner_person",
					this.winner_person.Serialize()
				},
				{
					"winner_rank",
					this.winner_rank
				},
				{
					"loser_person",
					this.loser_person.Serialize()
				},
				{
					"loser_rank",
					this.loser_rank
				}
			};
		}
	}
}
