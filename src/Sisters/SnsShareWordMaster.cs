/*
 * Reads sns_share_word_m rows into immutable SnsShareWordMaster objects. The ShareDefaultWord
 * property passes share_default_word through Localizer.Translate.
 */
using System.Collections.Generic;

namespace Sisters
{
    public class SnsShareWordMaster
    {
        private const string SELECT_STMT = "SELECT id, share_type, share_default_word FROM sns_share_word_m";
        public readonly int id;
        public readonly SnsShareType share_type;
        public readonly string share_default_word;

        public SnsShareWordMaster(int id, SnsShareType share_type, string share_default_word)
        {
            this.id = id;
            this.share_type = share_type;
            this.share_default_word = share_default_word;
        }

        public static IEnumerable<SnsShareWordMaster> LoadAll(SqliteConnection conn, string whereClause = "")
        {
            // Only an exactly empty whereClause uses SELECT_STMT; other text is inserted
            // unchanged, so "share_type = 2" gives "... FROM sns_share_word_m WHERE share_type =
            // 2".
            var query = (whereClause != string.Empty)
                      ? "SELECT id, share_type, share_default_word FROM sns_share_word_m WHERE " + whereClause
                      : SELECT_STMT;

            using (var reader = conn.ExecuteQuery(query))
            {
                while (reader.Read())
                {
                    yield return new SnsShareWordMaster(
                        reader.GetInt32(0),
                        (SnsShareType)reader.GetInt32(1),
                        reader.GetString(2)
                    );
                }
            }
        }

        public override string ToString()
        {
            return "SnsShareWordMaster(id=" + id + ", share_type=" + share_type + ", share_default_word=" + share_default_word + ")";
        }

        /// <summary>
        /// Translation happens on each get and is not cached; ToString shows the raw
        /// share_default_word instead.
        /// </summary>
        public string ShareDefaultWord {
            get {
                return Localizer.Translate(this.share_default_word);
            }
        }

    }
}
