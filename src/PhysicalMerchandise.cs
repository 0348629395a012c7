/*
 * Adapts a purchasable product to the shop's merchandise interface. Name, price, graphic, sale id
 * and displayable category pass straight through from the wrapped product, and the tab category is
 * derived from the shop type. The constructor rejects a point-tab shop type. GetItem resolves an
 * item master only for item-category products.
 */
using System;
using UnityEngine;

using DataModel;

public class PhysicalMerchandise : IMerchandise
{
    public IPurchaseProduct product;

    private IShopType type;

    public PhysicalMerchandise(IShopType type, PurchaseProduct product)
    {
        // A null type is let through here, unlike the virtual variant; only a non-null type whose
        // Type is point is refused.
        if (type != null && type.Type == Sisters.ShopType.point)
        {
            throw new Exception("physical merchandise will never be categorized to 'point' tab");
        }
        this.type = type;
        this.product = product;
    }

    public string Graphic
    {
        get { return product.Graphic; }
    }

    public global::ShopBase.CategoryType Category
    {
        get { return ShopBase.CastToCategoryType(type); }
    }

    public string Price
    {
        get { return product.Price; }
    }

    public string Name
    {
        get { return product.Name; }
    }

    public int SaleProductId
    {
        get { return product.SaleProductId; }
    }

    public IShopType ShopType
    {
        get { return type; }
    }

    public DisplayableVirtualMoneyCategory DisplayableCategory
    {
        get { return product.DisplayableCategory; }
    }

    public Sisters.ItemMaster GetItem()
    {
        // Products of any other virtual money category have no single item to show, so null is
        // returned.
        if (product.VirtualMoneyCategory != Sisters.VirtualMoneyCategory.item)
        {
            return null;
        }
        // Only reached for item products, whose related id is used as the item master id.
        var id = product.RelationalId.Value;
        return Model.Instance.D.ItemService.GetItemMasterById(id);
    }
}
