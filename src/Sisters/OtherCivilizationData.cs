/*
 * Two serializable types. OtherCivilizationAgeData pairs a civilization master id with an age and
 * answers DataModel.IOtherCivilization from those two fields. OtherCivilizationData holds a list
 * of them under "civilizations_age_data". The list type builds each element from a nested
 * dictionary through IDLiteBase.GetList and writes them back through SerializeList, so each
 * element's own constructor and Serialize define the per-entry keys.
 */
namespace Sisters
{
	[System.Serializable]
	public class OtherCivilizationAgeData : IDLiteBase, DataModel.IOtherCivilization
	{
		public int civilization_m_id;
		public int age;
		public OtherCivilizationAgeData(int civilization_m_id, int age)
		{
			this.civilization_m_id = civilization_m_id;
			this.age = age;
		}
		/// <summary>
		/// Reads only the two keys that Serialize writes; any other keys in the dictionary are not
		/// read.
		/// </summary>
		public OtherCivilizationAgeData(System.Collections.Generic.Dictionary<string, object> dict)
		{
			this.civilization_m_id = this.ParseInt(IDLiteBase.GetItem(dict, "civilization_m_id"));
			this.age = this.ParseInt(IDLiteBase.GetItem(dict, "age"));
		}
		public override string ToString()
		{
			return string.Concat(new object[]
			{
				"OtherCivilizationAgeData(civilization_m_id=",
				this.civilization_m_id,
				", age=",
				this.age,
				")"
			});
		}
		public override System.Collections.Generic.Dictionary<string, object> Serialize()
		{
			return new System.Collections.Generic.Dictionary<string, object>
			{
				{
					"civilization_m_id",
					this.civilization_m_id
				},
				{
					"age",
					this.age
				}
			};
		}

		public int CivilizationId { get { return this.civilization_m_id; } }
		public int Age { get { return this.age; } }
	}

	[System.Serializable]
	public class OtherCivilizationData : IDLiteBase
	{
		public System.Collections.Generic.List<OtherCivilizationAgeData> civilizations_age_data;
		public OtherCivilizationData(System.Collections.Generic.List<OtherCivilizationAgeData> civilizations_age_data)
		{
			this.civilizations_age_data = civilizations_age_data;
		}
		public OtherCivilizationData(System.Collections.Generic.Dictionary<string, object> dict)
		{
			// The lambda casts each element to a nested dictionary and hands it to
			// OtherCivilizationAgeData's dictionary constructor.
			this.civilizations_age_data = IDLiteBase.GetList<OtherCivilizationAgeData>(dict, "civilizations_age_data", (object o) => new OtherCivilizationAgeData((System.Collections.Generic.Dictionary<string, object>)o));
		}
		public override string ToString()
		{
			// Concatenating the list calls List's own ToString, which yields its type name rather
			// than the entries.
			return "OtherCivilizationData(civilizations_age_data=" + this.civilizations_age_data + ")";
		}
		public override System.Collections.Generic.Dictionary<string, object> Serialize()
		{
			return new System.Collections.Generic.Dictionary<string, object>
			{
				{
					"civilizations_age_data",
					IDLiteBase.SerializeList<OtherCivilizationAgeData>(this.civilizations_age_data)
				}
			};
		}
	}
}
