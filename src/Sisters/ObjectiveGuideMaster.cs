/*
 * Maps rows of the objective_guide_m table to immutable objects. LoadAll builds a SELECT, lazily
 * reads each row and hands it to the constructor, and a NULL in the second column becomes a null
 * requires_objective_id.
 */
using System;
using System.Collections.Generic;

namespace Sisters
{
    public class ObjectiveGuideMaster
    {
        private const string SELECT_STMT = "SELECT objective_m_id, requires_objective_id FROM objective_guide_m";
        public readonly int objective_m_id;
        public readonly Nullable<int> requires_objective_id;

        public ObjectiveGuideMaster(int objective_m_id, Nullable<int> requires_objective_id)
        {
            this.objective_m_id = objective_m_id;
            this.requires_objective_id = requires_objective_id;
        }

        public static IEnumerable<ObjectiveGuideMaster> LoadAll(SqliteConnection conn, string whereClause = "")
        {
            // Only an exactly empty whereClause selects the unfiltered SELECT_STMT; any other text
            // is appended after WHERE as given, so "objective_m_id = 3" yields "... FROM
            // objective_guide_m WHERE objective_m_id = 3".
            var query = (whereClause != string.Empty)
                      ? "SELECT objective_m_id, requires_objective_id FROM objective_guide_m WHERE " + whereClause
                      : SELECT_STMT;

            using (var reader = conn.ExecuteQuery(query))
            {
                while (reader.Read())
                {
                    yield return new ObjectiveGuideMaster(
                        reader.GetInt32(0),
                        (reader.IsDBNull(1)) ? (Nullable<int>)null : reader.GetInt32(1)
                    );
                }
            }
        }

        public override string ToString()
        {
            return "ObjectiveGuideMaster(objective_m_id=" + objective_m_id + ", requires_objective_id=" + requires_objective_id + ")";
        }

    }
}
