/*
 * Holds four integer experience amounts and converts them to and from a flat dictionary whose keys
 * match the field names. It is nested inside AsyncRewardFullSet, whose constructor and Serialize
 * call this type's dictionary constructor and Serialize.
 */
using System;
using System.Collections.Generic;

namespace Sisters
{
	[Serializable]
	public class AsyncRewardExpSet : IDLiteBase
	{
		public int player;
		public int civilization;
		public int alliance;
		public int hero;

		public AsyncRewardExpSet(int player, int civilization, int alliance, int hero)
		{
			this.player = player;
			this.civilization = civilization;
			this.alliance = alliance;
			this.hero = hero;
		}

		public AsyncRewardExpSet(Dictionary<string, object> dict)
		{
			this.player = base.ParseInt(IDLiteBase.GetItem(dict, "player"));
			this.civilization = base.ParseInt(IDLiteBase.GetItem(dict, "civilization"));
			this.alliance = base.ParseInt(IDLiteBase.GetItem(dict, "alliance"));
			this.hero = base.ParseInt(IDLiteBase.GetItem(dict, "hero"));
		}

		public override string ToString()
		{
			return string.Concat(new object[]
			{
				"AsyncRewardExpSet(player=",
				this.player,
				", civilization=",
				this.civilization,
				", alliance=",
				this.alliance,
				", hero=",
				this.hero,
				")"
			});
		}

		/// <summary>
		/// The values go out as boxed ints, so a reader of this dictionary sees the same numbers
		/// the dictionary constructor parsed. For example, hero=120 comes back out as 120.
		/// </summary>
		public override Dictionary<string, object> Serialize()
		{
			return new Dictionary<string, object>
			{
				{
					"player",
					this.player
				},
				{
					"civilization",
					this.civilization
				},
				{
					"alliance",
					this.alliance
				},
				{
					"hero",
					this.hero
				}
			};
		}
	}
}
