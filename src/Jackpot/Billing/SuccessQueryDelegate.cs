/*
 * Success callback that receives the list of Products a query returned.
 */
using System.Collections.Generic;

namespace Jackpot.Billing
{
	public delegate void SuccessQueryDelegate(List<Product> products);
}
