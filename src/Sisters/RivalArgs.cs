/*
 * Describes a rival: the other player, their heroes, decks and technology ids, a resource reward,
 * and an alliance that may be absent. It converts to and from a string-keyed dictionary with
 * matching keys. RestoreBattleResponse and RivalInfoResponse both embed it.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Sisters
{
	[System.Serializable]
	public class RivalArgs : IDLiteBase
	{
		public OtherPerson person;
		public List<PersonHero> heroes;
		public List<PersonBattleDeck> decks;
		/// <summary>
		/// These are plain ints, so Serialize inserts this list directly instead of through
		/// SerializeList.
		/// </summary>
		public List<int> technologies;
		public ResourceSet async_resource_reward;
		/// <summary>
		/// This is the only optional field: a null dictionary entry gives null here, and null is
		/// written back. person and async_resource_reward, by contrast, are built without a test
		/// and dereferenced in Serialize, so they must be non-null.
		/// </summary>
		public OtherAlliance alliance;
		public RivalArgs(OtherPerson person, List<PersonHero> heroes, List<PersonBattleDeck> decks, List<int> technologies, ResourceSet async_resource_reward, OtherAlliance alliance)
		{
			this.person = person;
			this.heroes = heroes;
			this.decks = decks;
			this.technologies = technologies;
			this.async_resource_reward = async_resource_reward;
			this.alliance = alliance;
		}


		/// <summary>
		/// A present alliance entry that is not a dictionary throws InvalidCastException at the
		/// cast.
		/// </summary>
		public RivalArgs(Dictionary<string, object> dict) :
			this(new OtherPerson((Dictionary<string, object>)GetItem(dict, "person")), GetList<PersonHero>(dict, "heroes", o => new PersonHero((Dictionary<string, object>)o)), GetList<PersonBattleDeck>(dict, "decks", o => new PersonBattleDeck((Dictionary<string, object>)o)), GetList<int>(dict, "technologies", o => ParseInt(o)), new ResourceSet((Dictionary<string, object>)GetItem(dict, "async_resource_reward")), (GetItem(dict, "alliance") == null ? null :new OtherAlliance((Dictionary<string, object>)GetItem(dict, "alliance"))))
		{
		}

		public override string ToString()
		{
			return $"RivalArgs(person={person}, heroes={heroes}, decks={decks}, technologies={technologies}, async_resource_reward={async_resource_reward}, alliance={alliance})";
		}

		public override Dictionary<string, object> Serialize()
		{
			return new Dictionary<string, object>
			{
				{ "person", person.Serialize() },
				{ "heroes", SerializeList(heroes) },
				{ "decks", SerializeList(decks) },
				{ "technologies", technologies },
				{ "async_resource_reward", async_resource_reward.Serialize() },
				{ "alliance", alliance == null ? null : alliance.Serialize() }
			};
		}
	}
}
