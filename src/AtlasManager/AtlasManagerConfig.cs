/*
 * Declares the static table that ties each UI material in Resources to the atlas texture that can
 * be swapped into it from an asset bundle, and to the screen categories that use it.
 * ReplaceAtlasTextureService reads AtlasConfigData and picks the entries whose UsedCategory shares
 * a flag with a requested category. AtlasMaterialHolder then loads each entry's material path and
 * sets the texture named by its texture path into it. The private constants let one texture path
 * be shared by several entries, and the service checks the table for duplicates when it first
 * wakes.
 */
namespace AtlasManager {
	public class AtlasManagerConfig {
		public const bool IsUseAssetBundle = true;

		/// <summary>
		/// Each texture path joins a .unity3d bundle file name and the name of the texture asset
		/// inside it with a '|'. The holder passes the whole path to
		/// DMUtility.BundleNameFromBundlePath before looking it up in BundleUrlManager's file list.
		/// </summary>
		private const string AllianceAtlasTex = "ui-AllianceAtlas.unity3d|ui-AllianceAtlasTEX";
		/// <summary>
		/// Shared by the ui-BattleAtlasMAT entry and the ThumbnailDoubleSprite material, so one
		/// bundle texture feeds the main texture of the first and the _TexA slot of the second.
		/// </summary>
		private const string BattleAtlasTex = "ui-BattleAtlas.unity3d|ui-BattleAtlasTEX";
		private const string BattleTextAtlasTex = "ui-BattleTextAtlas.unity3d|ui-BattleTextAtlasTEX";
		private const string BattleResultAtlasTex = "ui-BattleResultAtlas.unity3d|ui-BattleResultAtlasTEX";
		private const string CityAtlasTex = "ui-CityAtlas.unity3d|ui-CityAtlasTEX";
		private const string CivilizationAtlasTex = "ui-CivilizationAtlas.unity3d|ui-CivilizationAtlasTEX";
		/// <summary>
		/// Also used by the CivIcon double-sprite material. Both entries are tagged Common, which
		/// UnloadMaterials ignores, so they stay swapped until UnloadAllMaterials runs or the
		/// service is destroyed.
		/// </summary>
		private const string CommonAtlasTex = "ui-CommonAtlas.unity3d|ui-CommonAtlasTEX";
		private const string DeckAtlasTex = "ui-DeckAtlas.unity3d|ui-DeckAtlasTEX";
		private const string EffectAtlasTex = "ui-EffectAtlas.unity3d|ui-EffectAtlasTEX";
		private const string EmblemAtlasTex = "ui-EmblemAtlas.unity3d|ui-EmblemAtlasTEX";
		private const string EnchantAtlasTex = "ui-EnchantAtlas.unity3d|ui-EnchantAtlasTEX";
		private const string FlagAtlasTex = "ui-FlagAtlas.unity3d|ui-FlagAtlasTEX";
		private const string HelpAtlasTex = "ui-HelpAtlas.unity3d|ui-HelpAtlasTEX";
		private const string ItemAtlasTex = "ui-ItemAtlas.unity3d|ui-ItemAtlasTEX";
		private const string LoginBonusAtlasTex = "ui-LoginBonusAtlas.unity3d|ui-LoginBonusAtlasTEX";
		/// <summary>
		/// MapBase1 and MapBase2 are separate atlases, but both are tagged only PreBattle, so a
		/// PreBattle load brings in both.
		/// </summary>
		private const string MapBase1AtlasTex = "ui-MapBase1Atlas.unity3d|ui-MapBase1AtlasTEX";
		private const string MapBase2AtlasTex = "ui-MapBase2Atlas.unity3d|ui-MapBase2AtlasTEX";
		private const string ObjectiveAtlasTex = "ui-ObjectiveAtlas.unity3d|ui-ObjectiveAtlasTEX";
		/// <summary>
		/// The ui-PreBattleAtlasMAT entry is tagged Common, while PreBattle_HeroThumbDoubleSprite,
		/// which shares this texture, is tagged Battle, Home and PreBattle. The two get separate
		/// holders because holders are matched by entry ID, not by texture path.
		/// </summary>
		private const string PreBattleAtlasTex = "ui-PreBattleAtlas.unity3d|ui-PreBattleAtlasTEX";
		private const string SecretBoxAtlasTex = "ui-SecretBoxAtlas.unity3d|ui-SecretBoxAtlasTEX";
		private const string ShopAtlasTex = "ui-ShopAtlas.unity3d|ui-ShopAtlasTEX";
		private const string SignUpAtlasTex = "ui-SignUpAtlas.unity3d|ui-SignUpAtlasTEX";
		private const string SkillAtlasTex = "ui-SkillAtlas.unity3d|ui-SkillAtlasTEX";
		private const string TechnologyTreeAtlasTex = "ui-TechnologyTreeAtlas.unity3d|ui-TechnologyTreeAtlasTEX";
		private const string WorldMapLayAtlasTex = "ui-WorldMapLayAtlas.unity3d|ui-WorldMapLayAtlasTEX";
		private const string TipsAtlasTex = "ui-TipsAtlas.unity3d|ui-TipsAtlasTEX";
		/// <summary>
		/// Unlike the other entries, this asset name does not repeat the bundle name, and its
		/// material lives under Movies/ rather than Prefabs/Atlas/.
		/// </summary>
		private const string DominanceEffectAtlasTex = "ui-DominanceEffectAtlas.unity3d|bt015_AtlasTEX";
		private const string EffectAddAtlasTex = "ui-EffectAddAtlas.unity3d|ui-EffectAddAtlasTEX";
		private const string ArenaAtlasTex = "ui-ArenaAtlas.unity3d|ui-ArenaAtlasTEX";
		
		/// <summary>
		/// Order matters only for the index in the validation message, which is one-based. Each
		/// entry's ID is a Guid made when this static array is built, so an entry stays the same
		/// key for the whole run. A trailing true marks a double sprite, whose texture goes into
		/// the material's _TexA slot instead of mainTexture. Two entries may share a material path
		/// or a texture path, but not both.
		/// </summary>
		public static readonly IReplacableTextureData[] AtlasConfigData = new IReplacableTextureData[]{
			// material replacable pair
			new ReplacableTextureData ("Prefabs/Atlas/ui-AllianceAtlasMAT", AllianceAtlasTex, Daughters.CategoryEnum.Alliance | Daughters.CategoryEnum.PreBattle | Daughters.CategoryEnum.Chat),
			new ReplacableTextureData ("Prefabs/Atlas/ui-BattleAtlasMAT", BattleAtlasTex, Daughters.CategoryEnum.Battle | Daughters.CategoryEnum.Home),
			new ReplacableTextureData ("Prefabs/Atlas/ui-BattleTextAtlasMAT", BattleTextAtlasTex, Daughters.CategoryEnum.Battle),
			new ReplacableTextureData ("Prefabs/Atlas/ui-BattleResultAtlasMAT", BattleResultAtlasTex, Daughters.CategoryEnum.Battle | Daughters.CategoryEnum.BattleResult | Daughters.CategoryEnum.Home),
			new ReplacableTextureData ("Prefabs/Atlas/ui-CityAtlasMAT", CityAtlasTex, Daughters.CategoryEnum.Battle | Daughters.CategoryEnum.Home),
			new ReplacableTextureData ("Prefabs/Atlas/ui-CivilizationAtlasMAT", CivilizationAtlasTex, Daughters.CategoryEnum.Opening | Daughters.CategoryEnum.Civilization),
			new ReplacableTextureData ("Prefabs/Atlas/ui-CommonAtlasMAT", CommonAtlasTex, Daughters.CategoryEnum.Common),
			new ReplacableTextureData ("Prefabs/Atlas/ui-DeckAtlasMAT", DeckAtlasTex, Daughters.CategoryEnum.Deck),
			new ReplacableTextureData ("Prefabs/Atlas/ui-EffectAtlasMAT", EffectAtlasTex, Daughters.CategoryEnum.Common),
			new ReplacableTextureData ("Prefabs/Atlas/ui-EmblemAtlasMAT", EmblemAtlasTex,
			                           Daughters.CategoryEnum.Battle | Daughters.CategoryEnum.Alliance | Daughters.CategoryEnum.BattleResult | Daughters.CategoryEnum.Home |
			                           Daughters.CategoryEnum.PreBattle | Daughters.CategoryEnum.Profile | Daughters.CategoryEnum.Shop),
			new ReplacableTextureData ("Prefabs/Atlas/ui-EnchantAtlasMAT", EnchantAtlasTex, 
			                           Daughters.CategoryEnum.Compose | Daughters.CategoryEnum.Reward | Daughters.CategoryEnum.BattleResult | Daughters.CategoryEnum.SecretBox | Daughters.CategoryEnum.Marketplace),
			new ReplacableTextureData ("Prefabs/Atlas/ui-FlagAtlasMAT", FlagAtlasTex, Daughters.CategoryEnum.Alliance | Daughters.CategoryEnum.PreBattle | Daughters.CategoryEnum.Profile),
			new ReplacableTextureData ("Prefabs/Atlas/ui-HelpAtlasMAT", HelpAtlasTex, Daughters.CategoryEnum.Option | Daughters.CategoryEnum.Help),
			new ReplacableTextureData ("Prefabs/Atlas/ui-ItemAtlasMAT", ItemAtlasTex,
			                           Daughters.CategoryEnum.Battle | Daughters.CategoryEnum.BattleResult | Daughters.CategoryEnum.Home | Daughters.CategoryEnum.Item | Daughters.CategoryEnum.PreBattle | Daughters.CategoryEnum.Shop),
			new ReplacableTextureData ("Prefabs/Atlas/ui-LoginBonusAtlasMAT", LoginBonusAtlasTex, Daughters.CategoryEnum.LoginBonus),
			new ReplacableTextureData ("Prefabs/Atlas/ui-MapBase1AtlasMAT", MapBase1AtlasTex, Daughters.CategoryEnum.PreBattle),
			new ReplacableTextureData ("Prefabs/Atlas/ui-MapBase2AtlasMAT", MapBase2AtlasTex, Daughters.CategoryEnum.PreBattle),
			new ReplacableTextureData ("Prefabs/Atlas/ui-ObjectiveAtlasMAT", ObjectiveAtlasTex, Daughters.CategoryEnum.Objective | Daughters.CategoryEnum.PreBattle),
			new ReplacableTextureData ("Prefabs/Atlas/ui-PreBattleAtlasMAT", PreBattleAtlasTex, Daughters.CategoryEnum.Common),
			new ReplacableTextureData ("Prefabs/Atlas/ui-SecretBoxAtlasMAT", SecretBoxAtlasTex, Daughters.CategoryEnum.SecretBox),
			new ReplacableTextureData ("Prefabs/Atlas/ui-ShopAtlasMAT", ShopAtlasTex, Daughters.CategoryEnum.Item | Daughters.CategoryEnum.Shop),
			new ReplacableTextureData ("Prefabs/Atlas/ui-SignUpAtlasMAT", SignUpAtlasTex, Daughters.CategoryEnum.Battle | Daughters.CategoryEnum.Opening | Daughters.CategoryEnum.Home | Daughters.CategoryEnum.Tutorial),
			new ReplacableTextureData ("Prefabs/Atlas/ui-SkillAtlasMAT", SkillAtlasTex, Daughters.CategoryEnum.Common),
			new ReplacableTextureData ("Prefabs/Atlas/ui-TechnologyTreeAtlasMAT", TechnologyTreeAtlasTex, Daughters.CategoryEnum.Technology | Daughters.CategoryEnum.Deck | Daughters.CategoryEnum.BattleResult | Daughters.CategoryEnum.Home | Daughters.CategoryEnum.PreBattle),
			new ReplacableTextureData ("Prefabs/Atlas/ui-WorldMapLayAtlasMAT", WorldMapLayAtlasTex, Daughters.CategoryEnum.PreBattle),
			new ReplacableTextureData ("Prefabs/Atlas/ui-TipsAtlasMAT", TipsAtlasTex, Daughters.CategoryEnum.Loading),
			new ReplacableTextureData ("Movies/NGUI_eff/BattleText/bt015/bt015_AtlasMAT", DominanceEffectAtlasTex, Daughters.CategoryEnum.Dominance),
			new ReplacableTextureData ("Prefabs/Atlas/ui-EffectAddAtlasMAT", EffectAddAtlasTex, Daughters.CategoryEnum.PreBattle),
			new ReplacableTextureData ("Prefabs/Atlas/ui-ArenaAtlasMAT", ArenaAtlasTex, Daughters.CategoryEnum.Arena),
			
			// material <double sprite> replacable pair
			new ReplacableTextureData ("Materials/ThumbnailDoubleSprite", BattleAtlasTex, Daughters.CategoryEnum.Battle, true),
			new ReplacableTextureData ("Materials/PreBattle_HeroThumbDoubleSprite", PreBattleAtlasTex, Daughters.CategoryEnum.Battle | Daughters.CategoryEnum.Home | Daughters.CategoryEnum.PreBattle, true),
			new ReplacableTextureData ("Materials/CivIcon", CommonAtlasTex, Daughters.CategoryEnum.Common, true),
		};
	}
}
