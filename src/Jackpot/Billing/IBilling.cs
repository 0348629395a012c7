/*
 * Internal billing contract that is disposable and resumable and can execute both QueryContext and
 * PurchaseContext.
 */
using System;

namespace Jackpot.Billing
{
	internal interface IBilling : IDisposable, IContextExecutor<QueryContext>, IContextExecutor<PurchaseContext>
	{
		void Resume();
	}
}
