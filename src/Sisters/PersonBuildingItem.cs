/*
 * Pairs a building master id with an amount, converted to and from a dictionary with the int keys
 * "building_m_id" and "amount".
 */
namespace Sisters
{
	[System.Serializable]
	public class PersonBuildingItem : IDLiteBase
	{
		public int building_m_id;
		public int amount;
		public PersonBuildingItem(int building_m_id, int amount)
		{
			this.building_m_id = building_m_id;
			this.amount = amount;
		}
		/// <summary>
		/// Both keys are parsed as int, and Serialize writes them back as int under the same names.
		/// </summary>
		public PersonBuildingItem(System.Collections.Generic.Dictionary<string, object> dict)
		{
			this.building_m_id = this.ParseInt(IDLiteBase.GetItem(dict, "building_m_id"));
			this.amount = this.ParseInt(IDLiteBase.GetItem(dict, "amount"));
		}
		public override string ToString()
		{
			return string.Concat(new object[]
			{
				"PersonBuildingItem(building_m_id=",
				this.building_m_id,
				", amount=",
				this.amount,
				")"
			});
		}
		/// <summary>
		/// amount is not range-checked, so any value read, including zero or a negative one, is
		/// written back unchanged.
		/// </summary>
		public override System.Collections.Generic.Dictionary<string, object> Serialize()
		{
			return new System.Collections.Generic.Dictionary<string, object>
			{
				{
					"building_m_id",
					this.building_m_id
				},
				{
					"amount",
					this.amount
				}
			};
		}
	}
}
