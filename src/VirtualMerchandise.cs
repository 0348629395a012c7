/*
 * Adapts a shop commodity to the merchandise interface, requiring a shop type and showing the
 * commodity's cost as its price. GetItem resolves an item master only for a single item-type
 * commodity, and returns null for packs and other element types.
 */
using System;
using DataModel;

public class VirtualMerchandise : IMerchandise
{
    public IShopCommodity product;

    private readonly IShopType type;

    public VirtualMerchandise(IShopType type, IShopCommodity commodity)
    {
        // Unlike the physical variant, a null type is refused, so Category always receives a type.
        if (type == null)
        {
            throw new Exception("virtual merchandise must have an IShopType");
        }
        this.type = type;
        product = commodity;
    }

    public string Name
    {
        get { return product.Name; }
    }

    public string Price
    {
        get { return product.Cost.ToString(); }
    }

    public string Graphic
    {
        get { return product.Graphic; }
    }

    public IShopType ShopType
    {
        get { return type; }
    }

    public global::ShopBase.CategoryType Category
    {
        get { return ShopBase.CastToCategoryType(type); }
    }

    public Sisters.ItemMaster GetItem()
    {
        // A commodity with Packs set yields no single item.
        if (product.Packs != null)
        {
            return null;
        }
        if (product.CategoryId != Sisters.GameElementType.item)
        {
            return null;
        }
        // The commodity id of an item-type commodity is used as the item master id.
        var id = product.CommodityId.Value;
        return Model.Instance.D.ItemService.GetItemMasterById(id);
    }
}
