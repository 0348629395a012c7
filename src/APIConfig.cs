/// <summary>
/// Keys this build shares with its API server (the server stand-in uses the same values). They
/// are settings of this build, not of any other server.
/// </summary>
public static class APIConfig
{
	/// <summary>
	/// XML RSA public key; the mask of account create and transfer is encrypted with it (OAEP).
	/// </summary>
	public const string rsaPublicKey = "<RSAKeyValue><Modulus>yyWX6MqKmCToaQyZMBOjSBHZUKL7z5iU/EAd6QtuqEeFyYDl88RfOonyLEnGELJ36vcQ2+IIhmJ8QpPbcEpIDgMO0PIrhMgJQw51N2oASwSOcemW0y3S4gbzMJIr6mSEqRuU5U7i2nV1KoyFCQF1Wc4Zh71q+RAysPK2RCW5mks=</Modulus><Exponent>AQAB</Exponent></RSAKeyValue>";

	/// <summary>
	/// HMAC-SHA1 key of the X-AUTH-SIGNATURE header of every response.
	/// </summary>
	public const string responseCommonKey = "RI38njAriuH0h73BE6kEIigL2gfiJIYt";

	/// <summary>
	/// AES-256 key (32 UTF-8 bytes) of the interior command backup in PlayerPrefs.
	/// </summary>
	public const string interiorCommandKey = "86gEOXWtM29wbBjj1YJVulBIUnVVAoiS";

	/// <summary>
	/// AES-256 key (32 UTF-8 bytes) that opens the Photon app id sent in the sync battle config.
	/// </summary>
	public const string photonAppIDKey = "omomXvyphuzzqFUtxderEOQHM3IFSVUd";

	/// <summary>
	/// PRAGMA key of the master data file.
	/// </summary>
	public const string masterDBKey = "HqYwuON1RypQEFrUaesLrAAyV4nSgVCw";
}
