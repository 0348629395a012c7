/*
 * Looks up one direct-help master row by filtering on the help type's integer value, taking the
 * first match or the default when none exists.
 */
using System.Linq;
using DataStorage;
using Sisters;

namespace DataModel
{
	public class DirectHelpMasterRepositorySqlite : IDirectHelpMasterRepository
	{
		SqliteConnection conn;

		public DirectHelpMasterRepositorySqlite(SqliteConnection conn)
		{
			this.conn = conn;
		}
		
		public DirectHelpMaster GetMaster(DirectHelpType type)
		{
			return DirectHelpMaster.LoadAll(conn, "help_type = " + (int)type).FirstOrDefault();
		}
	}
}
