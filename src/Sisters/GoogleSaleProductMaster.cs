/*
 * Maps google_sale_product_m rows into immutable objects that tie a sale_product_id to a string
 * product_id, with a purchase limit and integer sale_start and sale_end values. LoadAll streams
 * them lazily with an optional filter. GoogleProduct follows product_id to the matching product
 * row.
 */
using System.Collections.Generic;

namespace Sisters
{
	public class GoogleSaleProductMaster
	{
		private const string SELECT_STMT = "SELECT sale_product_id, product_id, purchase_limit, sale_start, sale_end FROM google_sale_product_m";

		public readonly int sale_product_id;
		public readonly string product_id;
		public readonly int purchase_limit;
		public readonly int sale_start;
		public readonly int sale_end;

		public GoogleSaleProductMaster(int sale_product_id, string product_id, int purchase_limit, int sale_start, int sale_end)
		{
			this.sale_product_id = sale_product_id;
			this.product_id = product_id;
			this.purchase_limit = purchase_limit;
			this.sale_start = sale_start;
			this.sale_end = sale_end;
		}

		public static IEnumerable<GoogleSaleProductMaster> LoadAll(SqliteConnection conn, string whereClause = "")
		{
			// If whereClause is left empty, every sale row is returned. Otherwise the text is
			// inserted after WHERE exactly as given.
			string query = whereClause != string.Empty ? SELECT_STMT + " WHERE " + whereClause : SELECT_STMT;
			using(SqliteReader reader = conn.ExecuteQuery(query)) {
				while(reader.Read()) {
					// Column 1 is a string so that it can match product_id in google_product_m.
					// sale_start and sale_end are read as plain Int32 values.
					yield return new GoogleSaleProductMaster(
						reader.GetInt32(0),
						reader.GetString(1),
						reader.GetInt32(2),
						reader.GetInt32(3),
						reader.GetInt32(4));
				}
			}
		}

		public override string ToString()
		{
			return "GoogleSaleProductMaster(sale_product_id=" + sale_product_id + ", product_id=" + product_id + ", purchase_limit=" + purchase_limit + ", sale_start=" + sale_start + ", sale_end=" + sale_end + ")";
		}

		/// <summary>
		/// Looks up through purchaseMRepos.GetGoogleProductMaster by the string product_id on every
		/// access, linking a sale to its product.
		/// </summary>
		public GoogleProductMaster GoogleProduct { get { return DataModelImplements.G.purchaseMRepos.GetGoogleProductMaster(product_id); } }
	}
}
