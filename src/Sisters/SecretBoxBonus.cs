/*
 * Pairs an item id with a quantity and converts them to and from a two-key dictionary, parsing
 * each raw entry with ParseInt. SecretBoxUseResponse holds it as an optional field.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Sisters
{
	[System.Serializable]
	public class SecretBoxBonus : IDLiteBase
	{
		public int item_id;
		public int quantity;
		public SecretBoxBonus(int item_id, int quantity)
		{
			this.item_id = item_id;
			this.quantity = quantity;
		}


		public SecretBoxBonus(Dictionary<string, object> dict) :
			this(ParseInt(GetItem(dict, "item_id")), ParseInt(GetItem(dict, "quantity")))
		{
		}

		public override string ToString()
		{
			return $"SecretBoxBonus(item_id={item_id}, quantity={quantity})";
		}

		public override Dictionary<string, object> Serialize()
		{
			return new Dictionary<string, object>
			{
				{ "item_id", item_id },
				{ "quantity", quantity }
			};
		}
	}
}
