/*
 * Holds one shop tab's ShopType value, set once at construction; ShopService builds its tab list
 * from these.
 */
using System;
using DataModel;
using Sisters;

namespace DataModelImplements
{
    public class ShopType : IShopType
    {
        public ShopType(Sisters.ShopType shopTypeId)
        {
            Type = shopTypeId;
        }

        #region IShopType implementation

        public Sisters.ShopType Type { get; private set; }

        #endregion


    }
}
