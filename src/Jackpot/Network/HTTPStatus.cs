namespace Jackpot.Network
{
	/// <summary>
	/// HTTP status codes. A request that got no reply at all (no connection) has status 0, and one
	/// that ran out of time has RequestTimeout.
	/// </summary>
	public enum HTTPStatus
	{
		OK = 200,
		Created = 201,
		Accepted = 202,
		NoContent = 204,
		MovedPermanently = 301,
		Found = 302,
		NotModified = 304,
		BadRequest = 400,
		Unauthorized = 401,
		Forbidden = 403,
		NotFound = 404,
		MethodNotAllowed = 405,
		RequestTimeout = 408,
		Conflict = 409,
		InternalServerError = 500,
		BadGateway = 502,
		ServiceUnavailable = 503,
		GatewayTimeout = 504
	}
}
