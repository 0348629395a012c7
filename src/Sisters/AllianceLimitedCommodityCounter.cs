/*
 * Records one counter row with an alliance id, a last reset date, a shop commodity id and an
 * amount, all held as ints. Values are parsed with ParseInt on read and boxed back under the same
 * keys by Serialize. Instances appear as list elements in AccountLoginResponse.
 */
using System.Collections.Generic;

namespace Sisters
{
	[System.Serializable]
	public class AllianceLimitedCommodityCounter : IDLiteBase
	{
		public int alliance_id;

		/// <summary>
		/// Stored as a plain int; this class does not define how the date is encoded.
		/// </summary>
		public int last_reset_date;

		public int shop_commodity_m_id;

		/// <summary>
		/// No bounds are applied: whatever int the dictionary yields is stored and serialized back.
		/// </summary>
		public int amount;

		public AllianceLimitedCommodityCounter(int alliance_id, int last_reset_date, int shop_commodity_m_id, int amount)
		{
			this.alliance_id = alliance_id;
			this.last_reset_date = last_reset_date;
			this.shop_commodity_m_id = shop_commodity_m_id;
			this.amount = amount;
		}

		public AllianceLimitedCommodityCounter(Dictionary<string, object> dict)
		{
			this.alliance_id = IDLiteBase.ParseInt(IDLiteBase.GetItem(dict, "alliance_id"));
			this.last_reset_date = IDLiteBase.ParseInt(IDLiteBase.GetItem(dict, "last_reset_date"));
			this.shop_commodity_m_id = IDLiteBase.ParseInt(IDLiteBase.GetItem(dict, "shop_commodity_m_id"));
			this.amount = IDLiteBase.ParseInt(IDLiteBase.GetItem(dict, "amount"));
		}

		public override string ToString()
		{
			return "AllianceLimitedCommodityCounter(" + string.Concat(new object[]
			{
				"alliance_id=",
				this.alliance_id,
				", last_reset_date=",
				this.last_reset_date,
				", shop_commodity_m_id=",
				this.shop_commodity_m_id,
				", amount=",
				this.amount,
				")"
			});
		}

		public override Dictionary<string, object> Serialize()
		{
			return new Dictionary<string, object>
			{
				{
					"alliance_id",
					this.alliance_id
				},
				{
					"last_reset_date",
					this.last_reset_date
				},
				{
					"shop_commodity_m_id",
					this.shop_commodity_m_id
				},
				{
					"amount",
					this.amount
				}
			};
		}
	}
}
