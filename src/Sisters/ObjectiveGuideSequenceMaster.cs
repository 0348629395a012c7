/*
 * Maps rows of objective_guide_sequence_m to immutable objects, one per row. The third column is
 * converted to GuideCommand, and a NULL fourth column becomes a null target_value. LoadAll is an
 * iterator, so nothing is queried until a caller starts enumerating.
 */
using System;
using System.Collections.Generic;

namespace Sisters
{
    public class ObjectiveGuideSequenceMaster
    {
        private const string SELECT_STMT = "SELECT objective_m_id, sequence_no, command, target_value FROM objective_guide_sequence_m";
        public readonly int objective_m_id;
        public readonly int sequence_no;
        public readonly GuideCommand command;
        public readonly Nullable<int> target_value;

        public ObjectiveGuideSequenceMaster(int objective_m_id, int sequence_no, GuideCommand command, Nullable<int> target_value)
        {
            this.objective_m_id = objective_m_id;
            this.sequence_no = sequence_no;
            this.command = command;
            this.target_value = target_value;
        }

        public static IEnumerable<ObjectiveGuideSequenceMaster> LoadAll(SqliteConnection conn, string whereClause = "")
        {
            var query = (whereClause != string.Empty)
                      ? "SELECT objective_m_id, sequence_no, command, target_value FROM objective_guide_sequence_m WHERE " + whereClause
                      : SELECT_STMT;

            // The reader opens on the first MoveNext and is disposed when the loop ends or when
            // the enumerator is disposed, for example when a foreach breaks early. Each new
            // enumeration runs the query again.
            using (var reader = conn.ExecuteQuery(query))
            {
                while (reader.Read())
                {
                    // The enum cast does not check the value: an integer with no GuideCommand
                    // member is kept as is, and ToString prints its number rather than a name.
                    yield return new ObjectiveGuideSequenceMaster(
                        reader.GetInt32(0),
                        reader.GetInt32(1),
                        (GuideCommand)reader.GetInt32(2),
                        (reader.IsDBNull(3)) ? (Nullable<int>)null : reader.GetInt32(3)
                    );
                }
            }
        }

        public override string ToString()
        {
            return "ObjectiveGuideSequenceMaster(objective_m_id=" + objective_m_id + ", sequence_no=" + sequence_no + ", command=" + command + ", target_value=" + target_value + ")";
        }

    }
}
