/*
 * Wraps a list of soldier losses under the key decrease_soldier_list, parsing each element from
 * its own dictionary through GetList and writing the list back through SerializeList. It holds the
 * same element type as decrease_soldiers in AsyncStartResponse but under a different key, so the
 * two dictionaries are not interchangeable.
 */
using System;
using System.Collections.Generic;

namespace Sisters
{
	[Serializable]
	public class BattleDecreaseSoldiers : IDLiteBase
	{
		public List<BattleDecreaseSoldier> decrease_soldier_list;

		public BattleDecreaseSoldiers(List<BattleDecreaseSoldier> decrease_soldier_list)
		{
			this.decrease_soldier_list = decrease_soldier_list;
		}

		public BattleDecreaseSoldiers(Dictionary<string, object> dict)
		{
			this.decrease_soldier_list = IDLiteBase.GetList<BattleDecreaseSoldier>(dict, "decrease_soldier_list", new Func<object, BattleDecreaseSoldier>((object o) => new BattleDecreaseSoldier((Dictionary<string, object>)o)));
		}

		public override string ToString()
		{
			return string.Concat(new object[]
			{
				"BattleDecreaseSoldiers(decrease_soldier_list=",
				this.decrease_soldier_list,
				")"
			});
		}

		public override Dictionary<string, object> Serialize()
		{
			return new Dictionary<string, object>
			{
				{
					"decrease_soldier_list",
					IDLiteBase.SerializeList<BattleDecreaseSoldier>(this.decrease_soldier_list)
				}
			};
		}
	}
}
