/*
 * Loads reward_reason_m rows as pairs of id and description. The Description property passes the
 * stored text through Localizer.Translate on every read.
 */
using System.Collections.Generic;

namespace Sisters
{
    public class RewardReasonMaster
    {
        private const string SELECT_STMT = "SELECT id, description FROM reward_reason_m";
        public readonly int id;
        public readonly string description;

        public RewardReasonMaster(int id, string description)
        {
            this.id = id;
            this.description = description;
        }

        public static IEnumerable<RewardReasonMaster> LoadAll(SqliteConnection conn, string whereClause = "")
        {
            // With the default empty whereClause the statement reads the whole table. A
            // whereClause of "id = 2" turns it into "SELECT id, description FROM reward_reason_m
            // WHERE id = 2".
            var query = (whereClause != string.Empty)
                      ? "SELECT id, description FROM reward_reason_m WHERE " + whereClause
                      : SELECT_STMT;

            using (var reader = conn.ExecuteQuery(query))
            {
                while (reader.Read())
                {
                    yield return new RewardReasonMaster(
                        reader.GetInt32(0),
                        reader.GetString(1)
                    );
                }
            }
        }

        public override string ToString()
        {
            return "RewardReasonMaster(id=" + id + ", description=" + description + ")";
        }

        public string Description {
            get {
                return Localizer.Translate(this.description);
            }
        }

    }
}
