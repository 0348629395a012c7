/*
 * Reads secret_box_ticket_drop_filter_m rows into immutable objects that pair a filter group id
 * with a filter type and a content id. LoadAll returns each row as its own object and does no
 * grouping by filter_group_m_id.
 */
using System.Collections.Generic;

namespace Sisters
{
    public class SecretBoxTicketDropFilterMaster
    {
        private const string SELECT_STMT = "SELECT filter_group_m_id, filter_type, filter_content_id FROM secret_box_ticket_drop_filter_m";
        public readonly int filter_group_m_id;
        public readonly SecretBoxTicketDropFilterType filter_type;
        public readonly int filter_content_id;

        public SecretBoxTicketDropFilterMaster(int filter_group_m_id, SecretBoxTicketDropFilterType filter_type, int filter_content_id)
        {
            this.filter_group_m_id = filter_group_m_id;
            this.filter_type = filter_type;
            this.filter_content_id = filter_content_id;
        }

        public static IEnumerable<SecretBoxTicketDropFilterMaster> LoadAll(SqliteConnection conn, string whereClause = "")
        {
            var query = (whereClause != string.Empty)
                      ? "SELECT filter_group_m_id, filter_type, filter_content_id FROM secret_box_ticket_drop_filter_m WHERE " + whereClause
                      : SELECT_STMT;

            using (var reader = conn.ExecuteQuery(query))
            {
                while (reader.Read())
                {
                    // filter_type is cast from column 1 without validation. An integer outside
                    // SecretBoxTicketDropFilterType stays as that number, and ToString prints it
                    // as digits.
                    yield return new SecretBoxTicketDropFilterMaster(
                        reader.GetInt32(0),
                        (SecretBoxTicketDropFilterType)reader.GetInt32(1),
                        reader.GetInt32(2)
                    );
                }
            }
        }

        public override string ToString()
        {
            return "SecretBoxTicketDropFilterMaster(filter_group_m_id=" + filter_group_m_id + ", filter_type=" + filter_type + ", filter_content_id=" + filter_content_id + ")";
        }

    }
}
