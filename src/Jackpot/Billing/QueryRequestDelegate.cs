/*
 * Query hook whose handler passes a string list to startQuery or a QueryError to failQuery.
 */
using System;
using System.Collections.Generic;

namespace Jackpot.Billing
{
	public delegate void QueryRequestDelegate(Action<List<string>> startQuery, Action<QueryError> failQuery);
}
