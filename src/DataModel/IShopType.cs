/*
 * Wraps a single ShopType value that describes one kind of shop.
 */
using System;
using Sisters;



namespace DataModel
{
	public interface IShopType
	{
		ShopType Type {get;}
	}
}
