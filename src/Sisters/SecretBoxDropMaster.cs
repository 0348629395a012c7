/*
 * Maps secret_box_drop_m rows to immutable SecretBoxDropMaster objects of four integers. LoadAll
 * yields one object per row and reads nothing until enumeration starts.
 */
using System.Collections.Generic;

namespace Sisters
{
    public class SecretBoxDropMaster
    {
        /// <summary>
        /// The column order here fixes the ordinals 0 to 3 used in LoadAll. The filtered query
        /// repeats the same list, so both must change together.
        /// </summary>
        private const string SELECT_STMT = "SELECT secret_box_m_id, hero_m_id, sort, weighting FROM secret_box_drop_m";
        public readonly int secret_box_m_id;
        public readonly int hero_m_id;
        public readonly int sort;
        public readonly int weighting;

        public SecretBoxDropMaster(int secret_box_m_id, int hero_m_id, int sort, int weighting)
        {
            this.secret_box_m_id = secret_box_m_id;
            this.hero_m_id = hero_m_id;
            this.sort = sort;
            this.weighting = weighting;
        }

        public static IEnumerable<SecretBoxDropMaster> LoadAll(SqliteConnection conn, string whereClause = "")
        {
            var query = (whereClause != string.Empty)
                      ? "SELECT secret_box_m_id, hero_m_id, sort, weighting FROM secret_box_drop_m WHERE " + whereClause
                      : SELECT_STMT;

            using (var reader = conn.ExecuteQuery(query))
            {
                while (reader.Read())
                {
                    // sort is only read as data, and LoadAll adds no ORDER BY. A caller that needs
                    // sorted rows must sort the results or put ORDER BY in whereClause.
                    yield return new SecretBoxDropMaster(
                        reader.GetInt32(0),
                        reader.GetInt32(1),
                        reader.GetInt32(2),
                        reader.GetInt32(3)
                    );
                }
            }
        }

        public override string ToString()
        {
            return "SecretBoxDropMaster(secret_box_m_id=" + secret_box_m_id + ", hero_m_id=" + hero_m_id + ", sort=" + sort + ", weighting=" + weighting + ")";
        }

    }
}
