/*
 * Loads top_message_m rows into immutable records. Each message gets a category, a priority, a
 * view count, a custom tips kind with its limit, and a description that Description passes through
 * Localizer.Translate.
 */
using System.Collections.Generic;

namespace Sisters
{
	public class TopMessageMaster
	{
		private const string SELECT_STMT = "SELECT id, message_category, message_priority, view_count, custom_tips, custom_tips_limit, description FROM top_message_m";

		public readonly int id;
		public readonly TopMessageCategory message_category;
		public readonly int message_priority;
		public readonly int view_count;
		public readonly TopMessageCustomTips custom_tips;
		public readonly int custom_tips_limit;
		public readonly string description;

		public TopMessageMaster(int id, TopMessageCategory message_category, int message_priority, int view_count, TopMessageCustomTips custom_tips, int custom_tips_limit, string description)
		{
			this.id = id;
			this.message_category = message_category;
			this.message_priority = message_priority;
			this.view_count = view_count;
			this.custom_tips = custom_tips;
			this.custom_tips_limit = custom_tips_limit;
			this.description = description;
		}

		/// <summary>
		/// Lazy iteration; an empty whereClause loads every message. Nothing here sorts by
		/// message_priority, so rows arrive in whatever order the database returns them.
		/// </summary>
		public static IEnumerable<TopMessageMaster> LoadAll(SqliteConnection conn, string whereClause = "")
		{
			string query = whereClause != string.Empty ? SELECT_STMT + " WHERE " + whereClause : SELECT_STMT;
			using(SqliteReader reader = conn.ExecuteQuery(query)) {
				while(reader.Read()) {
					// The two enum columns, message_category and custom_tips, are cast from
					// integers without validation; description is read as a string at index 6.
					yield return new TopMessageMaster(
						reader.GetInt32(0),
						(TopMessageCategory)reader.GetInt32(1),
						reader.GetInt32(2),
						reader.GetInt32(3),
						(TopMessageCustomTips)reader.GetInt32(4),
						reader.GetInt32(5),
						reader.GetString(6));
				}
			}
		}

		public override string ToString()
		{
			return "TopMessageMaster(id=" + id + ", message_category=" + message_category + ", message_priority=" + message_priority + ", view_count=" + view_count + ", custom_tips=" + custom_tips + ", custom_tips_limit=" + custom_tips_limit + ", description=" + description + ")";
		}

		/// <summary>
		/// Translated on each read; the description field holds the untranslated text.
		/// </summary>
		public string Description { get { return Localizer.Translate(description); } }
	}
}
