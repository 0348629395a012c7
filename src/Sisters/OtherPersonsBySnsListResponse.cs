/*
 * Carries a list of SnsPerson entries under "sns_person_list", building each entry from its nested
 * dictionary on read and serializing each back through IDLiteBase.SerializeList.
 */
namespace Sisters
{
	[System.Serializable]
	public class OtherPersonsBySnsListResponse : IDLiteBase
	{
		public System.Collections.Generic.List<SnsPerson> sns_person_list;
		public OtherPersonsBySnsListResponse(System.Collections.Generic.List<SnsPerson> sns_person_list)
		{
			this.sns_person_list = sns_person_list;
		}
		public OtherPersonsBySnsListResponse(System.Collections.Generic.Dictionary<string, object> dict)
		{
			// Every element must be a Dictionary<string, object>; the cast throws
			// InvalidCastException for any other non-null type.
			this.sns_person_list = IDLiteBase.GetList<SnsPerson>(dict, "sns_person_list", (object o) => new SnsPerson((System.Collections.Generic.Dictionary<string, object>)o));
		}
		public override string ToString()
		{
			return "OtherPersonsBySnsListResponse(sns_person_list=" + this.sns_person_list + ")";
		}
		public override System.Collections.Generic.Dictionary<string, object> Serialize()
		{
			return new System.Collections.Generic.Dictionary<string, object>
			{
				{
					"sns_person_list",
					IDLiteBase.SerializeList<SnsPerson>(this.sns_person_list)
				}
			};
		}
	}
}
