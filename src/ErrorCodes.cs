/// <summary>
/// Client-side error codes shown in the fatal error dialog, beside the HTTP ones of
/// APIServerConnection (10001 timeout, 10002 no connection) and the master setup (10004).
/// </summary>
public static class ErrorCodes
{
	/// <summary>
	/// The master data file could not be downloaded.
	/// </summary>
	public const int DB_DOWNLOAD = 10003;
}
