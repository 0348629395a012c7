/*
 * Mutable record of one breakdown line: a name, a unit amount (from the unitBalance argument), a
 * unit price kept as text, and a total balance.
 */
using DataModelImplements;
using Sisters;

namespace DataModel
{
	public class MoneyBreakDown
	{
		public MoneyBreakDown(string name, int unitBalance, string unitPrice, int totalBalance)
		{
			Name = name;
			UnitAmount = unitBalance;
			UnitPrice = unitPrice;
			TotalBalance = totalBalance;
		}
		public string Name { get; set; }
		public int UnitAmount { get; set; }
		public string UnitPrice { get; set; }
		public int TotalBalance { get; set; }
	}
}
