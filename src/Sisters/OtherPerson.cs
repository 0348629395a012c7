/*
 * Holds another player's public profile: identity, level, title, main civilization, last login,
 * SNS type, icon hero, honor points and tier class. Its dictionary constructor and Serialize use
 * the same twelve keys. Most properties return fields directly. The title, civilization, icon and
 * tier properties resolve master records through repositories on DataModelImplements.G on every
 * read and derive texts or sprite names from them. Nothing is cached, so a property such as
 * TierText costs one repository lookup per access.
 */
namespace Sisters
{
	[System.Serializable]
	public class OtherPerson : IDLiteBase
	{
		public int id;
		public string name;
		public int level;
		public int title_m_id;
		public int main_civilization_id;
		public int main_age;
		public int main_civilization_level;
		/// <summary>
		/// The only long-typed field; read with ParseLong and written back as a long, so values
		/// beyond the int range keep their value.
		/// </summary>
		public long last_login_at;
		/// <summary>
		/// Held as an enum but carried as an int in the dictionary; the cast accepts any int.
		/// </summary>
		public SnsType sns_type;
		public int icon_hero_m_id;
		public int honor_points;
		public int tier_class_m_id;

		// sisters
		public int ID { get { return this.id; } }
		public string Name { get { return this.name; } }
		public int Level { get { return this.level; } }

		/// <summary>
		/// Resolves icon_hero_m_id to a hero master and dereferences it at once, so a hero master
		/// must exist for that id.
		/// </summary>
		public string IconGraphic { get { return DataModelImplements.G.unitMRepos.GetHeroMaster(icon_hero_m_id).SpriteName; } }

		public int TitleID { get { return this.title_m_id; } }

		public PersonTitleMaster Title
		{
			get
			{
				// Fetched on each read; TitleName, TitleText and the three title sprite properties
				// all pass through here, so each of them repeats the lookup.
				return DataModelImplements.G.playerMRepos.GetPersonTitleMaster(this.TitleID);
			}
		}

		public string TitleName
		{
			get { return this.Title.Name; }
		}

		public string TitleText
		{
			get { return this.Title.Description; }
		}

		public string TitleIconSpriteName
		{
			// Maps the title's grade to a sprite name through EnumExtension.ToSpriteName; the
			// background variant below uses ToBGSpriteName on the same grade.
			get { return EnumExtension.ToSpriteName(this.Title.grade); }
		}

		public string TitleLargeIconSpriteName
		{
			get { return EnumExtension.ToSpriteName(this.Title.grade); }
		}

		public string TitleBackgroundSpriteName
		{
			get { return EnumExtension.ToBGSpriteName(this.Title.grade); }
		}

		public int MainCivilizationID { get { return this.main_civilization_id; } }
		public int MainCivilizationLevel { get { return this.main_civilization_level; } }
		public CivilizationMaster Civilization
		{
			get{ 
				return DataModelImplements.G.technologyMRepos.GetCivilizationMaster (MainCivilizationID);
			}
		}
		public long LastLoginAt { get { return this.last_login_at; } }

		public Sisters.SnsType SnsType { get { return this.sns_type; } }
		/// <summary>
		/// Exposes main_age; the property name differs from the field and from the "main_age" key.
		/// </summary>
		public int Age { get { return this.main_age; } }

		public int HonorPoints { get { return this.honor_points; } }

		public int TireClassMId { get { return this.tier_class_m_id; } }
		/// <summary>
		/// Resolves tier_class_m_id through tireMRepos; every Tier property below reads it again.
		/// </summary>
		public TierClassesMaster TireClassMaster
		{
			get { return DataModelImplements.G.tireMRepos.GetTireClassesMaster(this.TireClassMId); }
		}

		public string TierText { get { return this.TireClassMaster.Title; } }

		/// <summary>
		/// Returns class_number as text, so a class number of 3 gives "3".
		/// </summary>
		public string TierClassNumber { get { return this.TireClassMaster.class_number.ToString (); } }

		public string TierSpriteName { get { return TireClassMaster.tier_type.ToSpriteName (); } }

		/// <summary>
		/// In each large and regular pair of tier sprite properties, the true argument is the only
		/// difference between the two calls.
		/// </summary>
		public string TierLargeSpriteName { get { return TireClassMaster.tier_type.ToSpriteName (true); } }

		public string TierLargeIconSpriteName { get { return TireClassMaster.tier_type.ToTierIconSpriteName (true); } }
		public string TierIconSpriteName { get { return TireClassMaster.tier_type.ToTierIconSpriteName (); } }

		public OtherPerson(int id, string name, int level, int title_m_id, int main_civilization_id, int main_age, int main_civilization_level, long last_login_at, Sisters.SnsType sns_type, int icon_hero_m_id, int honor_points, int tier_class_m_id)
		{
			this.id = id;
			this.name = name;
			this.level = level;
			this.title_m_id = title_m_id;
			this.main_civilization_id = main_civilization_id;
			this.main_age = main_age;
			this.main_civilization_level = main_civilization_level;
			this.last_login_at = last_login_at;
			this.sns_type = sns_type;
			this.icon_hero_m_id = icon_hero_m_id;
			this.honor_points = honor_points;
			this.tier_class_m_id = tier_class_m_id;
		}
		/// <summary>
		/// Reads the same twelve keys that Serialize writes; sns_type is read as an int and cast to
		/// the enum.
		/// </summary>
		public OtherPerson(System.Collections.Generic.Dictionary<string, object> dict)
		{
			this.id = this.ParseInt(IDLiteBase.GetItem(dict, "id"));
			this.name = this.ParseString(IDLiteBase.GetItem(dict, "name"));
			this.level = this.ParseInt(IDLiteBase.GetItem(dict, "level"));
			this.title_m_id = this.ParseInt(IDLiteBase.GetItem(dict, "title_m_id"));
			this.main_civilization_id = this.ParseInt(IDLiteBase.GetItem(dict, "main_civilization_id"));
			this.main_age = this.ParseInt(IDLiteBase.GetItem(dict, "main_age"));
			this.main_civilization_level = this.ParseInt(IDLiteBase.GetItem(dict, "main_civilization_level"));
			this.last_login_at = this.ParseLong(IDLiteBase.GetItem(dict, "last_login_at"));
			this.sns_type = (Sisters.SnsType)this.ParseInt(IDLiteBase.GetItem(dict, "sns_type"));
			this.icon_hero_m_id = this.ParseInt(IDLiteBase.GetItem(dict, "icon_hero_m_id"));
			this.honor_points = this.ParseInt(IDLiteBase.GetItem(dict, "honor_points"));
			this.tier_class_m_id = this.ParseInt(IDLiteBase.GetItem(dict, "tier_class_m_id"));
		}
		/// <summary>
		/// Lists all twelve fields in declaration order; a null name is written as empty text by
		/// string.Concat.
		/// </summary>
		public override string ToString()
		{
			return string.Concat(new object[]
			{
				"OtherPerson(id=",
				this.id,
				", name=",
				this.name,
				", level=",
				this.level,
				", title_m_id=",
				this.title_m_id,
				", main_civilization_id=",
				this.main_civilization_id,
				", main_age=",
				this.main_age,
				", main_civilization_level=",
				this.main_civilization_level,
				", last_login_at=",
				this.last_login_at,
				", sns_type=",
				this.sns_type,
				", icon_hero_m_id=",
				this.icon_hero_m_id,
				", honor_points=",
				this.honor_points,
				", tier_class_m_id=",
				this.tier_class_m_id,
				")"
			});
		}
		/// <summary>
		/// Mirrors the dictionary constructor key for key, with sns_type cast back to int; adding a
		/// field means updating the constructor, ToString and this method together.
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
					"title_m_id",
					this.title_m_id
				},
				{
					"main_civilization_id",
					this.main_civilization_id
				},
				{
					"main_age",
					this.main_age
				},
				{
					"main_civilization_level",
					this.main_civilization_level
				},
				{
					"last_login_at",
					this.last_login_at
				},
				{
					"sns_type",
					(int)this.sns_type
				},
				{
					"icon_hero_m_id",
					this.icon_hero_m_id
				},
				{
					"honor_points",
					this.honor_points
				},
				{
					"tier_class_m_id",
					this.tier_class_m_id
				}
			};
		}
	}
}
