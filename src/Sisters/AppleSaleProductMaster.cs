/*
 * Holds sale entries from apple_sale_product_m: a sale id, the string product_id it refers to, a
 * purchase_limit and a sale_start/sale_end pair. LoadAll streams immutable objects from the table.
 * AppleProduct resolves product_id back to the matching AppleProductMaster through purchaseMRepos.
 */
using System.Collections.Generic;
using DataModel;

namespace Sisters
{
	public class AppleSaleProductMaster
	{
		private const string SELECT_STMT =
            "SELECT sale_product_id, product_id, purchase_limit, sale_start, sale_end" +
			" FROM apple_sale_product_m";

		public readonly int sale_product_id;
		/// <summary>
		/// String key matching AppleProductMaster.product_id; the link is resolved only when
		/// AppleProduct is read.
		/// </summary>
		public readonly string product_id;
		public readonly int purchase_limit;
		/// <summary>
		/// sale_start and sale_end are stored as read; nothing here checks that the sale window is
		/// ordered or current.
		/// </summary>
		public readonly int sale_start;
		public readonly int sale_end;

		public AppleSaleProductMaster(int sale_product_id, string product_id, int purchase_limit, int sale_start, int sale_end)
		{
			this.sale_product_id = sale_product_id;
			this.product_id = product_id;
			this.purchase_limit = purchase_limit;
			this.sale_start = sale_start;
			this.sale_end = sale_end;
		}

		public static IEnumerable<AppleSaleProductMaster> LoadAll(SqliteConnection conn, string whereClause="")
        {
			string query;
			if(whereClause != string.Empty)
				query = "SELECT sale_product_id, product_id, purchase_limit, sale_start, sale_end" +
					" FROM apple_sale_product_m" + " WHERE " + whereClause;
			else
				query = SELECT_STMT;
			using(SqliteReader reader = conn.ExecuteQuery(query)) {
				while(reader.Read()) {
					yield return new AppleSaleProductMaster(
						sale_product_id: reader.GetInt32(0),
						product_id: reader.GetString(1),
						purchase_limit: reader.GetInt32(2),
						sale_start: reader.GetInt32(3),
						sale_end: reader.GetInt32(4)
                        );
				}
			}
		}

		public override string ToString()
		{
			return "AppleSaleProductMaster(sale_product_id=" +
				sale_product_id +
				 ", " + "product_id=" +
				product_id +
				 ", " + "purchase_limit=" +
				purchase_limit +
				 ", " + "sale_start=" +
				sale_start +
				 ", " + "sale_end=" +
				sale_end +
				")";
		}

		/// <summary>
		/// Each get repeats the repository lookup by product_id.
		/// </summary>
		public AppleProductMaster AppleProduct
		{ 
			get { return DataModelImplements.G.purchaseMRepos.GetAppleProductMaster(product_id); }
		}
	}
}
