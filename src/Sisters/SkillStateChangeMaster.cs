/*
 * Loads skill_state_change_m rows into immutable SkillStateChangeMaster objects of eight fields,
 * all required integers, with effect_target cast to SkillStateChangeTarget. LoadAll reads columns
 * by position 0 to 7 and yields objects lazily, so the query runs when enumeration begins.
 */
using System.Collections.Generic;

namespace Sisters
{
    public class SkillStateChangeMaster
    {
        private const string SELECT_STMT = "SELECT id, effect_target, effect_value, rate, effect_time, variable1, variable2, variable3 FROM skill_state_change_m";
        public readonly int id;
        public readonly SkillStateChangeTarget effect_target;
        public readonly int effect_value;
        public readonly int rate;
        public readonly int effect_time;
        /// <summary>
        /// variable1 to variable3 are stored exactly as read; this class gives them no meaning and
        /// does no arithmetic on them.
        /// </summary>
        public readonly int variable1;
        public readonly int variable2;
        public readonly int variable3;

        public SkillStateChangeMaster(int id, SkillStateChangeTarget effect_target, int effect_value, int rate, int effect_time, int variable1, int variable2, int variable3)
        {
            this.id = id;
            this.effect_target = effect_target;
            this.effect_value = effect_value;
            this.rate = rate;
            this.effect_time = effect_time;
            this.variable1 = variable1;
            this.variable2 = variable2;
            this.variable3 = variable3;
        }

        public static IEnumerable<SkillStateChangeMaster> LoadAll(SqliteConnection conn, string whereClause = "")
        {
            var query = (whereClause != string.Empty)
                      ? "SELECT id, effect_target, effect_value, rate, effect_time, variable1, variable2, variable3 FROM skill_state_change_m WHERE " + whereClause
                      : SELECT_STMT;

            using (var reader = conn.ExecuteQuery(query))
            {
                while (reader.Read())
                {
                    // None of the eight columns is checked with IsDBNull. The
                    // SkillStateChangeTarget cast accepts any integer and keeps an unknown value
                    // as a plain number.
                    yield return new SkillStateChangeMaster(
                        reader.GetInt32(0),
                        (SkillStateChangeTarget)reader.GetInt32(1),
                        reader.GetInt32(2),
                        reader.GetInt32(3),
                        reader.GetInt32(4),
                        reader.GetInt32(5),
                        reader.GetInt32(6),
                        reader.GetInt32(7)
                    );
                }
            }
        }

        public override string ToString()
        {
            // Lists all eight fields in SELECT order. effect_target prints as its member name, or
            // as digits if the value has no member.
            return "SkillStateChangeMaster(id=" + id + ", effect_target=" + effect_target + ", effect_value=" + effect_value + ", rate=" + rate + ", effect_time=" + effect_time + ", variable1=" + variable1 + ", variable2=" + variable2 + ", variable3=" + variable3 + ")";
        }

    }
}
