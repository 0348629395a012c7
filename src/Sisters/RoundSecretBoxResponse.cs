/*
 * Carries a list of PersonHero objects. Each is built from a dictionary element on read and
 * written back through SerializeList under the person_heroes key.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Sisters
{
	[System.Serializable]
	public class RoundSecretBoxResponse : IDLiteBase
	{
		public List<PersonHero> person_heroes;
		public RoundSecretBoxResponse(List<PersonHero> person_heroes)
		{
			this.person_heroes = person_heroes;
		}


		public RoundSecretBoxResponse(Dictionary<string, object> dict) :
			this(GetList<PersonHero>(dict, "person_heroes", o => new PersonHero((Dictionary<string, object>)o)))
		{
		}

		public override string ToString()
		{
			// The list prints as its type name, not its heroes.
			return $"RoundSecretBoxResponse(person_heroes={person_heroes})";
		}

		public override Dictionary<string, object> Serialize()
		{
			return new Dictionary<string, object>
			{
				{ "person_heroes", SerializeList(person_heroes) }
			};
		}
	}
}
