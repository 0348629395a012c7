/*
 * Wraps the list of another player's buildings, building each OtherBuildingData from the nested
 * dictionaries under "buildings_data" and writing them back through IDLiteBase.SerializeList.
 */
namespace Sisters
{
	[System.Serializable]
	public class OtherCityData : IDLiteBase
	{
		public System.Collections.Generic.List<OtherBuildingData> buildings_data;
		public OtherCityData(System.Collections.Generic.List<OtherBuildingData> buildings_data)
		{
			this.buildings_data = buildings_data;
		}
		public OtherCityData(System.Collections.Generic.Dictionary<string, object> dict)
		{
			// Every list element is cast to Dictionary<string, object>, so an element of any other
			// non-null type throws InvalidCastException.
			this.buildings_data = IDLiteBase.GetList<OtherBuildingData>(dict, "buildings_data", (object o) => new OtherBuildingData((System.Collections.Generic.Dictionary<string, object>)o));
		}
		public override string ToString()
		{
			return "OtherCityData(buildings_data=" + this.buildings_data + ")";
		}
		public override System.Collections.Generic.Dictionary<string, object> Serialize()
		{
			return new System.Collections.Generic.Dictionary<string, object>
			{
				{
					"buildings_data",
					IDLiteBase.SerializeList<OtherBuildingData>(this.buildings_data)
				}
			};
		}
	}
}
