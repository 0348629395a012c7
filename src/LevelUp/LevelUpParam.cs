/*
 * Builds the data handed to the player, civilization and hero level-up panels. The Of factories
 * read battle results or hero snapshots together with the global Model services and fill read-only
 * properties. IntPair carries a before and after level, and the player parameter also gathers the
 * buildings whose build limit grows with the new level.
 */
using DataModel;
using System.Collections.Generic;

namespace LevelUp
{
  /// <summary>
  /// レベルの前後情報を持たせたクラス.
  /// </summary>
  public class IntPair
  {
    /// <summary>
    /// Both values are set once here; the private setters keep them fixed for the panels that read
    /// them.
    /// </summary>
    public IntPair(int before, int after)
    {
      this.Before = before;
      this.After = after;
    }

    /// <summary>
    /// レベル前.
    /// </summary>
    public int Before { get; private set; }

    /// <summary>
    /// レベル後.
    /// </summary>
    public int After { get; private set; }
  }

  /// <summary>
  /// プレイヤーレベルアップパネルに渡すパラメータクラス.
  /// </summary>
  public class PlayerLevelUpParam
  {
    /// <summary>
    /// Reads the global Model, so its services must be ready; the before and after player levels
    /// come from the battle results.
    /// </summary>
    public static PlayerLevelUpParam Of(BattleResults results)
    {
      PlayerLevelUpParam param = new PlayerLevelUpParam();
      ILevelUpService service = Model.Instance.D.LevelUpService;

      int level = results.PersonResults.BeforeLevel;
      int afterLevel = results.PersonResults.AfterLevel;

      param.Level = new IntPair(level, afterLevel);
      param.IsFirstPersonLvUp = results.IsFirstPersonLvUp;
      // A next-experience value of -1 is taken to mean the max level has been reached.
      param.IsMaxLevel = Model.Instance.D.PlayerService.NextExp == -1;

      // Points gained between the two levels come from the player service in a single call.
      param.CivilizationPoint = Model.Instance.D.PlayerService.GetObtainedCivilizationPointByLevel(level, afterLevel);

      // Always a list, possibly empty; PlayerLevelUpUI uses its count to show or hide the building
      // title.
      param.BuildingItems = new List<BuildingItemData>();

      ICity city = Model.Instance.D.City;
      foreach (IBuildingClassData building in city.GetAvailableBuildingClassData())
      {
        int before = service.GetBuildLimit(building.BuildingClassID, level);
        // A negative limit before the level-up counts as zero, but the after value is not clamped.
        // For example, a limit of 2 to 3 adds an item with 2 and 3, while -1 to 0 becomes 0 to 0
        // and is skipped.
        before = before < 0 ? 0 : before;
        int after = service.GetBuildLimit(building.BuildingClassID, afterLevel);

        // プレイヤーレベルの上昇により、建設可能数が増加した場合のみ表示.
        if (after > before)
        {
          // Every item gets the same max age, that of the player's civilization.
          int maxAge = city.PlayerCivilization.MaxAge;
          BuildingItemData item = new BuildingItemData(building.BuildingClassID, maxAge, before, after);
          param.BuildingItems.Add(item);
        }
      }

      return param;
    }

    /// <summary>
    /// 開放された建造物情報.
    /// </summary>
    public List<BuildingItemData> BuildingItems;

    /// <summary>
    /// レベル情報.
    /// </summary>
    public IntPair Level { get; protected set; }

    /// <summary>
    /// 最大レベルに到達したか.
    /// </summary>
    public bool IsMaxLevel { get; protected set; }

    /// <summary>
    /// 取得した文明ポイント.
    /// </summary>
    public int CivilizationPoint { get; protected set; }

    /// <summary>
    /// 初回のレベルアップか.
    /// </summary>
    public bool IsFirstPersonLvUp { get; private set; }
  }

  /// <summary>
  /// 文明レベルアップパネルに渡すパラメータクラス.
  /// </summary>
  public class CivilLevelUpParam
  {
    /// <summary>
    /// Builds the parameter for the civilization that the level-up service currently reports, with
    /// levels taken from the battle results.
    /// </summary>
    public static CivilLevelUpParam Of(BattleResults results)
    {
      CivilLevelUpParam param = new CivilLevelUpParam();
      ILevelUpService service = Model.Instance.D.LevelUpService;
      ICivilization current = service.CurrentCivilization;

      param.CivilizationID = current.CivilizationID;
      param.Name = service.CivilizationName;
      param.IconSpriteName = DMUtility.CivilizationToIconName(current.CivilizationID);
      param.BackgroundSpriteName = DMUtility.CivilizationToBackgroundName(current);
      param.Age = DMUtility.AgeToRomanNum(current.Age);

      int level = results.CivilizationResults.BeforeLevel;
      int afterLevel = results.CivilizationResults.AfterLevel;
      param.Level = new IntPair(level, afterLevel);
      param.IsFirstCivLvUp = results.IsFirstCivLvUp;

      int point = 0;
      // Adds the points of each level gained, from the one after the old level up to the new level
      // inclusive; 3 to 5 adds levels 4 and 5, and no change gives 0.
      for (int i = level + 1; i < afterLevel + 1; ++i)
      {
        point += service.GetGainedCivilizationPoint(i);
      }

      param.Point = point;

      return param;
    }

    /// <summary>
    /// 指定した文明でレベルアップ情報クラスを生成する.
    /// </summary>
    /// <param name="civilizationMId"></param>
    /// <param name="before"></param>
    /// <returns></returns>
    public static CivilLevelUpParam Of(int civilizationMId, int before)
    {
      // The after level is the civilization's present level, so before should be its level prior
      // to the change; IsFirstCivLvUp stays false on this path.
      CivilLevelUpParam param = new CivilLevelUpParam();
      ILevelUpService service = Model.Instance.D.LevelUpService;
      ICivilization current = service.GetCivilization(civilizationMId);

      param.CivilizationID = civilizationMId;
      param.Name = current.Name;
      param.IconSpriteName = DMUtility.CivilizationToIconName(current.CivilizationID);
      param.BackgroundSpriteName = DMUtility.CivilizationToBackgroundName(current);
      param.Age = DMUtility.AgeToRomanNum(current.Age);
      param.Level = new IntPair(before, current.Level);

      int point = 0;
      // Same inclusive range as the battle-result overload, but points are looked up for the given
      // civilization; before 2 and a current level of 4 add levels 3 and 4.
      for (int i = (before + 1), count = current.Level + 1; i < count; ++i)
      {
        point += service.GetGainedCivilizationPoint(civilizationMId, i);
      }

      param.Point = point;

      return param;
    }

    /// <summary>
    /// 文明Id.
    /// </summary>
    public int CivilizationID { get; protected set; }

    /// <summary>
    /// 名前.
    /// </summary>
    public string Name { get; protected set; }

    /// <summary>
    /// アイコン画像名.
    /// </summary>
    public string IconSpriteName { get; protected set; }

    /// <summary>
    /// 背景画像名.
    /// </summary>
    public string BackgroundSpriteName { get; protected set; }

    /// <summary>
    /// レベル情報.
    /// </summary>
    public IntPair Level { get; protected set; }

    /// <summary>
    /// 獲得した文明ポイント.
    /// </summary>
    public int Point { get; protected set; }

    /// <summary>
    /// 時代情報.
    /// </summary>
    public string Age { get; protected set; }

    /// <summary>
    /// 初回のレベルアップか.
    /// </summary>
    public bool IsFirstCivLvUp { get; private set; }
  }

  /// <summary>
  /// 英雄のレベルアップパネルに渡すパラメータクラス.
  /// </summary>
  public class HeroLevelUpParam
  {
    /// <summary>
    /// Graphics are built from the hero before the level-up; Type is not set here, so it stays
    /// Level, the enum's first value, until a caller assigns it.
    /// </summary>
    public static HeroLevelUpParam Of(IHero before, IHero after)
    {
      return new HeroLevelUpParam()
      {
        Heroes = new HeroPair(before, after),
        Graphics = new HeroGraphics(before),
      };
    }

    /// <summary>
    /// レベルアップの表示タイプ.
    /// </summary>
    public enum LevelUpType
    {
      Level,     // 通常レベルアップ.
      Enchant,   // エンチャント時のレベルアップ.
      LevelCap,  // レベル上限.
      Reincarnate,    // 転生時のレベルアップ.
    }

    /// <summary>
    /// 英雄情報ペアクラス.
    /// </summary>
    public class HeroPair
    {
      public HeroPair(IHero before, IHero after)
      {
        this.Before = before;
        this.After = after;
      }

      public IHero Before { get; private set; }

      public IHero After { get; private set; }
    }

    /// <summary>
    /// 絵情報.
    /// </summary>
    public class HeroGraphics
    {
      public HeroGraphics(IHero hero)
      {
        this.SpriteName = hero.SpriteName;
        // The asset bundle name is derived from the sprite name, and the icon comes from the
        // hero's civilization.
        this.AssetBundleName = DMUtility.HeroSpriteToAssetBundle(this.SpriteName);

        this.IconName = DMUtility.CivilizationToIconName(hero.CivilizationMId);
      }

      /// <summary>
      /// アセットバンドル名.
      /// </summary>
      public string AssetBundleName { get; private set; }

      /// <summary>
      /// 絵ファイル名.
      /// </summary>
      public string SpriteName { get; private set; }

      /// <summary>
      /// 文明に紐付けるアイコンのファイル名.
      /// </summary>
      public string IconName { get; private set; }
    }

    /// <summary>
    /// 英雄情報.
    /// </summary>
    public HeroPair Heroes { get; protected set; }

    /// <summary>
    /// 絵情報.
    /// </summary>
    public HeroGraphics Graphics { get; protected set; }

    /// <summary>
    /// レベルアップの表示タイプ.
    /// </summary>
    public LevelUpType Type;
  }
}
