/*
 * Wraps a list of deck slots under one key. GetList is given a converter that casts each element
 * to a dictionary and builds a BattleDeckDetail from it, and SerializeList handles the way back.
 */
using System;
using System.Collections.Generic;

namespace Sisters
{
	[Serializable]
	public class BattleDeckDetails : IDLiteBase
	{
		public List<BattleDeckDetail> deck_details;

		/// <summary>
		/// The caller's list is stored by reference, not copied, so later edits to it change this
		/// object.
		/// </summary>
		public BattleDeckDetails(List<BattleDeckDetail> deck_details)
		{
			this.deck_details = deck_details;
		}

		public BattleDeckDetails(Dictionary<string, object> dict)
		{
			this.deck_details = IDLiteBase.GetList<BattleDeckDetail>(dict, "deck_details", new Func<object, BattleDeckDetail>((object o) => new BattleDeckDetail((Dictionary<string, object>)o)));
		}

		public override string ToString()
		{
			return string.Concat(new object[]
			{
				"BattleDeckDetails(deck_details=",
				this.deck_details,
				")"
			});
		}

		public override Dictionary<string, object> Serialize()
		{
			return new Dictionary<string, object>
			{
				{
					"deck_details",
					IDLiteBase.SerializeList<BattleDeckDetail>(this.deck_details)
				}
			};
		}
	}
}
