/*
 * Loads person_level_m rows into immutable PersonLevelMaster objects of four integers, read by
 * ordinal in the order of the SELECT list. LoadAll yields lazily, so the query runs when a caller
 * starts enumerating and again on every new enumeration.
 */
using System.Collections.Generic;

namespace Sisters
{
    public class PersonLevelMaster
    {
        private const string SELECT_STMT = "SELECT level, level_exp, multi_build_limit, reward_civilization_point FROM person_level_m";
        public readonly int level;
        public readonly int level_exp;
        public readonly int multi_build_limit;
        public readonly int reward_civilization_point;

        public PersonLevelMaster(int level, int level_exp, int multi_build_limit, int reward_civilization_point)
        {
            this.level = level;
            this.level_exp = level_exp;
            this.multi_build_limit = multi_build_limit;
            this.reward_civilization_point = reward_civilization_point;
        }

        public static IEnumerable<PersonLevelMaster> LoadAll(SqliteConnection conn, string whereClause = "")
        {
            var query = (whereClause != string.Empty)
                      ? "SELECT level, level_exp, multi_build_limit, reward_civilization_point FROM person_level_m WHERE " + whereClause
                      : SELECT_STMT;

            using (var reader = conn.ExecuteQuery(query))
            {
                while (reader.Read())
                {
                    // All four columns are read with GetInt32 and no NULL check, so each is
                    // expected to hold a value. The SELECT adds no ORDER BY, so rows arrive in
                    // whatever order the database returns, not sorted by level.
                    yield return new PersonLevelMaster(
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
            return "PersonLevelMaster(level=" + level + ", level_exp=" + level_exp + ", multi_build_limit=" + multi_build_limit + ", reward_civilization_point=" + reward_civilization_point + ")";
        }

    }
}
