namespace Jackpot.Billing
{
	/// <summary>
	/// A product as the store lists it. Price is the plain number as text; FormattedPrice is the
	/// text shown to the player, with its currency.
	/// </summary>
	public class Product
	{
		public Product(string id, string price, string formattedPrice, string currencyCode)
		{
			Id = id;
			Price = price;
			FormattedPrice = formattedPrice;
			CurrencyCode = currencyCode;
		}

		public string Id { get; private set; }

		public string Price { get; private set; }

		public string FormattedPrice { get; private set; }

		public string CurrencyCode { get; private set; }
	}
}
