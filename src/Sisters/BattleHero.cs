/*
 * Pairs a hero id with a level and copies both ints to and from a dictionary whose keys match the
 * field names. BattleHeroes builds its list from these.
 */
using System;
using System.Collections.Generic;

namespace Sisters
{
	[Serializable]
	public class BattleHero : IDLiteBase
	{
		public int hero_m_id;
		public int level;

		public BattleHero(int hero_m_id, int level)
		{
			this.hero_m_id = hero_m_id;
			this.level = level;
		}

		public BattleHero(Dictionary<string, object> dict)
		{
			this.hero_m_id = base.ParseInt(IDLiteBase.GetItem(dict, "hero_m_id"));
			this.level = base.ParseInt(IDLiteBase.GetItem(dict, "level"));
		}

		public override string ToString()
		{
			return string.Concat(new object[]
			{
				"BattleHero(hero_m_id=",
				this.hero_m_id,
				", level=",
				this.level,
				")"
			});
		}

		/// <summary>
		/// The dictionary holds boxed ints that the dictionary constructor can read back.
		/// </summary>
		public override Dictionary<string, object> Serialize()
		{
			return new Dictionary<string, object>
			{
				{
					"hero_m_id",
					this.hero_m_id
				},
				{
					"level",
					this.level
				}
			};
		}
	}
}
