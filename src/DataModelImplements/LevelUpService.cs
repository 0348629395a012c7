using DataModel;
using Sisters;
using DataModelRemote;

namespace DataModelImplements {
    /// <summary>
    /// Per-level lookups. Every getter returns -1 when the master row for that level is missing, so
    /// callers must check for -1 first.
    /// </summary>
    public class LevelUpService : ILevelUpService {
        #region 良く分かんない

        public LevelUpService () {
        }

        /// <summary>
        /// Gets the multi building limit.
        /// </summary>
        /// <returns>The multi building limit.</returns>
        /// <param name="level">Level.</param>
        public int GetMultiBuildLimit (int level) {
            PersonLevelMaster personLevelMaster = G.playerMRepos.GetPersonLevelMaster (level);
            if (personLevelMaster == null) {
                return -1;
            }
            return personLevelMaster.multi_build_limit;
        }

        /// <summary>
        /// Gets the build limit.
        /// </summary>
        /// <returns>The build limit.</returns>
        /// <param name="classId">Class identifier.</param>
        /// <param name="level">Level.</param>
        public int GetBuildLimit (int classId, int level) {
            BuildingLimitMaster buildingLimitMaster = G.buildingMRepos.GetBuildingLimitMaster (classId, level);
            if (buildingLimitMaster == null) {
                return -1;
            }
            return buildingLimitMaster.build_limit;
        }

        /// <summary>
        /// Gets the current civilization.
        /// </summary>
        /// <value>The current civilization.</value>
        public ICivilization CurrentCivilization {
            get {
                return G.playerCivilization.CurrentCivilization;
            }
        }

        /// <summary>
        /// Gets the civilization.
        /// </summary>
        /// <returns>The civilization.</returns>
        /// <param name="civilizationId">Civilization identifier.</param>
        public ICivilization GetCivilization (int civilizationId) {
            return G.playerCivilization.GetCivilization (civilizationId);
        }

        /// <summary>
        /// Gets the name of the civilization.
        /// </summary>
        /// <value>The name of the civilization.</value>
        public string CivilizationName {
            get {
                return CurrentCivilization.CivilizationMaster.Name;
            }
        }

        /// <summary>
        /// 文明ポイント
        /// </summary>
        public int CurrentCivilizationPoint {
            get {
                return G.playerService.CivilizationPoint;
            }
        }

        /// <summary>
        /// 文明の技術開発レベルが上がると文明ポイントが得られる
        /// </summary>
        /// <returns>The gained civilization point.</returns>
        /// <param name="level">Level.</param>
        public int GetGainedCivilizationPoint (int level) {
            return GetGainedCivilizationPoint (CurrentCivilization.CivilizationID, level);
        }

        /// <summary>
        /// 文明の技術開発レベルが上がると文明ポイントが得られる
        /// </summary>
        /// <returns>The gained civilization point.</returns>
        /// <param name="level">Level.</param>
        public int GetGainedCivilizationPoint (int civilizationId, int level) {
            CivilizationLevelMaster civilizationLevelMaster = G.technologyMRepos.GetCivilizationLevelMaster (civilizationId, level);
            if (civilizationLevelMaster == null) {
                return -1;
            }
            return civilizationLevelMaster.civilization_point;
        }

        /// <summary>
        /// Gets the hero model with level.
        /// </summary>
        /// <returns>The hero model with level.</returns>
        /// <param name="iHero">I hero.</param>
        /// <param name="level">Level.</param>
        public IHero GetHeroModelWithLevel (IHero iHero, int level) {
            Hero hero = (Hero)G.deckService.GetHeroByID (iHero.person_hero_id);
            // This builds a copy of the owned hero at the given level, keeping its exp and cap-up
            // count, for previews; the stored hero is not changed.
            Hero levelAppliedHero = new Hero (hero.person_hero_id, hero.HeroMId, level, hero.Exp, hero.LevelCapUpCount, hero.CreatedAt, null, null);
            return levelAppliedHero;
        }

        /// <summary>
        /// 次のレベルに必要なみほう経験値
        /// </summary>
        /// <returns>The person exp.</returns>
        /// <param name="level">Level.</param>
        public int NeedPersonExp (int level) {
            // The value is cumulative(level+1) minus cumulative(level). For example, 1500 - 1000
            // gives 500. At the top level there is no next row, so it returns -1.
            int exp = AccumPersonExp (level + 1);
            if (exp < 0) {
                return -1;
            }
            // If the current level's row is missing, this gives exp + 1 instead of -1, because the
            // -1 is subtracted.
            return exp - AccumPersonExp (level);
        }

        /// <summary>
        /// 到達以下に必要な累積経験値
        /// </summary>
        /// <returns>The person exp.</returns>
        /// <param name="level">Level.</param>
        public int AccumPersonExp (int level) {
            PersonLevelMaster personMaster = G.playerMRepos.GetPersonLevelMaster (level);
            if (personMaster != null) {
                return personMaster.level_exp;
            }
            return -1;
        }

        /// <summary>
        /// 次のレベルに必要なユニット経験値
        /// </summary>
        /// <returns>The hero exp.</returns>
        /// <param name="hero">Hero.</param>
        /// <param name="level">Level.</param>
        public int NeedHeroExp (IHero hero, int level) {
            int exp = AccumHeroExp (hero, level + 1);
            if (exp < 0) {
                return -1;
            }
            return exp - AccumHeroExp (hero, level);
        }


        /// <summary>
        /// 到達以下に必要な累積経験値
        /// </summary>
        /// <returns>The hero exp.</returns>
        /// <param name="hero">Hero.</param>
        /// <param name="level">Level.</param>
        public int AccumHeroExp (IHero hero, int level) {
            // This assumes the concrete Hero type; any other IHero implementation throws
            // InvalidCastException.
            int hero_id = ((Hero)hero).HeroMId;
            HeroLevelMaster heroLevelMaster = G.unitMRepos.GetHeroLevelMaster (hero_id, level);
            if (heroLevelMaster != null) {
                return heroLevelMaster.level_exp;
            }
            return -1;
        }

        /// <summary>
        /// 次のレベルに必要な文明経験値
        /// </summary>
        /// <returns>The civil exp.</returns>
        /// <param name="level">Level.</param>
        public int NeedCivilExp (int level) {
            int exp = AccumCivilExp (level + 1);
            if (exp < 0) {
                return -1;
            }
            return exp - AccumCivilExp (level);
        }

        /// <summary>
        /// 到達以下に必要な累積経験値
        /// </summary>
        /// <returns>The civil exp.</returns>
        /// <param name="level">Level.</param>
        public int AccumCivilExp (int level) {
            // This uses the player's current civilization. Call the two-argument overload for any
            // other civilization.
            int civilizationId = CurrentCivilization.CivilizationID;
            return AccumCivilExp (civilizationId, level);
        }

        /// <summary>
        /// ユーザーの現在の文明以外の情報を取得する時などに叩く
        /// </summary>
        /// <returns>The civil exp.</returns>
        /// <param name="civilizationId">Civilization identifier.</param>
        /// <param name="level">Level.</param>
        public int AccumCivilExp (int civilizationId, int level) {
            CivilizationLevelMaster civilizationLevelMaster = G.technologyMRepos.GetCivilizationLevelMaster (civilizationId, level);
            if (civilizationLevelMaster != null) {
                return civilizationLevelMaster.level_exp;
            }
            return -1;
        }

        /// <summary>
        /// 次のレベルに必要なアライアンス経験値
        /// </summary>
        /// <returns>The alliance exp.</returns>
        /// <param name="level">Level.</param>
        public int NeedAllianceExp (int level) {
            int exp = AccumAllianceExp (level + 1);
            if (exp < 0) {
                return -1;
            }
            return exp - AccumAllianceExp (level);
        }

        /// <summary>
        /// 到達以下に必要な累積経験値
        /// </summary>
        /// <returns>The alliance exp.</returns>
        /// <param name="level">Level.</param>
        public int AccumAllianceExp (int level) {
            // Alliance levels store their cumulative threshold in need_exp, not level_exp.
            AllianceLevelMaster civilizationLevelMaster = G.allianceMRepos.GetAllianceLevelMaster (level);
            if (civilizationLevelMaster != null) {
                return civilizationLevelMaster.need_exp;
            }
            return -1;
        }

        #endregion
    }
}
