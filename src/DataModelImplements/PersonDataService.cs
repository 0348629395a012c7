/*
 * Keeps per-player settings and read markers in a string-keyed object dictionary and exposes them
 * as typed properties. Every read goes through GetPersonData, which yields null for a missing key.
 * Typed helpers turn that into a string, a nullable long or a long list, and each property picks
 * its own default. Every write goes through a typed setter that first compares with the stored
 * value. Only on a difference does it update the dictionary and queue a one-entry dictionary
 * through AddPersonData. Numbers are stored as longs, booleans as 1 or 0, and lists as
 * List<object>.
 */
using System;
using System.Collections.Generic;

namespace DataModelImplements
{
  public class PersonDataService
  {

    #region data
    /// <summary>
    /// The reference is kept, so writes here also change the caller's dictionary.
    /// </summary>
    public PersonDataService(Dictionary<string, object> data)
    {
      Data = data;
    }

    public Dictionary<string, object> Data { get; private set; }

    private object GetPersonData(string key)
    {
      if (Data.ContainsKey(key))
      {
        return Data[key];
      }

      return null;
    }

    /// <summary>
    /// Each change queues its own single-key dictionary, so two property writes produce two queued
    /// entries.
    /// </summary>
    private void SetPersonData(string key, object value)
    {
      Data[key] = value;
      var dic = new Dictionary<string, object>();
      dic[key] = value;
      G.commandQueue.AddPersonData(dic, new List<string>());
    }

    private string GetString(string key)
    {
      return GetPersonData(key) as string;
    }

    private void SetString(string key, string value)
    {
      if (GetString(key) == value)
        return;

      SetPersonData(key, value);
    }

    /// <summary>
    /// `as long?` succeeds only for a boxed long. A value boxed as int or double reads as null, so
    /// numbers must be stored as long to be found again.
    /// </summary>
    private long? GetLong(string key)
    {
      return GetPersonData(key) as long?;
    }

    private void SetLong(string key, long value)
    {
      var current = GetLong(key);
      // Skips the write only when a value exists and equals the new one. A missing key is always
      // written, even for 0.
      if (current.GetValueOrDefault() == value && current.HasValue)
      {
        return;
      }

      SetPersonData(key, value);
    }

    /// <summary>
    /// Elements that are not boxed longs are dropped, so the result can be shorter than the stored
    /// list.
    /// </summary>
    private List<long> GetListLong(string key)
    {
      var objectList = GetPersonData(key) as List<object>;
      if (objectList == null)
        return null;

      var result = new List<long>();
      foreach (var obj in objectList)
      {
        var i = obj as long?;
        if (i.HasValue)
        {
          result.Add(i.Value);
        }
      }
      return result;
    }

    private void SetListLong(string key, List<long> value)
    {
      var current = GetListLong(key);
      if (IsListLongEquals(current, value))
        return;

      // A null value is stored as null rather than as an empty list.
      List<object> objects = null;
      if (value != null)
      {
        objects = new List<object>();
        foreach (var l in value)
        {
          objects.Add(l);
        }
      }

      SetPersonData(key, objects);
    }

    /// <summary>
    /// Compares as sets, so order and duplicates are ignored. A stored [1,2,2] equals a new [2,1],
    /// and that write is skipped. Two nulls count as equal.
    /// </summary>
    private bool IsListLongEquals(List<long> list1, List<long> list2)
    {
      if (list1 == null && list2 == null)
        return true;

      if (list1 == null || list2 == null)
        return false;

      var hList1 = new HashSet<long>(list1);
      var hList2 = new HashSet<long>(list2);
      return hList1.SetEquals(hList2);
    }
    #endregion

    #region TitleHelpService
    public string GetHelpState(string bigCategoryTransKey, string smallCategoryTransKey)
    {
      // Keys take the form HELP_{big}/{small`}: categories A and B give HELP_A/B.
      return GetString(string.Format("HELP_{0}/{1}", bigCategoryTransKey, smallCategoryTransKey));
    }

    public void SetHelpState(string bigCategoryTransKey, string smallCategoryTransKey, string val)
    {
      SetString(string.Format("HELP_{0}/{1}", bigCategoryTransKey, smallCategoryTransKey), val);
    }
    #endregion

    #region ShopService
    public List<long> ShopNew
    {
      get { return GetListLong("ShopCommodity__NEW"); }
      set { SetListLong("ShopCommodity__NEW", value); }
    }
    #endregion

    #region NavigationTextService
    public List<long> GetCreatingSoldierBuildingsForNavi()
    {
      return GetListLong("NavigationText_CreatingSoldierBuildings");
    }

    public void SetCreatingSoldierBuildingsForNavi(List<long> ids)
    {
      SetListLong("NavigationText_CreatingSoldierBuildings", ids);
    }
    #endregion

    #region CityService
    public List<long> CITY_READ_BUILDINGS
    {
      get { return GetListLong("CITY_READ_BUILDINGS"); }
      set { SetListLong("CITY_READ_BUILDINGS", value); }
    }
    #endregion

    #region ProductionSituationService
    public int GetCivilizationAgeEvolveProgress(int civilizationId)
    {
      var result = GetLong(string.Format("Civilization_{0}_AgeEnvolved", civilizationId));
      // A missing entry reads as step 1, not 0.
      if (!result.HasValue)
        return 1;

      return (int)result.Value;
    }

    public void SetCivilizationAgeEvolveProgress(int civilizationId, int step)
    {
      SetLong(string.Format("Civilization_{0}_AgeEnvolved", civilizationId), step);

      // Runs on every call, even when SetLong skipped an unchanged value.
      G.objectiveService.SetIncreaseAgeObjective(civilizationId, step);
    }

    /// <summary>
    /// 0なら未解放
    /// </summary>
    public int GetUnlockedCivilizationProgress(int civilizationId)
    {
      var result = GetLong(string.Format("Civilization_{0}_Unlocked", civilizationId));
      if (!result.HasValue)
        return 0;

      return (int)result.Value;
    }

    public void SetUnlockedCivilizationProgress(int civilizationId)
    {
      // Always writes 1, so this setter cannot return a civilization to the 0 state.
      SetLong(string.Format("Civilization_{0}_Unlocked", civilizationId), 1);
    }
    #endregion

    #region TitleService
    public List<long> readtitles
    {
      get { return GetListLong("readtitles"); }
      set { SetListLong("readtitles", value); }
    }
    #endregion

    #region ObjectiveService
    public List<long> readobjectives
    {
      get { return GetListLong("readobjectives"); }
      set { SetListLong("readobjectives", value); }
    }

    public List<long> ReadEventObjectives
    {
      get { return GetListLong("ReadEventObjectives"); }
      set { SetListLong("ReadEventObjectives", value); }
    }
    public long ReadDailyObjectivesTerm
    {
      get
      {
        var result = GetLong("ReadDailyObjectivesTerm");
        return result.HasValue ? result.Value : 0;
      }
      set { SetLong("ReadDailyObjectivesTerm", value); }
    }
    public List<long> ReadDailyObjectives
    {
      get { return GetListLong("ReadDailyObjectives"); }
      set { SetListLong("ReadDailyObjectives", value); }
    }
    #endregion

    #region EmblemService
    public List<long> ReadEmblems
    {
      get { return GetListLong("reademblems"); }
      set { SetListLong("reademblems", value); }
    }
    #endregion

    #region HeroService
    public List<long> NewHeroes
    {
      get { return GetListLong("NewHeroes"); }
      set { SetListLong("NewHeroes", value); }
    }
    #endregion

    #region AllianceService
    public List<long> ReadAllianceMembers
    {
      get
      {
        // An empty or missing list reads as a new list holding only playerService's ID. This
        // default is not written back.
        var ids = GetListLong("ReadAllianceMembers");
        if (ids == null || ids.Count <= 0)
          return new List<long> { G.playerService.ID };

        return ids;
      }
      set { SetListLong("ReadAllianceMembers", value); }
    }

    public List<long> ReadAllianceJoinApplications
    {
      get
      {
        var value = GetListLong("ReadAllianceJoinApplications");
        // A missing list reads as a fresh empty list, which is also not stored.
        if (value == null)
          return new List<long>();

        return value;
      }
      set { SetListLong("ReadAllianceJoinApplications", value); }
    }
    #endregion

    #region OptionService
    public bool CanConnectFacebook
    {
      // Any nonzero stored value reads as true.
      get { var result = GetLong("OptionService__FACEBOOK"); return (result.HasValue ? result.Value : 0) != 0; }
      set { SetLong("OptionService__FACEBOOK", value ? 1 : 0); }
    }

    public bool CanConnectTwitter
    {
      get { var result = GetLong("OptionService__TWITTER"); return (result.HasValue ? result.Value : 0) != 0; }
      set { SetLong("OptionService__TWITTER", value ? 1 : 0); }
    }

    public bool CanConnectGoogle
    {
      get { var result = GetLong("OptionService__GOOGLE"); return (result.HasValue ? result.Value : 0) != 0; }
      set { SetLong("OptionService__GOOGLE", value ? 1 : 0); }
    }
    #endregion

    #region ReviewRequestService
    public int? ReviewRequestCurrentVersion
    {
      // The getter yields null when unset. These nullable setters call value.Value, so assigning
      // null throws InvalidOperationException.
      get { var result = GetLong("ReviewRequestService__VERSION"); return result.HasValue ? (int?)result : null; }
      set { SetLong("ReviewRequestService__VERSION", value.Value); }
    }

    public long? ReviewRequestLastUpgraded
    {
      get { return GetLong("ReviewRequestService__LAST_UPGRADED"); }
      set { SetLong("ReviewRequestService__LAST_UPGRADED", value.Value); }
    }
    #endregion

    #region EasyTutorialService
    public long? EasyTutorialProgress
    {
      get { return GetLong("EasyTutorial_PROGRESS"); }
      set { SetLong("EasyTutorial_PROGRESS", value.Value); }
    }
    #endregion

    #region OpenEffectService
    public int? OpenEffectCampaignCategoryId
    {
      get { var result = GetLong("OpenEffect_CampaignCategoryId"); return result.HasValue ? (int?)result : null; }
      set { SetLong("OpenEffect_CampaignCategoryId", value.Value); }
    }
    #endregion

    public string LastFocusedWorldMapInfo
    {
      get { return GetString("WorldMap_LastFocusedInfo"); }
      set { SetString("WorldMap_LastFocusedInfo", value); }
    }

    /// <summary>
    /// When unset, indexes default to 0 and sort orders to 1. HeroListFilteringSkillId also
    /// defaults to 1.
    /// </summary>
    public int HeroListFilteringSoldierCategoryIndex
    {
      get { var result = GetLong("HeroListFilteringSoldierCategoryIndex"); return result.HasValue ? (int)result : 0; }
      set { SetLong("HeroListFilteringSoldierCategoryIndex", value); }
    }

    public int HeroListFilteringSkillId
    {
      get { var result = GetLong("HeroListFilteringSkillId"); return result.HasValue ? (int)result : 1; }
      set { SetLong("HeroListFilteringSkillId", value); }
    }

    public int HeroListSortIndex
    {
      get { var result = GetLong("HeroListSortIndex"); return result.HasValue ? (int)result : 0; }
      set { SetLong("HeroListSortIndex", value); }
    }

    public int HeroListSortOrder
    {
      get { var result = GetLong("HeroListSortOrder"); return result.HasValue ? (int)result : 1; }
      set { SetLong("HeroListSortOrder", value); }
    }

    public int SoldierListSortIndex
    {
      get { var result = GetLong("SoldierListSortIndex"); return result.HasValue ? (int)result : 0; }
      set { SetLong("SoldierListSortIndex", value); }
    }

    public int SoldierListSortOrder
    {
      get { var result = GetLong("SoldierListSortOrder"); return result.HasValue ? (int)result : 1; }
      set { SetLong("SoldierListSortOrder", value); }
    }

    public int SoldierListFilteringCategoryIndex
    {
      get { var result = GetLong("SoldierListFilteringCategoryIndex"); return result.HasValue ? (int)result : 0; }
      set { SetLong("SoldierListFilteringCategoryIndex", value); }
    }

    public int TrainingSoldierListSortIndex
    {
      get { var result = GetLong("TrainingSoldierListSortIndex"); return result.HasValue ? (int)result : 0; }
      set { SetLong("TrainingSoldierListSortIndex", value); }
    }

    public int TrainingSoldierListSortOrder
    {
      get { var result = GetLong("TrainingSoldierListSortOrder"); return result.HasValue ? (int)result : 1; }
      set { SetLong("TrainingSoldierListSortOrder", value); }
    }

    public int HomeBuildingListFilteringIndex
    {
      get { var result = GetLong("HomeBuildingListFilteringIndex"); return result.HasValue ? (int)result : 0; }
      set { SetLong("HomeBuildingListFilteringIndex", value); }
    }

    public int HomeMilitaryListSortIndex
    {
      get { var result = GetLong("HomeMilitaryListSortIndex"); return result.HasValue ? (int)result : 0; }
      set { SetLong("HomeMilitaryListSortIndex", value); }
    }

    public int HomeMilitaryListSortOrder
    {
      get { var result = GetLong("HomeMilitaryListSortOrder"); return result.HasValue ? (int)result : 1; }
      set { SetLong("HomeMilitaryListSortOrder", value); }
    }

    public int HomeWeaponListSortIndex
    {
      get { var result = GetLong("HomeWeaponListSortIndex"); return result.HasValue ? (int)result : 0; }
      set { SetLong("HomeWeaponListSortIndex", value); }
    }

    public int HomeWeaponListSortOrder
    {
      get { var result = GetLong("HomeWeaponListSortOrder"); return result.HasValue ? (int)result : 1; }
      set { SetLong("HomeWeaponListSortOrder", value); }
    }

    public long LoginNewsRead
    {
      get { var result = GetLong("LoginNewsRead"); return result.HasValue ? result.Value : 0; }
      set { SetLong("LoginNewsRead", value); }
    }

    public long LoginBonusReceived
    {
      get { var result = GetLong("LoginBonusReceived"); return result.HasValue ? result.Value : 0; }
      set { SetLong("LoginBonusReceived", value); }
    }

    /// <summary>
    /// Write-only. Setting a different id, or any id for the first time, first resets the three
    /// read ids to 0 and both read lists to empty, then stores the id. After that,
    /// ReadAllianceMembers reads back as the player's own ID. Setting the same id again leaves them
    /// alone.
    /// </summary>
    public long ReadingAllianceId
    {
      set
      {
        var result = GetLong("ReadingAllianceId");
        if (!result.HasValue || value != result.Value)
        {
          AllianceBbsReadId = 0;
          AllianceActivityReadId = 0;
          AllianceRevengeReadId = 0;
          ReadAllianceMembers = new List<long>();
          ReadAllianceJoinApplications = new List<long>();
        }

        SetLong("ReadingAllianceId", value);
      }
    }

    public long AllianceBbsReadId
    {
      get
      {
        var result = GetLong("AllianceBbsReadId");
        if (!result.HasValue)
          return 0;

        return result.Value;
      }
      set { SetLong("AllianceBbsReadId", value); }
    }

    public long AllianceActivityReadId
    {
      get
      {
        var result = GetLong("AllianceActivityReadId");
        if (!result.HasValue)
          return 0;

        return result.Value;
      }
      set { SetLong("AllianceActivityReadId", value); }
    }

    public long AllianceRevengeReadId
    {
      get
      {
        var result = GetLong("AllianceRevengeReadId");
        if (!result.HasValue)
          return 0;

        return result.Value;
      }
      set { SetLong("AllianceRevengeReadId", value); }
    }

    public bool IsClearAsyncBattleTutorialDisplay
    {
      get { var result = GetLong("IsClearAsyncBattleTutorialDisplay"); return (result.HasValue ? result.Value : 0) != 0; }
      set { SetLong("IsClearAsyncBattleTutorialDisplay", value ? 1 : 0); }
    }

    public GuideObjectiveTutorialProgress GuideObjectiveTutorialProgress
    {
      // Enums are stored as their int value. A missing entry casts 0 to the enum type.
      get { var result = GetLong("GuideObjectiveTutorialProgress"); return (GuideObjectiveTutorialProgress)(result.HasValue ? result.Value : 0); }
      set { SetLong("GuideObjectiveTutorialProgress", (int)value); }
    }

    public TechnologyTutorialProgress TechnologyTutorialProgress
    {
      get { var result = GetLong("TechnologyTutorialProgress"); return (TechnologyTutorialProgress)(result.HasValue ? result.Value : 0); }
      set { SetLong("TechnologyTutorialProgress", (int)value); }
    }
    /// <summary>
    /// True/成人　False/未成年
    /// </summary>
    public bool IsAdult
    {
      get { var result = GetLong("IsAdult"); return (result.HasValue ? result.Value : 0) != 0; }
      set { SetLong("IsAdult", value ? 1 : 0); }
    }

    public bool IsBattleRobEncounter
    {
      get { var result = GetLong("IsBattleRobEncounter"); return (result.HasValue ? result.Value : 0) != 0; }
      set { SetLong("IsBattleRobEncounter", value ? 1 : 0); }
    }

    public bool IsBattleRobLoseEvent
    {
      get { var result = GetLong("IsBattleRobLoseEvent"); return (result.HasValue ? result.Value : 0) != 0; }
      set { SetLong("IsBattleRobLoseEvent", value ? 1 : 0); }
    }

    public bool IsShowBattleRobExpect
    {
      get { var result = GetLong("IsShowBattleRobExpect"); return (result.HasValue ? result.Value : 0) != 0; }
      set { SetLong("IsShowBattleRobExpect", value ? 1 : 0); }
    }
  }
}
