/*
 * Loads share-word rows once at construction and answers lookups by id from that array, returning
 * null for an unknown id. The stored connection is not used afterwards.
 */
using DataStorage;
using Sisters;
using System.Linq;
public class SnsShareWordMasterRepositorySqlite : ISnsShareWordMasterRepository
{
    private SqliteConnection conn;
    private SnsShareWordMaster[] snsShareWordMasters;

    public SnsShareWordMasterRepositorySqlite(SqliteConnection conn)
    {
        this.conn = conn;
        var masters = SnsShareWordMaster.LoadAll(conn, string.Empty);
        this.snsShareWordMasters = masters.ToArray();
    }

    public SnsShareWordMaster GetSnsShareWordMaster(int id)
    {
        return this.snsShareWordMasters.FirstOrDefault(t => t.id == id);
    }
}
