/*
 * Reads secret_box_drop_group_m rows into immutable objects holding three integers,
 * drop_group_m_id, rarity and rate, taken by column position from the SELECT list.
 */
using System.Collections.Generic;

namespace Sisters
{
    public class SecretBoxDropGroupMaster
    {
        private const string SELECT_STMT = "SELECT drop_group_m_id, rarity, rate FROM secret_box_drop_group_m";
        public readonly int drop_group_m_id;
        public readonly int rarity;
        public readonly int rate;

        public SecretBoxDropGroupMaster(int drop_group_m_id, int rarity, int rate)
        {
            this.drop_group_m_id = drop_group_m_id;
            this.rarity = rarity;
            this.rate = rate;
        }

        public static IEnumerable<SecretBoxDropGroupMaster> LoadAll(SqliteConnection conn, string whereClause = "")
        {
            var query = (whereClause != string.Empty)
                      ? "SELECT drop_group_m_id, rarity, rate FROM secret_box_drop_group_m WHERE " + whereClause
                      : SELECT_STMT;

            // The reader lives only while the caller enumerates. It is disposed when the while
            // loop ends or when the enumerator is disposed early, such as by a break inside
            // foreach, and a fresh enumeration reopens it.
            using (var reader = conn.ExecuteQuery(query))
            {
                while (reader.Read())
                {
                    yield return new SecretBoxDropGroupMaster(
                        reader.GetInt32(0),
                        reader.GetInt32(1),
                        reader.GetInt32(2)
                    );
                }
            }
        }

        public override string ToString()
        {
            return "SecretBoxDropGroupMaster(drop_group_m_id=" + drop_group_m_id + ", rarity=" + rarity + ", rate=" + rate + ")";
        }

    }
}
