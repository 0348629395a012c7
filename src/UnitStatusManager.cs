/*
 * Turns hero and hero-soldier data into display strings for status panels. DeckStatus reads a
 * hero-soldier pair plus the city's soldier count, while HeroStatus reads one hero along with its
 * skill. Both fill every property once in the constructor and expose them read-only. Numbers are
 * printed as plain values or passed through DMUtility.PrepNumToSymbol, and a hero without a skill
 * gets empty strings for all skill fields.
 */
using System;
using DataModel;
using Sisters;

/// <summary>
/// ユニットステータスの表示に必要なデータを管理する
/// </summary>
public class UnitStatusManager
{
	#region public types
	/// <summary>
	/// デッキ画面に表示するステータス
	/// </summary>
	/// @remarks
	/// デッキ画面ではヒーローの情報は変化しないので、現有戦力だけを管理する
	public class DeckStatus
	{
		public string HeroLevel { get; private set; }
		public string SoldierCount { get; private set; }
		public string SoldierMaxCount { get; private set; }
		public string Health { get; private set; }
		public string Attack { get; private set; }
		public string Defense { get; private set; }
		public string RangeDefense { get; private set; }
		public string PreparationTime { get; private set; }
		public string MoveSpeed { get; private set; }
		public string AttackRange { get; private set; }
		public string AttackSpeed { get; private set; }

		/// <summary>
		/// Stats on heroSoldier are cast to int before formatting, which drops any fraction; for
		/// example, an attack of 152.8 shows as 152.
		/// </summary>
		public DeckStatus(IHeroSoldier heroSoldier)
		{
			var hero = heroSoldier.GetHero();

			this.HeroLevel = string.Format("{0}", hero.Level);
			// @caution 解説）現有戦力部隊内の全兵士の計算結果
			this.SoldierCount = Model.Instance.D.City.GetSoldierCount(heroSoldier.GetSoldier().ID).ToString();
			this.SoldierMaxCount = hero.NumberOfSoldier.ToString();
			this.Health = string.Format("{0}", (int)heroSoldier.Health);
			this.Attack = string.Format("{0}", (int)heroSoldier.Attack);
			this.Defense = string.Format("{0}", (int)heroSoldier.Defense);
			this.RangeDefense = string.Format("{0}", (int)heroSoldier.RangeDefense);
			// These four pass the truncated integer through DMUtility.PrepNumToSymbol instead of
			// printing it directly.
			this.PreparationTime = DMUtility.PrepNumToSymbol((int)heroSoldier.SortieTime);
			this.MoveSpeed = DMUtility.PrepNumToSymbol((int)heroSoldier.MoveSpeed);
			this.AttackRange = DMUtility.PrepNumToSymbol((int)heroSoldier.MaxAttackRange);
			this.AttackSpeed = DMUtility.PrepNumToSymbol((int)heroSoldier.AttackSpeed);
		}
	}

	/// <summary>
	/// ヒーローリスト、マップクエストの出兵で利用されるステータス
	/// </summary>
	/// @remarks
	/// ヒーロー単位でステータスを計算する
	public class HeroStatus
	{
		public string HeroName { get; private set; }
		public string EnchantCount { get; private set; }
		public string RarityStar { get; private set; }
		public string Level { get; private set; }
		public string LevelCap { get; private set; }
		public string Exp { get; private set; }
		public string LevelUpExp { get; private set; }
		/// <summary>
		/// Still set in the constructor; any code that reads it gets an Obsolete warning.
		/// </summary>
		[Obsolete("Omit")]
		public string Health { get; private set; }
		[Obsolete("Omit")]
		public string Attack { get; private set; }
		[Obsolete("Omit")]
		public string Defense { get; private set; }
		[Obsolete("Omit")]
		public string RangedDefense { get; private set; }
		public string PreparationTime { get; private set; }
		public string NumberOfSoldier { get; private set; }
		public string Description { get; private set; }
		public string SkillName { get; private set; }
		public string SkillDescription { get; private set; }
		public string SkillIcon { get; private set; }
		public string SkillIconFrame { get; private set; }
		public string SkillButtonIcon { get; private set; }
		public string SkillChargeTime { get; private set; }
		public string SkillLimit { get; private set; }

		public HeroStatus(IHero hero)
		{
			this.HeroName = hero.Name;
			this.EnchantCount = hero.EnchantCount.ToString();
			this.RarityStar = DMUtility.RarityToString(hero.Rarity);
			this.Level = hero.Level.ToString();
			// 英雄のレベルキャップを上記スキルの現スキルレベルを通して返す為、該当スキルを強化しキャップレベルが解放されていないと
			// 正確なExp値ではない
			this.LevelCap = hero.CurrentLevelCap.ToString();
			this.Exp = hero.Exp.ToString();
			// Adds NextLevelExp to Exp; for example, 300 and 200 give 500.
			this.LevelUpExp = (hero.NextLevelExp + hero.Exp).ToString();
			this.Health = string.Format("{0}", hero.Health);
			this.Attack = string.Format("{0}", hero.Attack);
			this.Defense = string.Format("{0}", hero.Defense);
			this.RangedDefense = string.Format("{0}", hero.RangeDefense);
			this.NumberOfSoldier = string.Format("{0}", hero.NumberOfSoldier);
			// hero.SortieTime is passed straight through with no cast, unlike in DeckStatus.
			this.PreparationTime = DMUtility.PrepNumToSymbol(hero.SortieTime);
			this.Description = hero.Description;
			// Without a skill, every skill string is set to empty rather than left null.
			if (hero.Skill != null)
			{
				this.SkillName = hero.Skill.Name;
				this.SkillDescription = hero.Skill.Description;
				this.SkillIcon = DMUtility.SkillIconName(hero.Skill);
				this.SkillIconFrame = DMUtility.SkillIconFrameName(hero.Skill);
				this.SkillButtonIcon = hero.Skill.HeroSkillCategory.ToButtonName();
				this.SkillChargeTime = string.Format("{0}", hero.Skill.SkillChargeTime);
				this.SkillLimit = string.Format("{0}", hero.Skill.SkillCountLimit);
			}
			else
			{
				this.SkillName = string.Empty;
				this.SkillDescription = string.Empty;
				this.SkillIcon = string.Empty;
				this.SkillIconFrame = string.Empty;
				this.SkillButtonIcon = string.Empty;
				this.SkillChargeTime = string.Empty;
				this.SkillLimit = string.Empty;
			}
		}
	}
	#endregion
}
