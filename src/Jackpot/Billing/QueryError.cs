/*
 * Describes why a product query failed as a private kind plus a message, with one Is… property per
 * kind. Only StillPurchasing and InvalidOperation are built here, and StillPurchasing always
 * carries the same message.
 */
namespace Jackpot.Billing
{
	/// <summary>
	/// Why a product query did not give the products.
	/// </summary>
	public class QueryError
	{
		private enum ErrorKind
		{
			MaintenanceAppServer,
			StillPurchasing,
			InvalidOperation,
			FailedOnPlatformRequest,
			FailedOnQueryRequest
		}

		/// <summary>
		/// Set once in the constructor, and every Is… property compares against it, so exactly one
		/// of them is true.
		/// </summary>
		private readonly ErrorKind kind;

		private QueryError(ErrorKind kind, string message)
		{
			this.kind = kind;
			Message = message;
		}

		public string Message { get; private set; }

		public bool IsMaintenaceAppServer {
			get { return kind == ErrorKind.MaintenanceAppServer; }
		}

		public bool IsStillPurchasing {
			get { return kind == ErrorKind.StillPurchasing; }
		}

		public bool IsInvalidOperation {
			get { return kind == ErrorKind.InvalidOperation; }
		}

		public bool IsFailedOnPlatformRequest {
			get { return kind == ErrorKind.FailedOnPlatformRequest; }
		}

		public bool IsFailedOnQueryRequest {
			get { return kind == ErrorKind.FailedOnQueryRequest; }
		}

		internal static QueryError StillPurchasing()
		{
			return new QueryError(ErrorKind.StillPurchasing, "Another query is still running.");
		}

		internal static QueryError InvalidOperation(string message)
		{
			return new QueryError(ErrorKind.InvalidOperation, message);
		}

		/// <summary>
		/// For a second query this gives QueryError(StillPurchasing: Another query is still
		/// running.).
		/// </summary>
		public override string ToString()
		{
			return string.Format("QueryError({0}: {1})", kind, Message);
		}
	}
}
