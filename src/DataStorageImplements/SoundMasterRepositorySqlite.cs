/*
 * Looks up sound-bank rows for an event name on the platform fixed at construction, querying the
 * database on every call.
 */
namespace DataStorageImplements
{
    using System.Collections.Generic;
    using DataStorage;
    using Sisters;

    class SoundMasterRepositorySqlite : ISoundMasterRepository
    {
        private SqliteConnection conn;
        private int platform;

        public SoundMasterRepositorySqlite(SqliteConnection conn, int platform)
        {
            this.conn = conn;
            this.platform = platform;
        }

        public IEnumerable<SoundBankEventMaster> GetSoundBanksByEvent(string e)
        {
            // A null event name becomes empty, and each double quote is doubled so the name stays
            // inside the quoted literal: a"b is sent as "a""b".
            return SoundBankEventMaster.LoadAll(this.conn, string.Format("platform = {0} AND event_name = \"{1}\"", this.platform, (e ?? string.Empty).Replace("\"", "\"\"")));
        }
    }
}
