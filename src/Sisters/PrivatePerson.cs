/*
 * Carries another player's public profile as public fields and converts it to and from a
 * string-keyed dictionary. The dictionary constructor reads each key through the inherited GetItem
 * and Parse helpers, and it casts stored integers to the SnsType, LanguageCode and
 * TutorialProgress enums. Serialize writes the same keys back with those enums as Int32. No
 * validation is done beyond the casts, so field values are whatever the dictionary or caller
 * supplied. IconGraphic, Title, OwningTitle and TireClassMaster look master data up through
 * repositories reached from G on every read.
 */
using System;
using System.Collections.Generic;

namespace Sisters
{
    /// <summary>他人の公開プロフィール関係</summary>
    [System.Serializable]
    public class PrivatePerson : IDLiteBase
    {
        public System.Int32 id;
        public System.String name;
        public System.Int32 level;
        public System.Int32 title_m_id;
        public System.Int64 last_login_at;
        public System.Int64 last_renamed_at;
        public SnsType sns_type;
        public System.Int32 exp;
        public System.Int32 deck_enable_page;
        public LanguageCode language;
        /// <summary>
        /// Ids of owned titles; OwningTitle maps each to its master, so order and repeats carry
        /// through.
        /// </summary>
        public System.Collections.Generic.List<System.Int32> owning_title_m_id;
        public System.Collections.Generic.List<System.Int32> known_hero_m_ids;
        public System.Int32 icon_hero_m_id;
        public System.Int32 honor_points;
        public System.Int32 tier_class_m_id;
        /// <summary>
        /// Stored as an enum but carried as Int32 in the dictionary; the constructor and Serialize
        /// convert in opposite directions.
        /// </summary>
        public TutorialProgress tutorial_progress;
        public System.Int32 matching_changed_counter;
        public System.Boolean remote_push_on;
        public System.String device_token;
        public System.String object_id;
        public System.Int64 created_at;

        /// <summary>
        /// Stores each argument as given; both lists are shared with the caller, not copied.
        /// </summary>
        public PrivatePerson(System.Int32 id, System.String name, System.Int32 level, System.Int32 title_m_id, System.Int64 last_login_at, System.Int64 last_renamed_at, SnsType sns_type, System.Int32 exp, System.Int32 deck_enable_page, LanguageCode language, System.Collections.Generic.List<System.Int32> owning_title_m_id, System.Collections.Generic.List<System.Int32> known_hero_m_ids, System.Int32 icon_hero_m_id, System.Int32 honor_points, System.Int32 tier_class_m_id, TutorialProgress tutorial_progress, System.Int32 matching_changed_counter, System.Boolean remote_push_on, System.String device_token, System.String object_id, System.Int64 created_at)
        {
            this.id = id;
            this.name = name;
            this.level = level;
            this.title_m_id = title_m_id;
            this.last_login_at = last_login_at;
            this.last_renamed_at = last_renamed_at;
            this.sns_type = sns_type;
            this.exp = exp;
            this.deck_enable_page = deck_enable_page;
            this.language = language;
            this.owning_title_m_id = owning_title_m_id;
            this.known_hero_m_ids = known_hero_m_ids;
            this.icon_hero_m_id = icon_hero_m_id;
            this.honor_points = honor_points;
            this.tier_class_m_id = tier_class_m_id;
            this.tutorial_progress = tutorial_progress;
            this.matching_changed_counter = matching_changed_counter;
            this.remote_push_on = remote_push_on;
            this.device_token = device_token;
            this.object_id = object_id;
            this.created_at = created_at;
        }

        /// <summary>
        /// Builds the profile from a dictionary shaped like Serialize's output, one key per field.
        /// </summary>
        public PrivatePerson(System.Collections.Generic.Dictionary<string, System.Object> dict)
        {
            id = ParseInt(GetItem(dict, "id"));
            name = ParseString(GetItem(dict, "name"));
            level = ParseInt(GetItem(dict, "level"));
            title_m_id = ParseInt(GetItem(dict, "title_m_id"));
            last_login_at = ParseLong(GetItem(dict, "last_login_at"));
            last_renamed_at = ParseLong(GetItem(dict, "last_renamed_at"));
            // Plain int-to-enum cast with no range check: an unknown number yields an unnamed
            // SnsType value rather than an error.
            sns_type = (SnsType) ParseInt(GetItem(dict, "sns_type"));
            exp = ParseInt(GetItem(dict, "exp"));
            deck_enable_page = ParseInt(GetItem(dict, "deck_enable_page"));
            language = (LanguageCode) ParseInt(GetItem(dict, "language"));
            // Each list element passes through the ParseInt lambda before being stored.
            owning_title_m_id = GetList<System.Int32>(dict, "owning_title_m_id", o => ParseInt(o));
            known_hero_m_ids = GetList<System.Int32>(dict, "known_hero_m_ids", o => ParseInt(o));
            icon_hero_m_id = ParseInt(GetItem(dict, "icon_hero_m_id"));
            honor_points = ParseInt(GetItem(dict, "honor_points"));
            tier_class_m_id = ParseInt(GetItem(dict, "tier_class_m_id"));
            tutorial_progress = (TutorialProgress) ParseInt(GetItem(dict, "tutorial_progress"));
            matching_changed_counter = ParseInt(GetItem(dict, "matching_changed_counter"));
            remote_push_on = ParseBool(GetItem(dict, "remote_push_on"));
            // These two fields use ParseNullableString where name uses ParseString, which marks
            // them as the ones allowed to be null.
            device_token = ParseNullableString(GetItem(dict, "device_token"));
            object_id = ParseNullableString(GetItem(dict, "object_id"));
            created_at = ParseLong(GetItem(dict, "created_at"));
        }

        /// <summary>
        /// One-line dump of every field; the two lists print as their type name, since
        /// List&lt;T&gt; does not override ToString.
        /// </summary>
        public override System.String ToString()
        {
            return "PrivatePerson(id=" + this.id + ", name=" + this.name + ", level=" + this.level + ", title_m_id=" + this.title_m_id + ", last_login_at=" + this.last_login_at + ", last_renamed_at=" + this.last_renamed_at + ", sns_type=" + this.sns_type + ", exp=" + this.exp + ", deck_enable_page=" + this.deck_enable_page + ", language=" + this.language + ", owning_title_m_id=" + this.owning_title_m_id + ", known_hero_m_ids=" + this.known_hero_m_ids + ", icon_hero_m_id=" + this.icon_hero_m_id + ", honor_points=" + this.honor_points + ", tier_class_m_id=" + this.tier_class_m_id + ", tutorial_progress=" + this.tutorial_progress + ", matching_changed_counter=" + this.matching_changed_counter + ", remote_push_on=" + this.remote_push_on + ", device_token=" + this.device_token + ", object_id=" + this.object_id + ", created_at=" + this.created_at + ")";
        }

        /// <summary>
        /// Writes the keys the dictionary constructor reads, so its output can rebuild the object.
        /// The two lists go in as the same instances, so later edits to them show in the
        /// dictionary.
        /// </summary>
        public override System.Collections.Generic.Dictionary<string, System.Object> Serialize()
        {
            return new System.Collections.Generic.Dictionary<string, System.Object>()
            {
                { "id", this.id },
                { "name", this.name },
                { "level", this.level },
                { "title_m_id", this.title_m_id },
                { "last_login_at", this.last_login_at },
                { "last_renamed_at", this.last_renamed_at },
                { "sns_type", (System.Int32) this.sns_type },
                { "exp", this.exp },
                { "deck_enable_page", this.deck_enable_page },
                { "language", (System.Int32) this.language },
                { "owning_title_m_id", this.owning_title_m_id },
                { "known_hero_m_ids", this.known_hero_m_ids },
                { "icon_hero_m_id", this.icon_hero_m_id },
                { "honor_points", this.honor_points },
                { "tier_class_m_id", this.tier_class_m_id },
                { "tutorial_progress", (System.Int32) this.tutorial_progress },
                { "matching_changed_counter", this.matching_changed_counter },
                { "remote_push_on", this.remote_push_on },
                { "device_token", this.device_token },
                { "object_id", this.object_id },
                { "created_at", this.created_at },
            };
        }

        public System.Int32 ID { get { return this.id; } }
        public System.String Name { get { return this.name; } }
        public System.Int32 Level { get { return this.level; } }

        /// <summary>
        /// Resolves the hero master for icon_hero_m_id on each read and returns its SpriteName, so
        /// it reflects the repository's current data.
        /// </summary>
        public string IconGraphic { get { return DataModelImplements.G.unitMRepos.GetHeroMaster(icon_hero_m_id).SpriteName; } }

        public System.Int32 TitleID { get { return this.title_m_id; } }

        /// <summary>
        /// Resolved through playerMRepos from TitleID on each read, not cached.
        /// </summary>
        public PersonTitleMaster Title {
            get { return DataModelImplements.G.playerMRepos.GetPersonTitleMaster(this.TitleID); }
        }
        public System.Int64 LastLoginAt { get { return this.last_login_at; } }
        public SnsType SnsType { get { return this.sns_type; } }
        public System.Int32 Exp { get { return this.exp; } }
        public LanguageCode Language { get { return this.language; } }
        public System.Collections.Generic.IList<System.Int32> OwningTitleMId { get { return this.owning_title_m_id; } }
        /// <summary>取得済みの称号</summary>
        public System.Collections.Generic.IList<PersonTitleMaster> OwningTitle {
            get
            {
                // Builds a new list on each read with one title master per owned id, in list
                // order; no owned titles gives an empty list.
                IList<PersonTitleMaster> masters = new System.Collections.Generic.List<PersonTitleMaster>();
                foreach(var titleMid in owning_title_m_id)
                {
                    masters.Add(DataModelImplements.G.playerMRepos.GetPersonTitleMaster(titleMid));
                }

                return masters;
            }
        }
        /// <summary>名誉ポイント</summary>
        public System.Int32 HonorPoints { get { return this.honor_points; } }
        /// <summary>
        /// Same value as tier_class_m_id; TireClassMaster passes it to tireMRepos to get the master
        /// row.
        /// </summary>
        public System.Int32 TireClassMId { get { return tier_class_m_id; } }

        public TierClassesMaster TireClassMaster { get {return DataModelImplements.G.tireMRepos.GetTireClassesMaster(this.TireClassMId); } }

        /// <summary>リモートプッシュ通知ON/OFF</summary>
        public System.Boolean RemotePushOn { get { return this.remote_push_on; } }
        /// <summary>プッシュ通知先デバイス</summary>
        public System.String DeviceToken { get { return this.device_token; } }
        public System.Int64 CreatedAt { get { return this.created_at; } }
    }
}
