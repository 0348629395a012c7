/*
 * Loads every NG-word row into memory once and checks text against them with a case-insensitive
 * substring match.
 */
using Sisters;
using DataStorage;
using System.Linq;

//======================================================
// NgWordMasterリポジトリSqliteクラス
//======================================================
public class NgWordMasterRepositorySqlite : INgWordMasterRepository
{
    private NgWordMaster[] ngWordMasters;
    
    // コンストラクタ
    public NgWordMasterRepositorySqlite(SqliteConnection conn)
    {
        this.ngWordMasters = NgWordMaster.LoadAll(conn, string.Empty).ToArray();
    }

    public NgWordMaster[] NgWordMasters {
        get { return this.ngWordMasters; }
    }

    // NGワードの含有有無を返す
    public bool Contains(string word)
    {
        foreach (var ngWordMaster in ngWordMasters) {
            // Lowercases both sides on every pass, so an entry bad matches BadWord; the loop stops
            // at the first hit.
            if (word.ToLower().Contains(ngWordMaster.word.ToLower())) return true;
        }
        return false;
    }
}
