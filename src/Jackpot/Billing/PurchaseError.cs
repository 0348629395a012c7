/*
 * Wraps one private error kind together with a product id and a message, and callers test the kind
 * through the Is… properties. Not every kind has such a property. Instances come only from the
 * static factories: the FailedOnPurchasedRequest pair is public and the rest are internal. Each
 * factory fixes the kind, and some also fix the message.
 */
namespace Jackpot.Billing
{
	/// <summary>
	/// Why a purchase did not end in success, with the product concerned.
	/// </summary>
	public class PurchaseError
	{
		/// <summary>
		/// Kinds without an Is… property, such as FailedOnReQuery or InvalidOperation, show up only
		/// in ToString, which prints the kind's name.
		/// </summary>
		private enum ErrorKind
		{
			BillingNotSupported,
			FailedOnPrePurchase,
			DeferredOnPlatformPurchase,
			FailedOnPlatformPurchase,
			Cancelled,
			FailedOnPurchasedRequest,
			MaintenanceAppServer,
			FailedOnPlatformFinishPurchase,
			FailedOnReQuery,
			FailedOnRefreshReceipt,
			InvalidOperation
		}

		private readonly ErrorKind kind;

		private PurchaseError(ErrorKind kind, string productId, string message)
		{
			this.kind = kind;
			ProductId = productId;
			Message = message;
		}

		public string ProductId { get; private set; }

		public string Message { get; private set; }

		/// <summary>
		/// The server's answer, for a failed purchased request that got one.
		/// </summary>
		public PurchasedResponseKind? PurchasedResponseKind { get; private set; }

		public bool IsBillingNotSupported {
			get { return kind == ErrorKind.BillingNotSupported; }
		}

		public bool IsCancelled {
			get { return kind == ErrorKind.Cancelled; }
		}

		public bool IsDeferredOnPlatformPurchase {
			get { return kind == ErrorKind.DeferredOnPlatformPurchase; }
		}

		public bool IsFailedOnPurchasedRequest {
			get { return kind == ErrorKind.FailedOnPurchasedRequest; }
		}

		public bool IsMaintenanceAppServer {
			get { return kind == ErrorKind.MaintenanceAppServer; }
		}

		public bool IsFailedOnRefreshReceipt {
			get { return kind == ErrorKind.FailedOnRefreshReceipt; }
		}

		public static PurchaseError FailedOnPurchasedRequest(string productId, string message)
		{
			return new PurchaseError(ErrorKind.FailedOnPurchasedRequest, productId, message);
		}

		/// <summary>
		/// Builds through the two-argument overload and then sets PurchasedResponseKind, which that
		/// overload leaves null.
		/// </summary>
		public static PurchaseError FailedOnPurchasedRequest(string productId, string message, PurchasedResponseKind responseKind)
		{
			var error = FailedOnPurchasedRequest(productId, message);
			error.PurchasedResponseKind = responseKind;
			return error;
		}

		internal static PurchaseError BillingNotSupported(string productId, string message)
		{
			return new PurchaseError(ErrorKind.BillingNotSupported, productId, message);
		}

		internal static PurchaseError InvalidOperation(string productId, string message)
		{
			return new PurchaseError(ErrorKind.InvalidOperation, productId, message);
		}

		/// <summary>
		/// This factory and the two below supply a fixed message, so only the product id varies.
		/// </summary>
		internal static PurchaseError Cancelled(string productId)
		{
			return new PurchaseError(ErrorKind.Cancelled, productId, "The purchase was cancelled.");
		}

		internal static PurchaseError FailedOnReQuery(string productId)
		{
			return new PurchaseError(ErrorKind.FailedOnReQuery, productId, "The store no longer lists the product.");
		}

		internal static PurchaseError FailedOnRefreshReceipt(string productId)
		{
			return new PurchaseError(ErrorKind.FailedOnRefreshReceipt, productId, "The receipt refresh was cancelled.");
		}

		/// <summary>
		/// For a cancel of product gem_pack this gives PurchaseError(Cancelled, gem_pack: The
		/// purchase was cancelled.).
		/// </summary>
		public override string ToString()
		{
			return string.Format("PurchaseError({0}, {1}: {2})", kind, ProductId, Message);
		}
	}
}
