namespace Jackpot.Billing
{
	/// <summary>
	/// A product query: the query request hands over the product ids (or fails), the store lists
	/// them, and the success or failure callback gets the result.
	/// </summary>
	public class QueryContext : Context
	{
		internal QueryRequestDelegate QueryRequest { get; private set; }

		internal SuccessQueryDelegate Success { get; private set; }

		internal FailureQueryDelegate Failure { get; private set; }

		public QueryContext OnQueryRequest(QueryRequestDelegate queryRequest)
		{
			QueryRequest = queryRequest;
			return this;
		}

		public QueryContext OnSuccess(SuccessQueryDelegate success)
		{
			Success = success;
			return this;
		}

		public QueryContext OnFailure(FailureQueryDelegate failure)
		{
			Failure = failure;
			return this;
		}

		public override void Execute()
		{
			BillingService.Instance.Execute(this);
		}

		internal void Fail(QueryError error)
		{
			if (Failure != null) {
				Failure(error);
			}
		}
	}
}
