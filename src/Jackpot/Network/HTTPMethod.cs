namespace Jackpot.Network
{
	/// <summary>
	/// The HTTP verb of a request.
	/// </summary>
	public enum HTTPMethod
	{
		Get,
		Post,
		Put
	}
}
