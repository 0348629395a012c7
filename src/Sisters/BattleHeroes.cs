/*
 * Wraps a list of BattleHero under the key heroes. Each element is built from its nested
 * dictionary through GetList, and the list is written back through SerializeList.
 */
using System;
using System.Collections.Generic;

namespace Sisters
{
	[Serializable]
	public class BattleHeroes : IDLiteBase
	{
		public List<BattleHero> heroes;

		public BattleHeroes(List<BattleHero> heroes)
		{
			this.heroes = heroes;
		}

		public BattleHeroes(Dictionary<string, object> dict)
		{
			this.heroes = IDLiteBase.GetList<BattleHero>(dict, "heroes", new Func<object, BattleHero>((object o) => new BattleHero((Dictionary<string, object>)o)));
		}

		/// <summary>
		/// A List's ToString returns its type name, so this string shows no hero values.
		/// </summary>
		public override string ToString()
		{
			return string.Concat(new object[]
			{
				"BattleHeroes(heroes=",
				this.heroes,
				")"
			});
		}

		public override Dictionary<string, object> Serialize()
		{
			return new Dictionary<string, object>
			{
				{
					"heroes",
					IDLiteBase.SerializeList<BattleHero>(this.heroes)
				}
			};
		}
	}
}
