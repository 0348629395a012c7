/*
 * Virtual money balance with total, free and purchased amounts, plus breakdown lists for the free
 * and purchased parts.
 */
using System.Collections.Generic;
using Sisters;

namespace DataModel{
	public interface IVirtualMoneyBalance{
		int TotalVirtualMoney {get;}
		int FreeVirtualMoney {get;}
		int PurchasedVirtualMoney {get;}
		IList<MoneyBreakDown> FreeBreakDowns {get;}
		IList<MoneyBreakDown> PurchasedBreakDowns {get;}
	}

}
