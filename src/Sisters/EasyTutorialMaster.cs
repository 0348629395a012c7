/*
 * Holds the pages of easy_tutorial_m, one object per row, keyed by tutorial category and page
 * number, with the asset bundle and graphic names and a description. LoadAll streams rows lazily
 * with an optional filter. The Description property passes the stored text through
 * Localizer.Translate.
 */
using System.Collections.Generic;

namespace Sisters
{
	public class EasyTutorialMaster
	{
		private const string SELECT_STMT = "SELECT tutorial_category, page_number, asset_bundle, graphic, description FROM easy_tutorial_m";

		public readonly EasyTutorialCategory tutorial_category;
		public readonly int page_number;
		public readonly string asset_bundle;
		public readonly string graphic;
		public readonly string description;

		public EasyTutorialMaster(EasyTutorialCategory tutorial_category, int page_number, string asset_bundle, string graphic, string description)
		{
			this.tutorial_category = tutorial_category;
			this.page_number = page_number;
			this.asset_bundle = asset_bundle;
			this.graphic = graphic;
			this.description = description;
		}

		public static IEnumerable<EasyTutorialMaster> LoadAll(SqliteConnection conn, string whereClause = "")
		{
			// If whereClause is empty, every page of every category is selected. Otherwise the
			// condition is appended after WHERE, for example "tutorial_category = 1".
			string query = whereClause != string.Empty ? SELECT_STMT + " WHERE " + whereClause : SELECT_STMT;
			using(SqliteReader reader = conn.ExecuteQuery(query)) {
				while(reader.Read()) {
					// Column 0 is cast to EasyTutorialCategory without a range check. The three
					// text columns are read in SELECT order, which must stay aligned with the
					// constructor arguments.
					yield return new EasyTutorialMaster(
						(EasyTutorialCategory)reader.GetInt32(0),
						reader.GetInt32(1),
						reader.GetString(2),
						reader.GetString(3),
						reader.GetString(4));
				}
			}
		}

		public override string ToString()
		{
			return "EasyTutorialMaster(tutorial_category=" + tutorial_category + ", page_number=" + page_number + ", asset_bundle=" + asset_bundle + ", graphic=" + graphic + ", description=" + description + ")";
		}

		/// <summary>
		/// Localizer.Translate is called again on every access, because nothing is cached. The raw
		/// description field stays available without translation.
		/// </summary>
		public string Description { get { return Localizer.Translate(description); } }
	}
}
