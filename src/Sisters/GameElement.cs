/*
 * Holds a typed element id and an amount, converting them to and from the dictionary form with the
 * type written as its integer value.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Sisters
{
	[Serializable]
	public class GameElement : IDLiteBase
	{
		public GameElementType game_element_type;
		public Int32 element_m_id;
		public Int32 amount;
		
		public GameElement(GameElementType game_element_type, Int32 element_m_id, Int32 amount)
		{
			this.game_element_type = game_element_type;
			this.element_m_id = element_m_id;
			this.amount = amount;
		}
		
		public GameElement(Dictionary<String, object> dict)
		{
			// The integer is cast without a check, so a number with no matching GameElementType
			// member is kept as that raw value.
			this.game_element_type = (GameElementType)ParseInt(GetItem(dict, "game_element_type"));
			this.element_m_id = ParseInt(GetItem(dict, "element_m_id"));
			this.amount = ParseInt(GetItem(dict, "amount"));
		}
		
		public override string ToString()
		{
			return "GameElement(game_element_type=" + game_element_type + ", element_m_id=" + element_m_id + ", amount=" + amount + ")";
		}
		
		public override Dictionary<String, object> Serialize()
		{
			// The enum is written as an int so ParseInt and the cast in the constructor read it
			// back. For example, a member with underlying value 2 is written as 2 and cast back to
			// that same member.
			return new Dictionary<String, object>() {
				{ "game_element_type", (int)game_element_type },
				{ "element_m_id", element_m_id },
				{ "amount", amount }
			};
		}
	  }
}
