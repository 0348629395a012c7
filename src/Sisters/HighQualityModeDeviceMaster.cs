/*
 * Loads high_quality_mode_device_m, a one-column list of device names, into immutable objects.
 * LoadAll streams them lazily with an optional filter.
 */
using System.Collections.Generic;

namespace Sisters
{
	public class HighQualityModeDeviceMaster
	{
		private const string SELECT_STMT = "SELECT device_name FROM high_quality_mode_device_m";

		public readonly string device_name;

		public HighQualityModeDeviceMaster(string device_name)
		{
			this.device_name = device_name;
		}

		public static IEnumerable<HighQualityModeDeviceMaster> LoadAll(SqliteConnection conn, string whereClause = "")
		{
			// An empty whereClause returns every listed device. Otherwise the condition follows
			// WHERE, for example on device_name.
			string query = whereClause != string.Empty ? SELECT_STMT + " WHERE " + whereClause : SELECT_STMT;
			using(SqliteReader reader = conn.ExecuteQuery(query)) {
				while(reader.Read()) {
					// The single column at ordinal 0 is read as a string and kept exactly as
					// stored.
					yield return new HighQualityModeDeviceMaster(
						reader.GetString(0));
				}
			}
		}

		public override string ToString()
		{
			return "HighQualityModeDeviceMaster(device_name=" + device_name + ")";
		}
	}
}
