/*
 * Callback signature that receives the QueryError of a failed product query.
 */
namespace Jackpot.Billing
{
	public delegate void FailureQueryDelegate(QueryError error);
}
