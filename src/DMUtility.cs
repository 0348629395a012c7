using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;
using BattleModel;
using DataModel;
using DataModelImplements;
using Sisters;

/// <summary>
/// Look-ups the screens share: texts of the UI dictionary, number formats, and the names of
/// sprites, atlases and asset bundles built from master ids.
/// Bundle paths are "file.unity3d|asset" (see Daughters.Constants.separatorAssetBundle); civilization
/// dependent names carry the civilization id as "civNN".
/// </summary>
public static class DMUtility
{
	public enum UINFSignPlusMinus
	{
		/// <summary>"-" on negative numbers only.</summary>
		normal,
		/// <summary>"+" or "-" always (0 shows no sign).</summary>
		plusMinus,
		/// <summary>No sign, the absolute value.</summary>
		absolute,
	}

	/// <summary>
	/// Ages given to IsCommonBuilding for kinds of buildings whose graphic never changes with age.
	/// </summary>
	public static class CommonBuildingCategory
	{
		public const int DECORATION = 1;
	}

	const string BundleExtension = ".unity3d";
	const float Epsilon = 0.0001f;

	#region texts

	/// <summary>
	/// Text of a UI dictionary key in the device language; the key itself when the dictionary does
	/// not hold it, so a missing text shows as its key.
	/// </summary>
	public static string GetDicMappedString(string key)
	{
		if (string.IsNullOrEmpty(key)) { return string.Empty; }
		var mapping = G.uiDicMapping;
		if (mapping == null || !mapping.Contains(key)) { return key; }
		// The mapping gives the dictionary entry of the key; Localizer turns a dictionary key into
		// the text and leaves a text as it is.
		string text = Localizer.Translate(mapping.Get(key));
		return string.IsNullOrEmpty(text) ? key : text.Replace("<br>", "\n");
	}

	public static string ToLocalizedString(CampaignDifficulty difficulty)
	{
		return GetDicMappedString("CAMPAIGN_DIFFICULTY_" + difficulty.ToString().ToUpper());
	}

	public static string ToLocalizedString(AlliancePlayStyle style)
	{
		switch (style)
		{
			case AlliancePlayStyle.active: return GetDicMappedString("SORT_ALLIANCE_FOUND_ALLIANCE_PLAY_STYLE_HIGH");
			case AlliancePlayStyle.semi_active: return GetDicMappedString("SORT_ALLIANCE_FOUND_ALLIANCE_PLAY_STYLE_MIDDLE");
			case AlliancePlayStyle.casual: return GetDicMappedString("SORT_ALLIANCE_FOUND_ALLIANCE_PLAY_STYLE_LOW");
		}
		return string.Empty;
	}

	public static string ToLocalizedString(AlliancePlayMotivation motivation)
	{
		switch (motivation)
		{
			case AlliancePlayMotivation.high_ranking: return GetDicMappedString("SORT_ALLIANCE_FOUND_ALLIANCE_PLAY_MOTIVATION_HIGH_RANKER");
			case AlliancePlayMotivation.rewards: return GetDicMappedString("SORT_ALLIANCE_FOUND_ALLIANCE_PLAY_MOTIVATION_WANT_REWARD");
			case AlliancePlayMotivation.friendship: return GetDicMappedString("SORT_ALLIANCE_FOUND_ALLIANCE_PLAY_MOTIVATION_FRIENDLY");
			case AlliancePlayMotivation.casual_play: return GetDicMappedString("SORT_ALLIANCE_FOUND_ALLIANCE_PLAY_MOTIVATION_SLOW_PLAY");
		}
		return string.Empty;
	}

	public static string AutoJoinToLocalizedString(bool autoJoin)
	{
		return GetDicMappedString(autoJoin ? "SORT_ALLIANCE_SEARCH_ALLIANCE_AUTO_ADMISSION_ON" : "SORT_ALLIANCE_SEARCH_ALLIANCE_AUTO_ADMISSION_OFF");
	}

	/// <summary>
	/// Age 1 to 10 as I to X; other values as digits.
	/// </summary>
	public static string AgeToRomanNum(int age)
	{
		string[] romans = { "I", "II", "III", "IV", "V", "VI", "VII", "VIII", "IX", "X" };
		return (age >= 1 && age <= romans.Length) ? romans[age - 1] : age.ToString();
	}

	/// <summary>
	/// One star a rarity step, for example 3 gives "★★★".
	/// </summary>
	public static string RarityToString(int rarity)
	{
		return new string('★', Math.Max(0, rarity));
	}

	/// <summary>
	/// Heroes of four stars or more.
	/// </summary>
	public static bool IsHighRarityHero(int rarity)
	{
		return rarity >= 4;
	}

	/// <summary>
	/// Grade 1 to 5 of a unit stat as a letter, C (lowest) to SS; other values as digits.
	/// </summary>
	public static string PrepNumToSymbol(int num)
	{
		string[] symbols = { "C", "B", "A", "S", "SS" };
		return (num >= 1 && num <= symbols.Length) ? symbols[num - 1] : num.ToString();
	}

	/// <summary>
	/// The levels of a technology line (lowest first) as one name: "Name Lv.3", or "Name Lv.1-3"
	/// for several levels.
	/// </summary>
	public static string GetTechnologyFullName(List<ITechnology> technologies)
	{
		if (technologies == null || technologies.Count == 0) { return string.Empty; }
		ITechnology first = technologies[0];
		ITechnology last = technologies[technologies.Count - 1];
		if (first.Level == last.Level) { return string.Format("{0} Lv.{1}", last.Name, last.Level); }
		return string.Format("{0} Lv.{1}-{2}", last.Name, first.Level, last.Level);
	}

	/// <summary>
	/// Splits a text into pieces of at most chunkSize characters, cutting after the last separator
	/// inside each piece (or at chunkSize where there is none).
	/// </summary>
	public static IList<string> SplitLongTextIntoChunks(string text, int chunkSize, char separator)
	{
		var chunks = new List<string>();
		if (string.IsNullOrEmpty(text)) { return chunks; }
		int start = 0;
		while (text.Length - start > chunkSize)
		{
			int cut = text.LastIndexOf(separator, start + chunkSize - 1, chunkSize);
			int end = cut > start ? cut : start + chunkSize;
			chunks.Add(text.Substring(start, end - start));
			start = cut > start ? end + 1 : end;
		}
		chunks.Add(text.Substring(start));
		return chunks;
	}

	#endregion

	#region numbers

	/// <summary>
	/// Formats a number for a label, thousands grouped. isRate shows a ratio as percent (0.125 is
	/// 12.5), decimalPoint fixes the digits after the point, isZeroStop drops the zeros that end
	/// them (1.50 shows 1.5, 2.00 shows 2), sign picks the sign style and withPercent appends "%".
	/// </summary>
	public static string UINumberFormatter(double value, bool isRate = false, uint decimalPoint = 0, bool isZeroStop = false, UINFSignPlusMinus sign = UINFSignPlusMinus.normal, bool withPercent = false)
	{
		if (isRate) { value *= 100d; }
		double rounded = Math.Round(value, (int)decimalPoint, MidpointRounding.AwayFromZero);
		string format = "#,0" + (decimalPoint > 0 ? "." + new string(isZeroStop ? '#' : '0', (int)decimalPoint) : string.Empty);
		string text = Math.Abs(rounded).ToString(format, CultureInfo.InvariantCulture);
		switch (sign)
		{
			case UINFSignPlusMinus.plusMinus:
				if (rounded > 0) { text = "+" + text; }
				else if (rounded < 0) { text = "-" + text; }
				break;
			case UINFSignPlusMinus.normal:
				if (rounded < 0) { text = "-" + text; }
				break;
		}
		return withPercent ? text + "%" : text;
	}

	public static bool GreaterThanZero(double value) { return value > Epsilon; }

	public static bool LessThanZero(double value) { return value < -Epsilon; }

	public static bool AboutEqualToZero(double value) { return Math.Abs(value) <= Epsilon; }

	#endregion

	#region battle

	public static bool IsWin(BattleFinishType finishType) { return finishType == BattleFinishType.Win; }

	public static bool IsLose(BattleFinishType finishType) { return finishType == BattleFinishType.Lose; }

	public static bool IsDraw(BattleFinishType finishType) { return finishType == BattleFinishType.Draw; }

	public static string GetConditionBackgroundName(bool isWin, BattleWinLoseCondition condition)
	{
		return string.Format("icon-condition-{0}-{1}", isWin ? "win" : "lose", condition.ActionType);
	}

	/// <summary>
	/// Gauge colour of a skill category: buff orange, debuff purple, heal green.
	/// </summary>
	public static Color GetSkillGaugeColor(HeroSkillCategory category)
	{
		switch (category)
		{
			case HeroSkillCategory.debuff: return new Color(0.6f, 0.3f, 0.9f);
			case HeroSkillCategory.heal: return new Color(0.3f, 0.85f, 0.3f);
		}
		return new Color(1f, 0.6f, 0.1f);
	}

	/// <summary>
	/// Missile of a soldier's attack, from the unit (plus its local offset) to the target; units that
	/// shoot nothing show none.
	/// </summary>
	public static void AttackEffectEmit(SoldierType type, Transform origin, Vector3 target, Vector3 offset)
	{
		switch (type)
		{
			case SoldierType.archer:
			case SoldierType.longbow_man:
			case SoldierType.hwarang:
				ReserveThrow(BattleEffectManager.ThrowEffectType.arrow, origin.position + origin.rotation * offset, target); break;
			case SoldierType.crossbow_man:
				ReserveThrow(BattleEffectManager.ThrowEffectType.crossbow, origin.position + origin.rotation * offset, target); break;
			case SoldierType.throwing_axeman:
				ReserveThrow(BattleEffectManager.ThrowEffectType.ax, origin.position + origin.rotation * offset, target); break;
			case SoldierType.mameluke:
				ReserveThrow(BattleEffectManager.ThrowEffectType.scimitar, origin.position + origin.rotation * offset, target); break;
		}
	}

	/// <summary>
	/// Missile of a hero's attack effect: ba003 arrow, ba006 crossbow, ba007 axe, ba008 scimitar.
	/// </summary>
	public static void AttackEffectEmit(BattleEffectType type, Transform origin, Vector3 target, Vector3 offset)
	{
		switch (type)
		{
			case BattleEffectType.ba003: ReserveThrow(BattleEffectManager.ThrowEffectType.arrow, origin.position + origin.rotation * offset, target); break;
			case BattleEffectType.ba006: ReserveThrow(BattleEffectManager.ThrowEffectType.crossbow, origin.position + origin.rotation * offset, target); break;
			case BattleEffectType.ba007: ReserveThrow(BattleEffectManager.ThrowEffectType.ax, origin.position + origin.rotation * offset, target); break;
			case BattleEffectType.ba008: ReserveThrow(BattleEffectManager.ThrowEffectType.scimitar, origin.position + origin.rotation * offset, target); break;
		}
	}

	/// <summary>
	/// Missile of a siege weapon; rams strike without one.
	/// </summary>
	public static void AttackEffectEmit(WeaponSiegeType type, Vector3 start, Vector3 target)
	{
		switch (type)
		{
			case WeaponSiegeType.cannon: ReserveThrow(BattleEffectManager.ThrowEffectType.shell, start, target); break;
			case WeaponSiegeType.mangonel: ReserveThrow(BattleEffectManager.ThrowEffectType.stone, start, target); break;
			case WeaponSiegeType.scorpion:
			case WeaponSiegeType.scorpion_ex: ReserveThrow(BattleEffectManager.ThrowEffectType.largeCrossbow, start, target); break;
			case WeaponSiegeType.war_wagon: ReserveThrow(BattleEffectManager.ThrowEffectType.warWagon, start, target); break;
		}
	}

	static void ReserveThrow(BattleEffectManager.ThrowEffectType type, Vector3 start, Vector3 target)
	{
		if (BattleEffectManager.Instance != null)
		{
			BattleEffectManager.Instance.ReserveThrowEffect(type, start, target, 0f);
		}
	}

	public static string GetBattleMapFilePath(int mapNo)
	{
		return AssetBundlePathOf(string.Format("battle-map{0:D3}", mapNo) + BundleExtension, string.Format("battle-map{0:D3}", mapNo));
	}

	public static string GetBattleMapObjectBundlePath(int mapObjectNo)
	{
		return AssetBundlePathOf(string.Format("battle-map-object{0:D3}", mapObjectNo) + BundleExtension, string.Format("battle-map-object{0:D3}", mapObjectNo));
	}

	public static string GetMiniMapTexturePath(int mapNo)
	{
		return AssetBundlePathOf("ui-minimap" + BundleExtension, string.Format("minimap{0:D3}", mapNo));
	}

	public static string GetBattleAIBundleName(int aiId)
	{
		return string.Format("ai-enemy{0:D3}", aiId) + BundleExtension;
	}

	/// <summary>
	/// Bundle of a battle building's atlas: the shared one or the civilization's own.
	/// </summary>
	public static string GetBattleAssetBundleName(int civilizationId, bool commonBundle)
	{
		return (commonBundle ? "ui-battle-buildings-common" : string.Format("ui-battle-buildings-civ{0:D2}", civilizationId)) + BundleExtension;
	}

	public static string WeaponSiegeCategoryToSpriteName(WeaponSiegeCategory category, bool isRich)
	{
		return category.ToSpriteIconName(isRich);
	}

	public static string BattleBuildingTypeToSpriteName(BattleBuildingType type, bool isRich)
	{
		return type.ToSpriteIconName(isRich);
	}

	public static string GetArenaSymbolName(ArenaClassType type)
	{
		return "icon-arena-" + type;
	}

	#endregion

	#region sprites

	public static string CivilizationToIconName(int civilizationId, int size = 0)
	{
		return size > 0 ? string.Format("icon-civ{0:D2}-l", civilizationId) : string.Format("icon-civ{0:D2}", civilizationId);
	}

	public static string CivilizationAgeToIconName(int age)
	{
		return string.Format("icon-age-{0}", age);
	}

	public static string CivilizationToImageName(ICivilization civilization)
	{
		return string.Format("civ{0:D2}-image", civilization.CivilizationID);
	}

	/// <summary>
	/// Background texture of a civilization in ui-background.unity3d.
	/// </summary>
	public static string CivilizationToBackgroundName(ICivilization civilization)
	{
		return CivilizationIdToBackgroundName(civilization.CivilizationID);
	}

	public static string CivilizationIdToBackgroundName(int civilizationId)
	{
		return string.Format("bg-window-civ{0:D2}", civilizationId);
	}

	public static string SkillIconName(Skill skill)
	{
		return skill.Graphic;
	}

	public static string SkillIconFrameName(Skill skill)
	{
		return "frame-skill-" + skill.HeroSkillCategory;
	}

	public static string TitleGradeToIconSpriteName(PersonTitleGrade grade) { return grade.ToSpriteName(true); }

	public static string TitleGradeToSmallIconSpriteName(PersonTitleGrade grade) { return grade.ToSpriteName(false); }

	public static string TitleGradeToBgSpriteName(PersonTitleGrade grade) { return grade.ToBGSpriteName(); }

	public static UILabelAOE.FontColorType TitleGradeToFontColor(PersonTitleGrade grade)
	{
		switch (grade)
		{
			case PersonTitleGrade.grd002: return UILabelAOE.FontColorType.Title2;
			case PersonTitleGrade.grd003: return UILabelAOE.FontColorType.Title3;
			case PersonTitleGrade.grd004: return UILabelAOE.FontColorType.Title4;
			case PersonTitleGrade.grd005: return UILabelAOE.FontColorType.Title5;
		}
		return UILabelAOE.FontColorType.Title1;
	}

	public static string CostTypeToSprite(ShopCostType type)
	{
		switch (type)
		{
			case ShopCostType.social_point: return "icon-point-social";
			case ShopCostType.alliance_point: return "icon-point-alliance";
			case ShopCostType.proof_point: return "icon-point-exchange";
		}
		return "icon-gem";
	}

	public static string GetSmallResourceIconByGameElementType(GameElementType type)
	{
		switch (type)
		{
			case GameElementType.food: return "icon-food";
			case GameElementType.wood: return "icon-wood";
			case GameElementType.stone: return "icon-stone";
			case GameElementType.gold: return "icon-gold";
			case GameElementType.money: return "icon-gem";
			case GameElementType.social_point: return "icon-point-social";
			case GameElementType.alliance_point: return "icon-point-alliance";
			case GameElementType.proof_point: return "icon-point-exchange";
		}
		return string.Empty;
	}

	/// <summary>
	/// Atlas prefab of an item or emblem atlas.
	/// </summary>
	public static string AtlasTypeToPath(AtlasType type)
	{
		return type == AtlasType.emblem ? "Prefabs/Atlas/ui-EmblemAtlas" : "Prefabs/Atlas/ui-ItemAtlas";
	}

	#endregion

	#region asset bundles

	public static string AssetBundlePathOf(string bundleName, string assetName)
	{
		return bundleName + Daughters.Constants.separatorAssetBundle + assetName;
	}

	/// <summary>
	/// The bundle file of "file|asset" (the whole text when it has no asset part).
	/// </summary>
	public static string BundleNameFromBundlePath(string bundlePath)
	{
		int index = bundlePath.IndexOf(Daughters.Constants.separatorAssetBundle, StringComparison.Ordinal);
		return index < 0 ? bundlePath : bundlePath.Substring(0, index);
	}

	/// <summary>
	/// Bundle file of a bundle name from the masters; empty when there is none.
	/// </summary>
	public static string GetAssetBundlePath(string bundleName)
	{
		if (string.IsNullOrEmpty(bundleName)) { return string.Empty; }
		return bundleName.EndsWith(BundleExtension) ? bundleName : bundleName + BundleExtension;
	}

	public static string TechnologyAtlasBundlePath(TechnologyCategory category, bool commonBundle)
	{
		string atlas = commonBundle ? "ui-technology-common" : "ui-technology-" + category;
		return AssetBundlePathOf(atlas + BundleExtension, atlas);
	}

	/// <summary>
	/// Hero illustrations: one bundle a hero, named after its graphic.
	/// </summary>
	public static string HeroSpriteToAssetBundle(string spriteName)
	{
		return spriteName + BundleExtension;
	}

	public static List<string> HeroSpriteListToAssetBundlePathList(IEnumerable<string> spriteNames)
	{
		var list = new List<string>();
		foreach (string name in spriteNames)
		{
			string path = AssetBundlePathOf(HeroSpriteToAssetBundle(name), name);
			if (!list.Contains(path)) { list.Add(path); }
		}
		return list;
	}

	/// <summary>
	/// Atlas of a hero thumbnail, "ui-hero-thumbNN.unity3d|ui-hero-thumbNN" (portrait atlases with
	/// isPortrait): heroes "hero-NNNN-..." sit in atlas NNNN / 100, all others in the mob atlas 90.
	/// </summary>
	public static string HeroThumbnailToAssetBundle(string graphic, bool isPortrait = false)
	{
		string atlas = HeroThumbnailAtlasName(graphic, isPortrait);
		return AssetBundlePathOf(atlas + BundleExtension, atlas);
	}

	/// <summary>
	/// Bundle file that holds the thumbnail atlas of a hero.
	/// </summary>
	public static string HeroThumbnailToAssetBundleFIle(string graphic, bool isPortrait = false)
	{
		return HeroThumbnailAtlasName(graphic, isPortrait) + BundleExtension;
	}

	static string HeroThumbnailAtlasName(string graphic, bool isPortrait)
	{
		int number;
		int index = 90;
		string[] parts = (graphic ?? string.Empty).Split('-');
		if (parts.Length > 1 && parts[0] == "hero" && int.TryParse(parts[1], out number))
		{
			index = Math.Min(number / 100, 2);
		}
		return string.Format("ui-hero-{0}{1:D2}", isPortrait ? "portrait" : "thumb", index);
	}

	/// <summary>
	/// Model bundle of a hero (its texture sits in the same bundle), without the extension.
	/// </summary>
	public static string GetHeroModelAssetBundleName(string graphic)
	{
		return "unit-" + graphic;
	}

	public static string GetAnimationControllerResourcePath(string graphicName)
	{
		return "AnimationControllers/" + graphicName;
	}

	public static string GetWorkerAnimationControllerResourcePath(int civilizationId, bool isMan = true, bool isCarpenter = false)
	{
		return "AnimationControllers/" + WorkerName(civilizationId, isMan, isCarpenter);
	}

	/// <summary>
	/// Worker model bundle, or its texture bundle with isTexture, without the extension.
	/// </summary>
	public static string CivilizationToWorkerBundleName(int civilizationId, bool isMan = true, bool isCarpenter = false, bool isTexture = false)
	{
		return (isTexture ? "unit-texture-" : "unit-") + WorkerName(civilizationId, isMan, isCarpenter) + string.Format("-civ{0:D2}", civilizationId);
	}

	static string WorkerName(int civilizationId, bool isMan, bool isCarpenter)
	{
		return "worker-" + (isMan ? "man" : "woman") + (isCarpenter ? "-carpenter" : string.Empty);
	}

	/// <summary>
	/// Horse model bundle (without the extension); null for units without a horse.
	/// </summary>
	public static string GetHorseModelName(HorseModelType type)
	{
		return type == HorseModelType.none ? null : "unit-horse-" + type.ToString().Replace('_', '-');
	}

	public static string GetHorseTextureName(HorseTextureType type)
	{
		return type == HorseTextureType.none ? null : "unit-texture-horse-" + type.ToString().Replace('_', '-');
	}

	public static string CampaignMapSpriteToAssetBundle(string assetPath)
	{
		return AssetBundlePathOf(assetPath + BundleExtension, assetPath);
	}

	/// <summary>
	/// Atlas of the building thumbnails: the shared one (no civilization) or a civilization's.
	/// </summary>
	public static string GetBuildingAssetBundleName(int? civilizationId = null)
	{
		return "ui-" + GetBuildingAtlasName(civilizationId) + BundleExtension;
	}

	public static string GetBuildingAtlasName(int? civilizationId = null)
	{
		return civilizationId.HasValue ? string.Format("buildings-civ{0:D2}", civilizationId.Value) : "buildings-common";
	}

	public static string GetBuildingAssetBundleName(int buildingClassId, int age, int graphicId)
	{
		return GetBuildingAssetBundleName(IsCommonBuilding(buildingClassId, age) ? (int?)null : graphicId);
	}

	public static string GetBuildingAtlasName(int buildingClassId, int age, int graphicId)
	{
		return GetBuildingAtlasName(IsCommonBuilding(buildingClassId, age) ? (int?)null : graphicId);
	}

	/// <summary>
	/// True when the building's graphic at that age is shared by all civilizations.
	/// </summary>
	public static bool IsCommonBuilding(int buildingClassId, int age)
	{
		var master = G.buildingMRepos.GetBuildingGraphicMaster(buildingClassId, age);
		return master != null && master.civilization_common;
	}

	/// <summary>
	/// True when the building has a graphic for that age.
	/// </summary>
	public static bool IsExitBuildingGraphic(int buildingClassId, int age)
	{
		return G.buildingMRepos.GetBuildingGraphicMaster(buildingClassId, age) != null;
	}

	/// <summary>
	/// Graphic (model bundle and thumbnail sprite) of a building at an age, drawn in the style of
	/// the civilization graphicId unless the graphic is common.
	/// </summary>
	public static string GetBuildingGraphic(int buildingClassId, int age, int graphicId)
	{
		var master = G.buildingMRepos.GetBuildingClassMaster(buildingClassId);
		string name = string.Format("building-{0}-age{1}", master != null ? master.graphic : buildingClassId.ToString(), age);
		return IsCommonBuilding(buildingClassId, age) ? name : string.Format("{0}-civ{1:D2}", name, graphicId);
	}

	/// <summary>
	/// Graphic of a building shown for a city: a common graphic follows the age of the city's
	/// civilization (badgeId), others the building's own age and civilization.
	/// </summary>
	public static string GetBuildingGraphic(int buildingClassId, int age, int civilizationId, int badgeId, int badgeAge)
	{
		return IsCommonBuilding(buildingClassId, age) && IsExitBuildingGraphic(buildingClassId, badgeAge)
			? GetBuildingGraphic(buildingClassId, badgeAge, badgeId)
			: GetBuildingGraphic(buildingClassId, age, civilizationId);
	}

	/// <summary>
	/// Floor model under a building, from the underlay master: the building's own civilization and
	/// age, else the city's; empty when the building has none.
	/// </summary>
	public static string GetBuildingFloorGraphic(int buildingClassId, int civilizationId, int age, int cityCivilizationId, int cityAge)
	{
		var master = G.buildingMRepos.GetBuildingUnderlayGraphicMaster(buildingClassId, civilizationId, age)
			?? G.buildingMRepos.GetBuildingUnderlayGraphicMaster(buildingClassId, cityCivilizationId, cityAge);
		if (master == null || string.IsNullOrEmpty(master.bundle_name)) { return string.Empty; }
		return Utility.ConvAssetBundleName(master.bundle_name.Replace(BundleExtension, string.Empty), "model", true);
	}

	/// <summary>
	/// Thumbnail atlas of a building given as a reward.
	/// </summary>
	public static string GetRewardBuildingBundlePath(int buildingClassId)
	{
		var master = G.buildingMRepos.GetBuildingClassMaster(buildingClassId);
		int? civilizationId = master != null ? master.civilization_m_id : null;
		return AssetBundlePathOf(GetBuildingAssetBundleName(civilizationId), GetBuildingAtlasName(civilizationId));
	}

	#endregion
}
