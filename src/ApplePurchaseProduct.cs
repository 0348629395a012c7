/**
 *  @file   ApplePurchaseProduct.cs
 */

using System;
using System.Linq;
using Jackpot.Billing;
using UnityEngine;
using Sisters;
using DataModel;

/// <summary>
/// Store-product wrapper for iOS, built from a queried store Product and a sale product id. The
/// constructor reads all master data once, and each getter reads from those cached masters, except
/// LimitedRemainingAmount, which reads the shop counters on every call.
/// </summary>
public class ApplePurchaseProduct : PurchaseProduct
{
	readonly AppleProductMaster master;
	readonly ManagedVirtualMoneyMaster managedMaster;
	readonly AppleSaleProductMaster saleManster;
	readonly ItemMaster itemMaster;

	public ApplePurchaseProduct (int saleProductId, Product p) {
		Product = p;
		// The masters are looked up in this order because managedMaster comes from master, and the
		// last step reads VirtualMoneyCategory and RelationalId, which both read managedMaster.
		master = DataModelImplements.G.purchaseMRepos.GetAppleProductMaster(p.Id);
		managedMaster = master.ManagedVirtualMoneyMaster;
		saleManster = DataModelImplements.G.purchaseMRepos.GetAppleSaleProductMasterBySaleProductId(saleProductId);
		itemMaster = GetSecretBoxTicketMasterByManagedVirtualMoney(VirtualMoneyCategory, RelationalId);
	}

	public override string Name {
		get { return master.Name; }
	}

	public override int Amount {
		get { return master.amount; }
	}

	public override string Graphic {
		get { return master.graphic; }
	}

	public override VirtualMoneyCategory VirtualMoneyCategory {
		get { return managedMaster.virtual_money_category; }
	}

	public override int? RelationalId {
		get { return managedMaster.relational_id; }
	}

	public override int SaleProductId {
		get { return saleManster.sale_product_id; }
	}

	public override int PurchaseLimit {
		get { return saleManster.purchase_limit; }
	}

	public override bool IsLimitedSale {
		get { return PurchaseLimit > 0; }
	}

	public override int LimitedRemainingAmount {
		get {
			foreach (var v in DataModelImplements.G.shopService.virtualMoneyCounter) {
                if (v.sale_product_id == SaleProductId) {
					// Remaining stock is the limit minus the amount bought, floored at zero: a
					// limit of 5 with 7 bought gives 0. A sale with no counter entry has nothing
					// bought yet and gets the full limit.
					return Math.Max(PurchaseLimit - v.amount, 0);
				}
			}
			return PurchaseLimit;
		}
	}

	public override bool IsOutOfStock {
		get { return IsLimitedSale && LimitedRemainingAmount == 0; }
	}

	public override DisplayableVirtualMoneyCategory DisplayableCategory {
		get {
			// Money products show as Gem. Other categories show as Goblet only when the
			// constructor found a matching ticket item.
			if (VirtualMoneyCategory == VirtualMoneyCategory.money) {
				return DisplayableVirtualMoneyCategory.Gem;
			}
			if (itemMaster != null) {
				return DisplayableVirtualMoneyCategory.Goblet;
			}
			return DisplayableVirtualMoneyCategory.Unknown;
		}
	}

	public override string Description {
		get { return itemMaster != null ? itemMaster.Description : String.Empty; }
	}
}
