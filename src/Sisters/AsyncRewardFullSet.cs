/*
 * Groups experience, alliance points and a resource bundle into one reward. The two nested parts
 * are parsed through their own dictionary constructors and written back through their own
 * Serialize. The integer sits between them at the same level, so the dictionary holds two nested
 * maps and one plain number.
 */
using System;
using System.Collections.Generic;

namespace Sisters
{
	[Serializable]
	public class AsyncRewardFullSet : IDLiteBase
	{
		public AsyncRewardExpSet exp_set;
		public int alliance_point;
		public ResourceSet resource_set;

		public AsyncRewardFullSet(AsyncRewardExpSet exp_set, int alliance_point, ResourceSet resource_set)
		{
			this.exp_set = exp_set;
			this.alliance_point = alliance_point;
			this.resource_set = resource_set;
		}

		public AsyncRewardFullSet(Dictionary<string, object> dict)
		{
			this.exp_set = new AsyncRewardExpSet((Dictionary<string, object>)IDLiteBase.GetItem(dict, "exp_set"));
			this.alliance_point = base.ParseInt(IDLiteBase.GetItem(dict, "alliance_point"));
			this.resource_set = new ResourceSet((Dictionary<string, object>)IDLiteBase.GetItem(dict, "resource_set"));
		}

		public override string ToString()
		{
			return string.Concat(new object[]
			{
				"AsyncRewardFullSet(exp_set=",
				this.exp_set,
				", alliance_point=",
				this.alliance_point,
				", resource_set=",
				this.resource_set,
				")"
			});
		}

		/// <summary>
		/// exp_set and resource_set must both be non-null here, because each is dereferenced.
		/// </summary>
		public override Dictionary<string, object> Serialize()
		{
			return new Dictionary<string, object>
			{
				{
					"exp_set",
					this.exp_set.Serialize()
				},
				{
					"alliance_point",
					this.alliance_point
				},
				{
					"resource_set",
					this.resource_set.Serialize()
				}
			};
		}
	}
}
