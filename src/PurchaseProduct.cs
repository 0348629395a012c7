/**
 *  @file   PurchaseProduct.cs
 */
using System;
using System.Collections.Generic;
using DataModel;
using Jackpot.Billing;
using Sisters;

/// <summary>
/// Base for the store-specific product wrappers. Price and ID come from the store Product that the
/// subclass constructor sets, and subclasses supply the rest from master data.
/// </summary>
public abstract class PurchaseProduct : IPurchaseProduct
{
	protected PurchaseProduct() {
	}

	abstract public int SaleProductId { get; }
	abstract public VirtualMoneyCategory VirtualMoneyCategory { get; }
	abstract public int? RelationalId { get; }
	abstract public DisplayableVirtualMoneyCategory DisplayableCategory { get; }

	public string ID {
		get { return Product.Id; }
	}
	abstract public string Name { get; }
	public string Price {
		get { return Product.FormattedPrice; }
	}
	public int PriceValue {
		// The raw Price must be a whole-number string for int.Parse: "120" gives 120.
		get { return int.Parse(Product.Price); }
	}
	abstract public string Description { get; }
	abstract public int Amount { get; }
	abstract public string Graphic { get; }
	abstract public int PurchaseLimit { get; }
	abstract public bool IsLimitedSale { get; }
	abstract public int LimitedRemainingAmount { get; }
	abstract public bool IsOutOfStock { get; }
	private Product product;
    public Product Product {
        get { return product; }
        protected set {
            product = value;
        }
    }

	protected ItemMaster GetSecretBoxTicketMasterByManagedVirtualMoney(VirtualMoneyCategory category, int? relationalId) {
		// Money never maps to a ticket item. Otherwise, the first active ticket-paid secret box
		// whose ticket masters list an item_m_id equal to relationalId returns that item, and
		// relationalId must then have a value. If a ticket box has no ticket master list, the
		// search stops with null instead of trying later boxes.
		if (category == VirtualMoneyCategory.money) return null;
		foreach (var secretBox in DataModelImplements.G.secretBoxService.GetActiveSecretBoxes()) {
			if (secretBox.PayType == SecretBoxPayType.Ticket) {
				IEnumerable<SecretBoxTicketMaster> list = DataModelImplements.G.secretboxMRepos.GetSecretBoxTicketMasters(secretBox.ID);
				if (list == null) return null;
				foreach (var master in list) {
					if (master.item_m_id == relationalId.Value) {
						return DataModelImplements.G.itemMRepos.GetItemMaster(master.item_m_id);
					}
				}
			}
		}
		return null;
	}
}
