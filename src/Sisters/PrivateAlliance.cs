/*
 * Carries one alliance's state as public fields and converts it to and from a string-keyed
 * dictionary. The dictionary constructor reads every key through the inherited GetItem and Parse
 * helpers. It wraps nested dictionaries in OtherPerson and AllianceRank, and it casts stored
 * integers to the play-style enums. Serialize writes the same keys back, with nested objects as
 * dictionaries and enums as Int32, so its output can feed the dictionary constructor again.
 * Several properties resolve master-data ids on every read through repositories reached from G, so
 * they reflect that shared state at call time.
 */
using System;
using System.Collections.Generic;
using DataModel;
using DataModelImplements;

namespace Sisters
{
    [System.Serializable]
    public class PrivateAlliance : IDLiteBase
    {
        public System.Int64 id;
        public System.String name;
        public System.Int32 level;
        public System.Int32 max_member;
        public OtherPerson master_person;
        public System.Int32 alliance_emblem_m_id;
        public System.Int32 country_m_id;
        /// <summary>
        /// Experience as received, not relative to the level: CurrentExp subtracts the current
        /// level's need_exp from it to get progress within the level.
        /// </summary>
        public System.Int32 current_exp;
        public System.Int32 current_alliance_point;
        public System.Int32 total_alliance_point;
        public System.String public_comment;
        public System.Boolean auto_join;
        public System.Nullable<System.Int64> name_changed_at;
        /// <summary>
        /// Owned emblem ids; OwningEmblems maps them to masters one by one, keeping order and any
        /// repeats.
        /// </summary>
        public System.Collections.Generic.List<System.Int32> emblems;
        public AllianceRank ranking;
        public System.Int32 member_count;
        public System.Nullable<System.Int64> last_scout_closed_at;
        public AlliancePlayStyle play_style;
        public AlliancePlayMotivation play_motivation;
        public System.String scout_comment;
        public System.Boolean is_scouting;

        /// <summary>
        /// Stores every argument as given; the emblems list and the master_person and ranking
        /// objects are shared with the caller, not copied.
        /// </summary>
        public PrivateAlliance(System.Int64 id, System.String name, System.Int32 level, System.Int32 max_member, OtherPerson master_person, System.Int32 alliance_emblem_m_id, System.Int32 country_m_id, System.Int32 current_exp, System.Int32 current_alliance_point, System.Int32 total_alliance_point, System.String public_comment, System.Boolean auto_join, System.Nullable<System.Int64> name_changed_at, System.Collections.Generic.List<System.Int32> emblems, AllianceRank ranking, System.Int32 member_count, System.Nullable<System.Int64> last_scout_closed_at, AlliancePlayStyle play_style, AlliancePlayMotivation play_motivation, System.String scout_comment, System.Boolean is_scouting)
        {
            this.id = id;
            this.name = name;
            this.level = level;
            this.max_member = max_member;
            this.master_person = master_person;
            this.alliance_emblem_m_id = alliance_emblem_m_id;
            this.country_m_id = country_m_id;
            this.current_exp = current_exp;
            this.current_alliance_point = current_alliance_point;
            this.total_alliance_point = total_alliance_point;
            this.public_comment = public_comment;
            this.auto_join = auto_join;
            this.name_changed_at = name_changed_at;
            this.emblems = emblems;
            this.ranking = ranking;
            this.member_count = member_count;
            this.last_scout_closed_at = last_scout_closed_at;
            this.play_style = play_style;
            this.play_motivation = play_motivation;
            this.scout_comment = scout_comment;
            this.is_scouting = is_scouting;
        }

        /// <summary>
        /// Builds the object from a dictionary such as Serialize produces, reading each field by
        /// its own key name.
        /// </summary>
        public PrivateAlliance(System.Collections.Generic.Dictionary<string, System.Object> dict)
        {
            id = ParseLong(GetItem(dict, "id"));
            name = ParseString(GetItem(dict, "name"));
            level = ParseInt(GetItem(dict, "level"));
            max_member = ParseInt(GetItem(dict, "max_member"));
            // Unlike ranking, master_person has no null branch, so its entry is always cast and
            // wrapped; Serialize also calls master_person.Serialize without a check.
            master_person = new OtherPerson((System.Collections.Generic.Dictionary<string, System.Object>) GetItem(dict, "master_person"));
            alliance_emblem_m_id = ParseInt(GetItem(dict, "alliance_emblem_m_id"));
            country_m_id = ParseInt(GetItem(dict, "country_m_id"));
            current_exp = ParseInt(GetItem(dict, "current_exp"));
            current_alliance_point = ParseInt(GetItem(dict, "current_alliance_point"));
            total_alliance_point = ParseInt(GetItem(dict, "total_alliance_point"));
            public_comment = ParseString(GetItem(dict, "public_comment"));
            auto_join = ParseBool(GetItem(dict, "auto_join"));
            name_changed_at = ParseNullableLong(GetItem(dict, "name_changed_at"));
            emblems = GetList<System.Int32>(dict, "emblems", o => ParseInt(o));
            // GetItem is called twice, once for the null test and once for the cast. A null entry
            // leaves ranking null, and Serialize then writes null back. A value of any other type
            // than a string-to-object dictionary makes the cast throw InvalidCastException.
            ranking = GetItem(dict, "ranking") == null ? null : new AllianceRank((System.Collections.Generic.Dictionary<string, System.Object>) GetItem(dict, "ranking"));
            member_count = ParseInt(GetItem(dict, "member_count"));
            last_scout_closed_at = ParseNullableLong(GetItem(dict, "last_scout_closed_at"));
            // The int is cast straight to the enum with no range check, so an unknown number
            // becomes an enum value with no name rather than an error; Serialize casts it back to
            // the same int.
            play_style = (AlliancePlayStyle) ParseInt(GetItem(dict, "play_style"));
            play_motivation = (AlliancePlayMotivation) ParseInt(GetItem(dict, "play_motivation"));
            scout_comment = ParseString(GetItem(dict, "scout_comment"));
            is_scouting = ParseBool(GetItem(dict, "is_scouting"));
        }

        /// <summary>
        /// Joins every field into one line; a null timestamp prints as nothing, and the emblems
        /// list prints as its type name because List&lt;T&gt; does not override ToString.
        /// </summary>
        public override System.String ToString()
        {
            return "PrivateAlliance(id=" + this.id + ", name=" + this.name + ", level=" + this.level + ", max_member=" + this.max_member + ", master_person=" + this.master_person + ", alliance_emblem_m_id=" + this.alliance_emblem_m_id + ", country_m_id=" + this.country_m_id + ", current_exp=" + this.current_exp + ", current_alliance_point=" + this.current_alliance_point + ", total_alliance_point=" + this.total_alliance_point + ", public_comment=" + this.public_comment + ", auto_join=" + this.auto_join + ", name_changed_at=" + this.name_changed_at + ", emblems=" + this.emblems + ", ranking=" + this.ranking + ", member_count=" + this.member_count + ", last_scout_closed_at=" + this.last_scout_closed_at + ", play_style=" + this.play_style + ", play_motivation=" + this.play_motivation + ", scout_comment=" + this.scout_comment + ", is_scouting=" + this.is_scouting + ")";
        }

        /// <summary>
        /// Writes the keys the dictionary constructor reads; the emblems list goes in as the same
        /// instance, so later changes to it show in the returned dictionary.
        /// </summary>
        public override System.Collections.Generic.Dictionary<string, System.Object> Serialize()
        {
            return new System.Collections.Generic.Dictionary<string, System.Object>()
            {
                { "id", this.id },
                { "name", this.name },
                { "level", this.level },
                { "max_member", this.max_member },
                { "master_person", this.master_person.Serialize() },
                { "alliance_emblem_m_id", this.alliance_emblem_m_id },
                { "country_m_id", this.country_m_id },
                { "current_exp", this.current_exp },
                { "current_alliance_point", this.current_alliance_point },
                { "total_alliance_point", this.total_alliance_point },
                { "public_comment", this.public_comment },
                { "auto_join", this.auto_join },
                { "name_changed_at", this.name_changed_at },
                { "emblems", this.emblems },
                { "ranking", this.ranking == null ? null : this.ranking.Serialize() },
                { "member_count", this.member_count },
                { "last_scout_closed_at", this.last_scout_closed_at },
                { "play_style", (System.Int32) this.play_style },
                { "play_motivation", (System.Int32) this.play_motivation },
                { "scout_comment", this.scout_comment },
                { "is_scouting", this.is_scouting },
            };
        }

        public System.Int64 ID { get { return this.id; } }
        public System.String Name { get { return this.name; } }

        public DataModel.ICountry Country
        {
            get {
                // Looks the country master up by country_m_id and wraps it in a new Country on
                // each read, so two reads return different instances.
                var master = G.countryMRepos.GetCountryMaster(country_m_id);
                return new Country(master); }
        }

        public System.Int32 Level { get { return this.level; } }
        public System.Int32 MaxMember { get {  return this.max_member; } }
        public OtherPerson MasterPerson { get { return this.master_person; } }
        public System.Int32 CurrentEmblemID  { get { return this.alliance_emblem_m_id; } }
        public AllianceEmblemMaster CurrentEmblem { get { return G.allianceMRepos.GetAllianceEmblemMaster(this.alliance_emblem_m_id); } }
        public System.Int32 TotalAlliancePoint { get { return this.total_alliance_point; } }
        public System.String PublicComment { get { return this.public_comment; } }
        public bool AutoJoin { get { return this.auto_join; } }
        public AllianceRank Rank { get { return this.ranking; } }
        public int MemberCount { get { return this.member_count; } }
        public System.String ScoutComment  {  get { return this.scout_comment; } }
        public AlliancePlayStyle PlayStyle { get { return this.play_style; } }
        public AlliancePlayMotivation PlayMotivation { get { return this.play_motivation; } }
        public bool IsScouting { get { return this.is_scouting; } }
        /// <summary>
        /// Progress inside the current level: total experience minus the need_exp of the current
        /// level's master. For example, current_exp 1500 at a level whose need_exp is 1200 gives
        /// 300.
        /// </summary>
        public int CurrentExp { get { return this.current_exp - G.allianceMRepos.GetAllianceLevelMaster(this.Level).need_exp; } }

        /// <summary>次のレベルになるまでの必要経験値（現在のレベルの差分値）</summary>
        public int NextExp {
            get
            {
                // A null master for Level + 1 means no next level exists, so the current level is
                // treated as the highest.
                if (G.allianceMRepos.GetAllianceLevelMaster(this.Level + 1) == null)
                {
                    // At the highest level the width of the last step is reused. For example,
                    // need_exp 9000 at this level and 7000 at the one below gives 2000.
                    return G.allianceMRepos.GetAllianceLevelMaster(this.Level).need_exp - G.allianceMRepos.GetAllianceLevelMaster(this.Level - 1).need_exp;    
                }
                else
                {
                    // Otherwise the width of the current step is used. For example, need_exp 2000
                    // for the next level minus 1200 for this one gives 800, which pairs with
                    // CurrentExp.
                    return G.allianceMRepos.GetAllianceLevelMaster(this.Level + 1).need_exp - G.allianceMRepos.GetAllianceLevelMaster(this.Level).need_exp;    
                }
            }
        }
        public System.Int32 CurrentAlliancePoint { get { return this.current_alliance_point; } }
        public System.Nullable<System.Int64> NameChangedAt { get { return this.name_changed_at; } }
        public System.Collections.Generic.IList<AllianceEmblemMaster> OwningEmblems
        {
            get
            {
                // Builds a fresh list on each read, with one master per id in emblems in the same
                // order; an empty emblems list yields an empty list.
                IList<AllianceEmblemMaster> masters = new System.Collections.Generic.List<AllianceEmblemMaster>();
                foreach(var emblem in emblems)
                {
                    masters.Add(DataModelImplements.G.allianceMRepos.GetAllianceEmblemMaster(emblem));
                }

                return masters;
            }
        }
        /// <summary>
        /// Not backed by a field of this alliance: both get and set go to personDataService, so
        /// every PrivateAlliance instance reads and writes the same shared list.
        /// </summary>
        public System.Collections.Generic.List<System.Int64> ReadEmblems {
            get { return DataModelImplements.G.personDataService.ReadEmblems; }
            set {DataModelImplements.G.personDataService.ReadEmblems = value; }
        }

        public System.Nullable<System.Int64> LastScoutClosedAt { get { return this.last_scout_closed_at; } }
    }
}
