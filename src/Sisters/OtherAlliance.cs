/*
 * Holds one alliance's public profile as it arrives in dictionary form, and converts it back. The
 * dictionary constructor reads each key with the base class's parse helpers. It builds a nested
 * OtherPerson for the master and, when the item is present, an AllianceRank. Serialize writes the
 * same sixteen keys, nesting those two objects' own Serialize output and writing both enums as
 * ints, so a dictionary read in and written out keeps its key set. Most properties return fields;
 * Country and CurrentEmblem resolve master records through the repositories on
 * DataModelImplements.G on each read.
 */
namespace Sisters
{
    [System.Serializable]
    public class OtherAlliance : IDLiteBase
    {
        /// <summary>
        /// The public fields are the serialized state; every property below only reads them or
        /// looks up masters from them, so changing a field is seen at once through its property.
        /// </summary>
        public long id;
        public string name;
        public int level;
        public int max_member;
        /// <summary>
        /// Must be non-null whenever Serialize runs, because Serialize calls
        /// master_person.Serialize() with no null test; the dictionary constructor always builds
        /// one.
        /// </summary>
        public OtherPerson master_person;
        public int alliance_emblem_m_id;
        public int country_m_id;
        public int total_alliance_point;
        public string public_comment;
        public bool auto_join;
        /// <summary>
        /// May be null: the dictionary constructor leaves it null when the "ranking" item is null,
        /// and Serialize then writes null back under the same key.
        /// </summary>
        public AllianceRank ranking;
        /// <summary>
        /// Nothing ties member_count to max_member; both are stored exactly as read, so a count
        /// above the maximum is kept as is.
        /// </summary>
        public int member_count;
        /// <summary>
        /// Held as enums here but carried as ints in the dictionary; the int cast accepts any
        /// value, including one with no named member.
        /// </summary>
        public AlliancePlayStyle play_style;
        public AlliancePlayMotivation play_motivation;
        public string scout_comment;
        public bool is_scouting;

        /// <summary>
        /// Assigns each argument unchanged with no checks; callers that later call Serialize must
        /// pass a non-null master_person.
        /// </summary>
        public OtherAlliance(long id, string name, int level, int max_member, OtherPerson master_person, int alliance_emblem_m_id, int country_m_id, int total_alliance_point, string public_comment, bool auto_join, AllianceRank ranking, int member_count, AlliancePlayStyle play_style, AlliancePlayMotivation play_motivation, string scout_comment, bool is_scouting)
        {
            this.id = id;
            this.name = name;
            this.level = level;
            this.max_member = max_member;
            this.master_person = master_person;
            this.alliance_emblem_m_id = alliance_emblem_m_id;
            this.country_m_id = country_m_id;
            this.total_alliance_point = total_alliance_point;
            this.public_comment = public_comment;
            this.auto_join = auto_join;
            this.ranking = ranking;
            this.member_count = member_count;
            this.play_style = play_style;
            this.play_motivation = play_motivation;
            this.scout_comment = scout_comment;
            this.is_scouting = is_scouting;
        }

        /// <summary>
        /// Each field depends on exactly one key, read through IDLiteBase.GetItem and converted by
        /// the Parse helper that matches the field's type, so the order of these reads does not
        /// affect the result.
        /// </summary>
        public OtherAlliance(System.Collections.Generic.Dictionary<string, object> dict)
        {
            this.id = this.ParseLong(IDLiteBase.GetItem(dict, "id"));
            this.name = this.ParseString(IDLiteBase.GetItem(dict, "name"));
            this.level = this.ParseInt(IDLiteBase.GetItem(dict, "level"));
            this.max_member = this.ParseInt(IDLiteBase.GetItem(dict, "max_member"));
            // The "master_person" item must be a nested Dictionary<string, object>; the explicit
            // cast throws InvalidCastException for any other non-null type.
            this.master_person = new OtherPerson((System.Collections.Generic.Dictionary<string, object>)IDLiteBase.GetItem(dict, "master_person"));
            this.alliance_emblem_m_id = this.ParseInt(IDLiteBase.GetItem(dict, "alliance_emblem_m_id"));
            this.country_m_id = this.ParseInt(IDLiteBase.GetItem(dict, "country_m_id"));
            this.total_alliance_point = this.ParseInt(IDLiteBase.GetItem(dict, "total_alliance_point"));
            this.public_comment = this.ParseString(IDLiteBase.GetItem(dict, "public_comment"));
            this.auto_join = this.ParseBool(IDLiteBase.GetItem(dict, "auto_join"));
            // GetItem is called once for the null test and again for the value; a null item gives
            // a null ranking rather than an empty AllianceRank object.
            this.ranking = IDLiteBase.GetItem(dict, "ranking") == null ? null : new AllianceRank((System.Collections.Generic.Dictionary<string, object>)IDLiteBase.GetItem(dict, "ranking"));
            this.member_count = this.ParseInt(IDLiteBase.GetItem(dict, "member_count"));
            // The cast keeps ints with no named member; for example 99 becomes
            // (AlliancePlayStyle)99, which ToString prints as 99 and Serialize writes back as 99.
            this.play_style = (AlliancePlayStyle)this.ParseInt(IDLiteBase.GetItem(dict, "play_style"));
            this.play_motivation = (AlliancePlayMotivation)this.ParseInt(IDLiteBase.GetItem(dict, "play_motivation"));
            this.scout_comment = this.ParseString(IDLiteBase.GetItem(dict, "scout_comment"));
            this.is_scouting = this.ParseBool(IDLiteBase.GetItem(dict, "is_scouting"));
        }

        /// <summary>
        /// Lists every field in declaration order; string.Concat writes null entries as empty text,
        /// so a null ranking shows as "ranking=" followed directly by ", member_count=", while
        /// nested objects print through their own ToString.
        /// </summary>
        public override string ToString()
        {
            return string.Concat(new object[]
            {
                "OtherAlliance(id=",
                this.id,
                ", name=",
                this.name,
                ", level=",
                this.level,
                ", max_member=",
                this.max_member,
                ", master_person=",
                this.master_person,
                ", alliance_emblem_m_id=",
                this.alliance_emblem_m_id,
                ", country_m_id=",
                this.country_m_id,
                ", total_alliance_point=",
                this.total_alliance_point,
                ", public_comment=",
                this.public_comment,
                ", auto_join=",
                this.auto_join,
                ", ranking=",
                this.ranking,
                ", member_count=",
                this.member_count,
                ", play_style=",
                this.play_style,
                ", play_motivation=",
                this.play_motivation,
                ", scout_comment=",
                this.scout_comment,
                ", is_scouting=",
                this.is_scouting,
                ")"
            });
        }

        /// <summary>
        /// Inverse of the dictionary constructor: the same sixteen keys, enums cast back to int,
        /// and nested objects written as their own dictionaries, so a play_style read as 3 is
        /// written as 3.
        /// </summary>
        public override System.Collections.Generic.Dictionary<string, object> Serialize()
        {
            return new System.Collections.Generic.Dictionary<string, object>
            {
                {
                    "id",
                    this.id
                },
                {
                    "name",
                    this.name
                },
                {
                    "level",
                    this.level
                },
                {
                    "max_member",
                    this.max_member
                },
                {
                    "master_person",
                    this.master_person.Serialize()
                },
                {
                    "alliance_emblem_m_id",
                    this.alliance_emblem_m_id
                },
                {
                    "country_m_id",
                    this.country_m_id
                },
                {
                    "total_alliance_point",
                    this.total_alliance_point
                },
                {
                    "public_comment",
                    this.public_comment
                },
                {
                    "auto_join",
                    this.auto_join
                },
                {
                    "ranking",
                    (this.ranking == null) ? null : this.ranking.Serialize()
                },
                {
                    "member_count",
                    this.member_count
                },
                {
                    "play_style",
                    (int)this.play_style
                },
                {
                    "play_motivation",
                    (int)this.play_motivation
                },
                {
                    "scout_comment",
                    this.scout_comment
                },
                {
                    "is_scouting",
                    this.is_scouting
                }
            };
        }

        // Properties.

        public long ID { get { return this.id; } }
        public string Name { get { return this.name; } }
        public DataModel.ICountry Country
        {
            get
            {
                // Looks up the country master by country_m_id on every read and wraps it in a new
                // Country, so two reads give two distinct instances and repeat the lookup.
                var countryMaster = DataModelImplements.G.countryMRepos.GetCountryMaster(this.country_m_id);
                var country = new DataModelImplements.Country(countryMaster);

                return country;
            }
        }

        public int Level { get { return this.level; } }

        public int MaxMember { get { return this.max_member; } }

        public OtherPerson MasterPerson { get { return this.master_person; } }

        /// <summary>
        /// Raw emblem master id; CurrentEmblem resolves this same id into its master record.
        /// </summary>
        public int CurrentEmblemID { get { return this.alliance_emblem_m_id; } }
        public AllianceEmblemMaster CurrentEmblem
        {
            get
            {
                // A fresh repository lookup on every read; nothing is cached on this object.
                return DataModelImplements.G.allianceMRepos.GetAllianceEmblemMaster(this.alliance_emblem_m_id);
            }
        }

        public int TotalAlliancePoint { get { return this.total_alliance_point; } }

        public string PublicComment { get { return this.public_comment; } }

        public bool AutoJoin { get { return this.auto_join; } }

        /// <summary>
        /// Can be null when the source dictionary had no ranking; callers should test before
        /// dereferencing.
        /// </summary>
        public AllianceRank Rank { get { return this.ranking; } }

        public int MemberCount { get { return this.member_count; } }

        public string ScoutComment { get { return this.scout_comment; } }
        public AlliancePlayStyle PlayStyle { get { return this.play_style; } }
        public AlliancePlayMotivation PlayMotivation  { get { return this.play_motivation; } }


        public bool IsScouting { get { return this.is_scouting; } }

    }
}
