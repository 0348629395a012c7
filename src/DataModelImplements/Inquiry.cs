using DataModel;

namespace DataModelImplements
{
	/// <summary>
	/// One inquiry destination as InquiryService builds it.
	/// </summary>
	public class Inquiry : IInquiry
	{
		public string TitleKey { get; set; }

		public string MailAddressKey { get; set; }

		public InquiryType Type { get; set; }
	}
}
