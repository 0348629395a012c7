/*
 * Kinds of HTTP request payload, valued 0 to 4 from Text to Download.
 */
namespace Jackpot.Network
{
	public enum HTTPRequestType
	{
		Text,
		AssetBundle,
		Texture,
		Binary,
		Download
	}
}
