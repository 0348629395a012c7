/*
 * Loads secret_box_m rows into immutable SecretBoxMaster objects of thirteen fields and offers
 * localized Name and EventDescription properties. LoadAll picks the plain or filtered query, opens
 * a reader on first enumeration and builds one object per row from column positions 0 to 12. Only
 * bonus_item_id and quantity accept NULL; the other columns are read directly, and secret_box_type
 * is cast from its integer.
 */
using System;
using System.Collections.Generic;

namespace Sisters
{
    public class SecretBoxMaster
    {
        /// <summary>
        /// Thirteen columns; this order sets the reader indices in LoadAll and must match the copy
        /// of the list in the filtered query.
        /// </summary>
        private const string SELECT_STMT = "SELECT secret_box_m_id, secret_box_type, drop_group_m_id, name, sort, cost_amount, time_start, time_end, bonus_item_id, quantity, event_description, asset, initial_level FROM secret_box_m";
        public readonly int secret_box_m_id;
        public readonly SecretBoxType secret_box_type;
        public readonly int drop_group_m_id;
        public readonly string name;
        public readonly int sort;
        public readonly int cost_amount;
        /// <summary>
        /// time_start and time_end are kept as plain integers exactly as read; nothing in this
        /// class interprets or compares them.
        /// </summary>
        public readonly int time_start;
        public readonly int time_end;
        public readonly Nullable<int> bonus_item_id;
        public readonly Nullable<int> quantity;
        public readonly string event_description;
        public readonly string asset;
        public readonly int initial_level;

        public SecretBoxMaster(int secret_box_m_id, SecretBoxType secret_box_type, int drop_group_m_id, string name, int sort, int cost_amount, int time_start, int time_end, Nullable<int> bonus_item_id, Nullable<int> quantity, string event_description, string asset, int initial_level)
        {
            this.secret_box_m_id = secret_box_m_id;
            this.secret_box_type = secret_box_type;
            this.drop_group_m_id = drop_group_m_id;
            this.name = name;
            this.sort = sort;
            this.cost_amount = cost_amount;
            this.time_start = time_start;
            this.time_end = time_end;
            this.bonus_item_id = bonus_item_id;
            this.quantity = quantity;
            this.event_description = event_description;
            this.asset = asset;
            this.initial_level = initial_level;
        }

        public static IEnumerable<SecretBoxMaster> LoadAll(SqliteConnection conn, string whereClause = "")
        {
            var query = (whereClause != string.Empty)
                      ? "SELECT secret_box_m_id, secret_box_type, drop_group_m_id, name, sort, cost_amount, time_start, time_end, bonus_item_id, quantity, event_description, asset, initial_level FROM secret_box_m WHERE " + whereClause
                      : SELECT_STMT;

            using (var reader = conn.ExecuteQuery(query))
            {
                while (reader.Read())
                {
                    // Columns 8 and 9 map NULL to null, so a box with no bonus item has a
                    // bonus_item_id without a value. ToString then prints "bonus_item_id=,
                    // quantity=" in that case, because a null Nullable<int> concatenates as an
                    // empty string.
                    yield return new SecretBoxMaster(
                        reader.GetInt32(0),
                        (SecretBoxType)reader.GetInt32(1),
                        reader.GetInt32(2),
                        reader.GetString(3),
                        reader.GetInt32(4),
                        reader.GetInt32(5),
                        reader.GetInt32(6),
                        reader.GetInt32(7),
                        (reader.IsDBNull(8)) ? (Nullable<int>)null : reader.GetInt32(8),
                        (reader.IsDBNull(9)) ? (Nullable<int>)null : reader.GetInt32(9),
                        reader.GetString(10),
                        reader.GetString(11),
                        reader.GetInt32(12)
                    );
                }
            }
        }

        public override string ToString()
        {
            return "SecretBoxMaster(secret_box_m_id=" + secret_box_m_id + ", secret_box_type=" + secret_box_type + ", drop_group_m_id=" + drop_group_m_id + ", name=" + name + ", sort=" + sort + ", cost_amount=" + cost_amount + ", time_start=" + time_start + ", time_end=" + time_end + ", bonus_item_id=" + bonus_item_id + ", quantity=" + quantity + ", event_description=" + event_description + ", asset=" + asset + ", initial_level=" + initial_level + ")";
        }

        public string Name {
            get {
                return Localizer.Translate(this.name);
            }
        }

        /// <summary>
        /// Translates event_description on every get. asset is not passed through Localizer and is
        /// exposed only as the raw field.
        /// </summary>
        public string EventDescription {
            get {
                return Localizer.Translate(this.event_description);
            }
        }

    }
}
