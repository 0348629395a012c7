/*
 * Loads objective_m rows into immutable ObjectiveMaster objects through LoadAll and exposes
 * localized text through the Name and Description properties. Columns are read by ordinal, so the
 * order in SELECT_STMT, in the filtered query string and in the constructor call must stay in
 * step. Two nullable columns, reward_pack_id and title_id, map NULL to null; the rest are read
 * directly.
 */
using System;
using System.Collections.Generic;

namespace Sisters
{
    public class ObjectiveMaster
    {
        /// <summary>
        /// The column list is written out twice, here and in the filtered query inside LoadAll.
        /// Adding or reordering a column means changing both strings plus the reader indices.
        /// </summary>
        private const string SELECT_STMT = "SELECT id, name, objective_group, group_sort_id, description, visible, criterion, reward_pack_id, title_id, visible_progress FROM objective_m";
        public readonly int id;
        public readonly string name;
        public readonly ObjectiveGroup objective_group;
        public readonly int group_sort_id;
        public readonly string description;
        public readonly bool visible;
        public readonly int criterion;
        public readonly Nullable<int> reward_pack_id;
        public readonly Nullable<int> title_id;
        public readonly bool visible_progress;

        public ObjectiveMaster(int id, string name, ObjectiveGroup objective_group, int group_sort_id, string description, bool visible, int criterion, Nullable<int> reward_pack_id, Nullable<int> title_id, bool visible_progress)
        {
            this.id = id;
            this.name = name;
            this.objective_group = objective_group;
            this.group_sort_id = group_sort_id;
            this.description = description;
            this.visible = visible;
            this.criterion = criterion;
            this.reward_pack_id = reward_pack_id;
            this.title_id = title_id;
            this.visible_progress = visible_progress;
        }

        public static IEnumerable<ObjectiveMaster> LoadAll(SqliteConnection conn, string whereClause = "")
        {
            var query = (whereClause != string.Empty)
                      ? "SELECT id, name, objective_group, group_sort_id, description, visible, criterion, reward_pack_id, title_id, visible_progress FROM objective_m WHERE " + whereClause
                      : SELECT_STMT;

            using (var reader = conn.ExecuteQuery(query))
            {
                while (reader.Read())
                {
                    // visible and visible_progress come from GetBoolean on columns 5 and 9, while
                    // objective_group is an unchecked cast from the integer in column 2.
                    yield return new ObjectiveMaster(
                        reader.GetInt32(0),
                        reader.GetString(1),
                        (ObjectiveGroup)reader.GetInt32(2),
                        reader.GetInt32(3),
                        reader.GetString(4),
                        reader.GetBoolean(5),
                        reader.GetInt32(6),
                        (reader.IsDBNull(7)) ? (Nullable<int>)null : reader.GetInt32(7),
                        (reader.IsDBNull(8)) ? (Nullable<int>)null : reader.GetInt32(8),
                        reader.GetBoolean(9)
                    );
                }
            }
        }

        public override string ToString()
        {
            return "ObjectiveMaster(id=" + id + ", name=" + name + ", objective_group=" + objective_group + ", group_sort_id=" + group_sort_id + ", description=" + description + ", visible=" + visible + ", criterion=" + criterion + ", reward_pack_id=" + reward_pack_id + ", title_id=" + title_id + ", visible_progress=" + visible_progress + ")";
        }

        /// <summary>
        /// Each read calls Localizer.Translate on the stored name and nothing is cached. The raw
        /// name field keeps the untranslated value, which is what ToString prints.
        /// </summary>
        public string Name {
            get {
                return Localizer.Translate(this.name);
            }
        }

        public string Description {
            get {
                return Localizer.Translate(this.description);
            }
        }

    }
}
