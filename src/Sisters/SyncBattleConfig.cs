/*
 * Holds a flat set of settings, three strings plus booleans and integer limits and counts, parsed
 * from a dictionary and serialized back under the field names. The dictionary constructor reads
 * every key through ParseString, ParseBool or ParseInt and adds no defaults or range checks of its
 * own. Serialize writes each field back boxed under its own key. Both conversions cover the same
 * sixteen keys, so a parsed instance serializes to a dictionary with the same key set.
 */
using System;
using System.Collections.Generic;

namespace Sisters
{
    [Serializable]
    public class SyncBattleConfig : IDLiteBase {
        /// <summary>
        /// pid, iv and prefix are read with ParseString rather than the nullable variant, and
        /// ToString prints them along with the other fields.
        /// </summary>
        public string pid;
        public string iv;
        public string prefix;
        /// <summary>
        /// is_event_active, is_near_maintenance and is_enable_os_matching come through ParseBool
        /// and are written back as bool.
        /// </summary>
        public bool is_event_active;
        /// <summary>
        /// event_start_at and event_end_at are int, unlike the long created_at in ShopBuyingLog, so
        /// a value outside the int range cannot be held here.
        /// </summary>
        public int event_start_at;
        public int event_end_at;
        public bool is_near_maintenance;
        public int remaining_time_maintenance;
        public int required_rtt;
        public int matching_timeout;
        public int matching_range_rtt;
        public bool is_enable_os_matching;
        /// <summary>
        /// max_resends_before_disconnect, quick_resends and reconnect_max_count are plain ints with
        /// no bound enforced here; a zero or negative value passes through both conversions
        /// unchanged.
        /// </summary>
        public int max_resends_before_disconnect;
        public int quick_resends;
        public int wait_reconnection_period;
        public int reconnect_max_count;

        /// <summary>
        /// All sixteen values are stored as given; the constructor checks no ranges and no
        /// relations, such as event_start_at not exceeding event_end_at.
        /// </summary>
        public SyncBattleConfig(string pid, string iv, string prefix, bool is_event_active, int event_start_at, int event_end_at, bool is_near_maintenance, int remaining_time_maintenance, int required_rtt, int matching_timeout, int matching_range_rtt, bool is_enable_os_matching, int max_resends_before_disconnect, int quick_resends, int wait_reconnection_period, int reconnect_max_count) {
            this.pid = pid;
            this.iv = iv;
            this.prefix = prefix;
            this.is_event_active = is_event_active;
            this.event_start_at = event_start_at;
            this.event_end_at = event_end_at;
            this.is_near_maintenance = is_near_maintenance;
            this.remaining_time_maintenance = remaining_time_maintenance;
            this.required_rtt = required_rtt;
            this.matching_timeout = matching_timeout;
            this.matching_range_rtt = matching_range_rtt;
            this.is_enable_os_matching = is_enable_os_matching;
            this.max_resends_before_disconnect = max_resends_before_disconnect;
            this.quick_resends = quick_resends;
            this.wait_reconnection_period = wait_reconnection_period;
            this.reconnect_max_count = reconnect_max_count;
        }

        /// <summary>
        /// The keys are read in field order, but each read is independent, so the order has no
        /// effect on the result.
        /// </summary>
        public SyncBattleConfig(Dictionary<string, object> dict) {
            pid = ParseString(GetItem(dict, "pid"));
            iv = ParseString(GetItem(dict, "iv"));
            prefix = ParseString(GetItem(dict, "prefix"));
            is_event_active = ParseBool(GetItem(dict, "is_event_active"));
            event_start_at = ParseInt(GetItem(dict, "event_start_at"));
            event_end_at = ParseInt(GetItem(dict, "event_end_at"));
            is_near_maintenance = ParseBool(GetItem(dict, "is_near_maintenance"));
            remaining_time_maintenance = ParseInt(GetItem(dict, "remaining_time_maintenance"));
            required_rtt = ParseInt(GetItem(dict, "required_rtt"));
            matching_timeout = ParseInt(GetItem(dict, "matching_timeout"));
            matching_range_rtt = ParseInt(GetItem(dict, "matching_range_rtt"));
            is_enable_os_matching = ParseBool(GetItem(dict, "is_enable_os_matching"));
            max_resends_before_disconnect = ParseInt(GetItem(dict, "max_resends_before_disconnect"));
            quick_resends = ParseInt(GetItem(dict, "quick_resends"));
            wait_reconnection_period = ParseInt(GetItem(dict, "wait_reconnection_period"));
            reconnect_max_count = ParseInt(GetItem(dict, "reconnect_max_count"));
        }

        public override string ToString() {
            // ToString lists every field, so the three string values appear in full in the output.
            return "SyncBattleConfig(pid=" + pid + ", iv=" + iv + ", prefix=" + prefix + ", is_event_active=" + is_event_active + ", event_start_at=" + event_start_at + ", event_end_at=" + event_end_at + ", is_near_maintenance=" + is_near_maintenance + ", remaining_time_maintenance=" + remaining_time_maintenance + ", required_rtt=" + required_rtt + ", matching_timeout=" + matching_timeout + ", matching_range_rtt=" + matching_range_rtt + ", is_enable_os_matching=" + is_enable_os_matching + ", max_resends_before_disconnect=" + max_resends_before_disconnect + ", quick_resends=" + quick_resends + ", wait_reconnection_period=" + wait_reconnection_period + ", reconnect_max_count=" + reconnect_max_count + ")";
        }

        public override Dictionary<string, object> Serialize() {
            // Booleans stay bool and ints stay int in the output; no enum or nested object needs
            // converting here.
            var serialized = new Dictionary<string, object> {
                {"pid", pid},
                {"iv", iv},
                {"prefix", prefix},
                {"is_event_active", is_event_active},
                {"event_start_at", event_start_at},
                {"event_end_at", event_end_at},
                {"is_near_maintenance", is_near_maintenance},
                {"remaining_time_maintenance", remaining_time_maintenance},
                {"required_rtt", required_rtt},
                {"matching_timeout", matching_timeout},
                {"matching_range_rtt", matching_range_rtt},
                {"is_enable_os_matching", is_enable_os_matching},
                {"max_resends_before_disconnect", max_resends_before_disconnect},
                {"quick_resends", quick_resends},
                {"wait_reconnection_period", wait_reconnection_period},
                {"reconnect_max_count", reconnect_max_count},
			};
            return serialized;
        }
    }
}
