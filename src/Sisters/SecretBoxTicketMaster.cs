/*
 * Maps secret_box_ticket_m rows to immutable SecretBoxTicketMaster objects of five fields, where
 * filter_group_m_id is the only nullable one. LoadAll streams the rows lazily and builds each
 * object from columns 0 to 4 in SELECT order.
 */
using System;
using System.Collections.Generic;

namespace Sisters
{
    public class SecretBoxTicketMaster
    {
        private const string SELECT_STMT = "SELECT secret_box_m_id, item_m_id, drop_group_m_id, filter_group_m_id, initial_level FROM secret_box_ticket_m";
        public readonly int secret_box_m_id;
        public readonly int item_m_id;
        public readonly int drop_group_m_id;
        /// <summary>
        /// A filter_group_m_id of 4 in the table is kept as 4, while a NULL column yields an
        /// instance whose field has HasValue false.
        /// </summary>
        public readonly Nullable<int> filter_group_m_id;
        public readonly int initial_level;

        public SecretBoxTicketMaster(int secret_box_m_id, int item_m_id, int drop_group_m_id, Nullable<int> filter_group_m_id, int initial_level)
        {
            this.secret_box_m_id = secret_box_m_id;
            this.item_m_id = item_m_id;
            this.drop_group_m_id = drop_group_m_id;
            this.filter_group_m_id = filter_group_m_id;
            this.initial_level = initial_level;
        }

        public static IEnumerable<SecretBoxTicketMaster> LoadAll(SqliteConnection conn, string whereClause = "")
        {
            var query = (whereClause != string.Empty)
                      ? "SELECT secret_box_m_id, item_m_id, drop_group_m_id, filter_group_m_id, initial_level FROM secret_box_ticket_m WHERE " + whereClause
                      : SELECT_STMT;

            using (var reader = conn.ExecuteQuery(query))
            {
                while (reader.Read())
                {
                    // Only column 3 is checked with IsDBNull; every other column goes straight to
                    // GetInt32, so those columns are expected to always hold integers.
                    yield return new SecretBoxTicketMaster(
                        reader.GetInt32(0),
                        reader.GetInt32(1),
                        reader.GetInt32(2),
                        (reader.IsDBNull(3)) ? (Nullable<int>)null : reader.GetInt32(3),
                        reader.GetInt32(4)
                    );
                }
            }
        }

        public override string ToString()
        {
            return "SecretBoxTicketMaster(secret_box_m_id=" + secret_box_m_id + ", item_m_id=" + item_m_id + ", drop_group_m_id=" + drop_group_m_id + ", filter_group_m_id=" + filter_group_m_id + ", initial_level=" + initial_level + ")";
        }

    }
}
