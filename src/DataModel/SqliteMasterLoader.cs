/*
 * Builds the master-data repositories over an SQLite connection and assigns them to fields of G.
 * Preload sets up what is needed at first start: the UI dictionary mapping, asset bundle data, and
 * the Localizer for the given language. Load assigns the full set of master repositories, all
 * constructed over the same connection. GetVersion reads the master database version.
 * GetTemporarySoundMasterConnector returns a sound repository without storing it anywhere.
 */
using Sisters;
using DataStorage;
using DataModelImplements;

namespace DataModel
{
    /// <summary>
    /// 端末DB参照リポジトリ生成クラス.
    /// </summary>
    public class SqliteMasterLoader
    {
        /// <summary>
        /// 仮のサウンドマスターリポジトリを生成します。
        /// </summary>
        public static ISoundMasterRepository GetTemporarySoundMasterConnector(SqliteConnection conn)
        {
            // The platform code comes from APIServerConnection here, while Load takes it as a
            // parameter.
            return new DataStorageImplements.SoundMasterRepositorySqlite(conn, APIServerConnection.PlatformCode);
        }

        /// <summary>
        /// 初回起動時に必要なマスタデータのロード/リポジトリを生成します。
        /// </summary>
        public static void Preload(SqliteConnection conn, LanguageCode lang)
        {
            // Each call replaces these fields with new instances built over the connection passed
            // in.
            G.uiDicMapping = new UIDicMappingSqlite(conn);
            
            G.assetbundleMRepos = new DataStorageImplements.AssetBundleRepositorySqlite(conn);

            // 依存性を注入
            Localizer.Initialize(conn, lang);
            
        }

        /// <summary>
        /// 端末依存情報を保持する各種マスターデータのロード/リポジトリを生成します。
        /// </summary>
        public static void Load(SqliteConnection conn, int platformCode)
        {
            // Every repository below receives the same connection. Calling Load again overwrites
            // each field with a fresh instance.
            G.buildingMRepos = new BuildingMasterRepositorySqlite(conn);
            G.deckMRepos = new DeckServiceRepositorySqlite(conn);
            G.helpMRepos = new HelpMasterRepositorySqlite(conn);
            G.itemMRepos = new ItemMasterRepositorySqlite(conn);
            G.shopMRepos = new ShopMasterRepositorySqlite(conn);
            G.technologyMRepos = new TechnologyMasterDataSqlite(conn);
            G.unitMRepos = new UnitMasterRepositorySqlite(conn);
            G.battleMRepos = new AsyncBattleMasterRepoSqlite(conn);
            G.battleRobMRepos = new BattleRobMasterDataRepoSqlite(conn);
            G.purchaseMRepos = new PurchaseMasterRepositorySqlite(conn);
            G.campaignMRepos = new DataStorageImplements.CampaignMasterRepositorySqlite(conn);
            G.allianceMRepos = new DataStorageImplements.AllianceMasterRepositorySqlite(conn);
            G.countryMRepos = new DataStorageImplements.CountryMasterRepositorySqlite(conn);
            G.gameElementDictionary = new DataStorageImplements.GameElementDictionarySqlite(conn);
            G.constant = new ConstantMasterRepositorySqlite(conn);
            G.messageLoadingScreen = new MessageLoadingScreenSqlite(conn);
            G.topMessageMRepos = new TopMessageMasterRepositorySqlite(conn);
            G.playerMRepos = new DataStorageImplements.PlayerMasterRepositorySqlite(conn);
            G.objectiveMRepos = new DataStorageImplements.ObjectiveMasterRepositorySqlite(conn);
            G.secretboxMRepos = new DataStorageImplements.SecretBoxMasterRepositorySqlite(conn);
            G.ngWordMRepos = new NgWordMasterRepositorySqlite(conn);
            G.tireMRepos = new DataStorageImplements.TireMasterRepositorySqlite(conn);
            // Only the sound repository also takes the platform code.
            G.soundMRepos = new DataStorageImplements.SoundMasterRepositorySqlite(conn, platformCode);
            G.tutorialMRepos = new DataStorageImplements.TutorialMasterRepositorySqlite(conn);
            G.motionEventMRepos = new DataStorageImplements.MotionMasterRepositorySqlite(conn);
            G.parameter = new ParameterMasterRepositorySqlite(conn);
            // The parameter repository and its override repository are created side by side from
            // the same connection.
            G.parameterOverride = new ParameterOverrideMasterRepositorySqlite(conn);
            G.achievementMRepos = new DataStorageImplements.AchievementMasterRepositorySqlite(conn);
            G.chronicleMRepos = new DataStorageImplements.ChronicleMasterRepositorySqlite(conn);
            G.heroTrimmingMRepos = new DataStorageImplements.HeroTrimmingMasterRepositorySqlite(conn);
            G.dominanceMRepos = new DataStorageImplements.DominanceMasterRepositorySqlite(conn);
            G.loseTextMRepos = new LoseTextMasterRepositorySqlite(conn);
            G.syncMRepos = new DataStorageImplements.SyncMasterRepoSqlite(conn);
            G.battleAISettingMRepos = new DataStorageImplements.BattleAISettingMasterRepoSqlite(conn);
            G.directHelpMRepos = new DirectHelpMasterRepositorySqlite(conn);
        }

        /// <summary>
        /// マスターDatabaseバージョンを取得します
        /// </summary>
        public static int GetVersion(SqliteConnection conn)
        {
            // The version is read from the first column of the masterdata_version table.
            string stm = "SELECT version FROM masterdata_version";
            using (SqliteReader reader = conn.ExecuteQuery(stm))
            {
                // The loop body returns on the first row, so any further rows are ignored. The
                // using block still disposes the reader on that early return.
                while (reader.Read())
                {
                    return reader.GetInt32(0);
                }
            }
            // An empty result yields 0.
            return 0;
        }
    }
}
