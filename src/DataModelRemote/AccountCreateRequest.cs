/*
 * Carries the data for an account-creation request. The constructor copies its four arguments into
 * readonly fields, which are set once and not reassigned.
 */
using Sisters;

namespace DataModelRemote
{
	public class AccountCreateRequest
	{
		public readonly string Name;
		public readonly int CivId;
		public readonly int Lang;
		public readonly PersonDataLink DataLink;

		public AccountCreateRequest(string name, int civId, int lang, PersonDataLink dataLink)
		{
			Name = name;
			CivId = civId;
			Lang = lang;
			DataLink = dataLink;
		}
	}
}
