namespace Jackpot.Billing
{
	/// <summary>
	/// A purchase the store made and that is not finished yet. Apple purchases carry a receipt and
	/// a transaction id; Google purchases carry the signed purchase data and its signature.
	/// </summary>
	public class PurchasedProduct
	{
		public PurchasedProduct(string id, string transactionId, string receipt, string signedData, string signature)
		{
			Id = id;
			TransactionId = transactionId;
			Receipt = receipt;
			SignedData = signedData;
			Signature = signature;
		}

		public string Id { get; private set; }

		public string TransactionId { get; private set; }

		public string Receipt { get; private set; }

		public string SignedData { get; private set; }

		public string Signature { get; private set; }

		/// <summary>
		/// How many receipt refreshes were already asked for this purchase.
		/// </summary>
		public int RetryRefreshReceiptCount { get; internal set; }
	}
}
