namespace Jackpot.Billing
{
	/// <summary>
	/// The game server's answer to a purchased request. The values are those of the server's
	/// result codes, which callers cast to this enum.
	/// </summary>
	public enum PurchasedResponseKind
	{
		ProcessedSuccessfully = 0,
		AlreadyProcessed = 1,
		InvalidParam = 10,
		InvalidReceipt = 11,
		FailedToConnectToAppStore = 12,
		InvalidProductId = 13,
		ReceiptOutOfDate = 14,
		UnexpectedValidationError = 19,
		ContentDeliverFailed = 30
	}
}
