/*
 * Loads event_easy_tutorial_m rows, each one page of an event tutorial identified by tutorial_id
 * and page_number, into immutable objects. LoadAll yields them lazily from the connection with an
 * optional condition. Only the description is exposed in translated form.
 */
using System.Collections.Generic;

namespace Sisters
{
	public class EventEasyTutorialMaster
	{
		private const string SELECT_STMT = "SELECT tutorial_id, page_number, asset_bundle, graphic, title, description FROM event_easy_tutorial_m";

		public readonly int tutorial_id;
		public readonly int page_number;
		public readonly string asset_bundle;
		public readonly string graphic;
		public readonly string title;
		public readonly string description;

		public EventEasyTutorialMaster(int tutorial_id, int page_number, string asset_bundle, string graphic, string title, string description)
		{
			this.tutorial_id = tutorial_id;
			this.page_number = page_number;
			this.asset_bundle = asset_bundle;
			this.graphic = graphic;
			this.title = title;
			this.description = description;
		}

		public static IEnumerable<EventEasyTutorialMaster> LoadAll(SqliteConnection conn, string whereClause = "")
		{
			// The default empty string gives the unfiltered SELECT. Any other value is placed
			// after " WHERE " as given.
			string query = whereClause != string.Empty ? SELECT_STMT + " WHERE " + whereClause : SELECT_STMT;
			using(SqliteReader reader = conn.ExecuteQuery(query)) {
				while(reader.Read()) {
					// Ordinals 0 to 5 match the six columns of SELECT_STMT in order. Inserting a
					// column there shifts every later index.
					yield return new EventEasyTutorialMaster(
						reader.GetInt32(0),
						reader.GetInt32(1),
						reader.GetString(2),
						reader.GetString(3),
						reader.GetString(4),
						reader.GetString(5));
				}
			}
		}

		public override string ToString()
		{
			return "EventEasyTutorialMaster(tutorial_id=" + tutorial_id + ", page_number=" + page_number + ", asset_bundle=" + asset_bundle + ", graphic=" + graphic + ", title=" + title + ", description=" + description + ")";
		}

		/// <summary>
		/// Only description goes through Localizer.Translate, on every read. Callers that want the
		/// title get the title field unchanged.
		/// </summary>
		public string Description { get { return Localizer.Translate(description); } }
	}
}
