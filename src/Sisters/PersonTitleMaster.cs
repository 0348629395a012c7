/*
 * Maps person_title_m rows to immutable PersonTitleMaster objects and gives a localized name and
 * description through properties. LoadAll reads columns by ordinal and casts the third to
 * PersonTitleGrade without a range check.
 */
using System.Collections.Generic;

namespace Sisters
{
    public class PersonTitleMaster
    {
        private const string SELECT_STMT = "SELECT id, name, grade, description FROM person_title_m";
        public readonly int id;
        public readonly string name;
        public readonly PersonTitleGrade grade;
        public readonly string description;

        public PersonTitleMaster(int id, string name, PersonTitleGrade grade, string description)
        {
            this.id = id;
            this.name = name;
            this.grade = grade;
            this.description = description;
        }

        public static IEnumerable<PersonTitleMaster> LoadAll(SqliteConnection conn, string whereClause = "")
        {
            var query = (whereClause != string.Empty)
                      ? "SELECT id, name, grade, description FROM person_title_m WHERE " + whereClause
                      : SELECT_STMT;

            using (var reader = conn.ExecuteQuery(query))
            {
                while (reader.Read())
                {
                    yield return new PersonTitleMaster(
                        reader.GetInt32(0),
                        reader.GetString(1),
                        (PersonTitleGrade)reader.GetInt32(2),
                        reader.GetString(3)
                    );
                }
            }
        }

        public override string ToString()
        {
            // Prints the raw name and description fields, not the Name and Description properties,
            // so the output shows the values before Localizer.Translate.
            return "PersonTitleMaster(id=" + id + ", name=" + name + ", grade=" + grade + ", description=" + description + ")";
        }

        public string Name {
            get {
                return Localizer.Translate(this.name);
            }
        }

        /// <summary>
        /// Translation runs on each get, so a caller reading Description in a loop calls
        /// Localizer.Translate every time.
        /// </summary>
        public string Description {
            get {
                return Localizer.Translate(this.description);
            }
        }

    }
}
