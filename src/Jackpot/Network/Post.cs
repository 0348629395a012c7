namespace Jackpot.Network
{
	/// <summary>
	/// Form POST: the fields given with AddBody are sent url-encoded.
	/// </summary>
	public class Post : HTTPRequest
	{
		public Post(string url)
			: base(url, HTTPMethod.Post, HTTPRequestType.Text)
		{
		}
	}
}
