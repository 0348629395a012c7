using UnityEngine;
using System;
using System.Collections;
using System.Linq;
using Sisters;
using DataModel;
using DataStorageImplements;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// Model.
/// This class Model is a code that manages the acquisition, creation, deletion of the data in the game record.
/// Only this class is permitted to read and write data from Interface- "IDataModel" only.
/// All classes Cannot use the Implements-class of the DataStorage- side directly, without exception.
/// </summary>
public class Model : MonoBehaviour
{

    /// <summary>
    /// Asset bundle list from the last master version response; PreDownloadAssetBundles reads it,
    /// so PrepareMasterData must have completed first or the list passed on is null.
    /// </summary>
    private static ICollection<AssetBundleInfo> predownloadFiles = null;

    /// <summary>
    /// Ons the resume.
    /// </summary>
    public event Action OnResume;
    /// <summary>
    /// Models the singleton instance.
    /// </summary>
    public static Model Instance { get; private set; }
    /// <summary>
    /// Day count of the last finished login, 0 until FinishLogin runs; IsRequireCheckConsecutiveDay
    /// treats 0 as "not logged in yet".
    /// </summary>
    public static int LoginDay { get; private set; }

    /// <summary>
    /// When this instance is Awake, it is called.
    /// </summary>
    private void Awake()
    {
        // Set before the rest of Awake so anything reached from setup can already use
        // Model.Instance.
        Instance = this;
        // The data composition must exist before the sound caches and SoundManager, whose bank
        // lookup later reads the repositories held by G.
        this.DataModelSetUp();
        this.soundBankNameCache = new Dictionary<string, bool>();
        this.soundEventMasterCache = new Dictionary<string, List<SoundBankEventMaster>>();
        // SoundManager keeps this method as its resolver, so both caches must be created above
        // before it can be called.
        SoundManager.Initialize(this.GetSoundBankPathByEventName);
        this.IsResuming = false;

        // Reset on every Awake because the property is static and would otherwise keep the
        // previous instance's login day.
        LoginDay = 0;
    }

    /// <summary>
    /// When this instance is Start, it is called.
    /// </summary>
    private void Start()
    {

    }

    /// <summary>
    /// Privates the model of the data.
    /// </summary>
    private PreDataModel preDataModel;

    /// <summary>
    /// Tutorials the model of the data.
    /// </summary>
    private TutorialModel tutorialModel;

    /// <summary>
    /// Guides the object model of the model.
    /// </summary>
    private GuideObjectiveModel guideObjModel;

    /// <summary>
    /// Gets the pre data model.
    /// </summary>
    /// <value>The pre data model.</value>
    public IPreDataModel PreDataModel
    {
        get
        {
            // Created lazily on first read and kept for the life of this Model.
            if (preDataModel == null) { preDataModel = new PreDataModel(); }
            return preDataModel;
        }
    }

    /// <summary>
    /// Gets the tutorial model.
    /// </summary>
    /// <value>The tutorial model.</value>
    public TutorialModel TutorialModel
    {
        get
        {
            if (tutorialModel == null) { tutorialModel = new TutorialModel(); }
            return tutorialModel;
        }
    }

    /// <summary>
    /// Gets the guide object model.
    /// </summary>
    /// <value>The guide object model.</value>
    public GuideObjectiveModel GuideObjModel
    {
        get
        {
            if (guideObjModel == null) { guideObjModel = new GuideObjectiveModel(); }
            return guideObjModel;
        }
    }

    /// <summary>
    /// Gets or sets the dm composition.
    /// </summary>
    /// <value>The dm composition.</value>
    public DataModelComposition D
    {
        get { return DataModelImplements.G.composition; }
        set { DataModelImplements.G.composition = value; }
    }

    /// <summary>
    /// Gets or sets the dm observer.
    /// </summary>
    /// <value>The dm observer.</value>
    public DataModelObserver DObserver { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether this <see cref="Model"/> logged in.
    /// </summary>
    /// <value><c>true</c> if logged in; otherwise, <c>false</c>.</value>
    public bool LoggedIn { get; set; }

    /// <summary>
    /// Set from the master version response; while true, the ad and tracking SDKs are neither
    /// started nor given the player ID.
    /// </summary>
    public bool IsReview { get; private set; }

    /// <summary>
    /// Gets or sets the battle results.
    /// </summary>
    /// <value>The battle results.</value>
    public DataModel.BattleResults battleResults { get; set; }

    public bool usingDebugDataModel { get; private set; }

    /// <summary>
    /// Datas the model set up.
    /// </summary>
    private void DataModelSetUp()
    {
        // Replaces the shared composition in G, so a second Model instance would drop the first
        // one's data.
        D = new DataModelComposition();

        DataModelImplements.G.uiDicMapping = new UIDicMappingBuildin();
    }

    /// <summary>
    /// InjectMap
    /// </summary>
    /// <param name="mapNo"></param>
    /// <param name="mapObjectNo"></param>
    /// <param name="timeLimit"></param>
    [System.Diagnostics.Conditional("DEBUG")]
    public void InjectMap(int mapNo, int mapObjectNo, int timeLimit = 120, int mapId = 1)
    {
    }

    /// <summary>
    /// Must run before login or master data calls, since they go through the clock and connection
    /// stored in G here.
    /// </summary>
    public void InitConnection()
    {
        usingDebugDataModel = false;

        RuntimeClock clock = RuntimeClock.Instance;

        DataModelImplements.G.Clock = clock;

        DataModelImplements.G.connection = new APIServerConnection(true);

        DataModelRemoteLoader.SetUp();
    }


    /// <summary>
    /// Creates the account.
    /// </summary>
    /// <param name="name">Name.</param>
    /// <param name="civilization">Civilization.</param>
    /// <param name="language">Language.</param>
    /// <param name="onLoginComplete">On login complete.</param>
    public void CreateAccount(string name, CivilizationType civilization, LanguageCode language, PersonDataLink dataLink, Action onLoginComplete)
    {
        // Register a new account with the server
        DataModelImplements.AccountService svc = new DataModelImplements.AccountService();
        string naming = name;
        // The callback runs FinishLogin before the caller's handler, so the caller already sees
        // LoggedIn and the observer set.
        svc.Create(
              () => { this.FinishLogin(); onLoginComplete(); } // Account creation succeeded
            , naming
            , (int)civilization
            , (int)language
            , dataLink
        );
    }

    /// <summary>
    /// Login the specified onLoginComplete.
    /// </summary>
    /// <param name="onLoginComplete">On login complete.</param>
    public void Login(Action onLoginComplete, bool shouldCountForUserReview)
    {
        DataModelImplements.AccountService svc = new DataModelImplements.AccountService();
        // The success handler may call Login again; shouldCountForUserReview is passed as false
        // then so the retry is not counted twice.
        svc.Login(() =>
        {
            // Restore commands stored locally
            CommandQueue commandQueue = DataModelImplements.G.commandQueue;
            // Commands left from an earlier session are reloaded after the last ID the queue
            // already knows.
            List<InteriorCommand> restored = InteriorCommandManager.Instance.Restore(commandQueue.LastId);
            commandQueue.SetCommands(restored);

            // Restored commands are sent to the server first and login is retried; login only
            // finishes once the queue comes back empty.
            if (commandQueue.Count > 0 && DataModelImplements.G.playerService.IsTutorialClear)
            {
                DataModelImplements.G.objectiveService.UpdateStatisticForInterirorRestore(restored);
                DataModelImplements.G.interiorServiceRemote.Save(() =>
               {
                   InteriorCommandManager.Instance.Cleanup();
                   // Recursive retry after Cleanup; if restore keeps returning commands this loops
                   // through another save and login.
                   Login(onLoginComplete, false);
               }, true);
            }
            else
            {
                //get all alliance data of the user
                if (DataModelImplements.G.allianceService.MyAlliance != null)
                {
                    // Only set when the player belongs to an alliance; otherwise the previous
                    // value stays.
                    DataModelImplements.G.personDataService.ReadingAllianceId = DataModelImplements.G.allianceService.MyAlliance.ID;
                }

                Battle.Log.BaseLogManager.BackupSend();
                this.FinishLogin();
                onLoginComplete();
            }
        }, shouldCountForUserReview);
    }

    private void FinishLogin()
    {
        // Start DataModel observer
        this.DObserver = new DataModel.DataModelObserver();
        // Autosave is turned on only after login succeeds, so nothing is saved before an account
        // is loaded.
        this.DObserver.Autosave = true;

        // Login operations succeeded
        this.LoggedIn = true;

        // Initialize Tutorial status
        this.TutorialModel.ApplySaveData();

        // Ad ID binding only happens when login finishes in the Opening or Home scene.
        if (Application.loadedLevelName == SceneName.Opening.ToString() || Application.loadedLevelName == SceneName.Home.ToString())
        {
            this.SetIdToAd();
        }

        DefaultPurchaseCommand command = DefaultPurchaseCommand.Instance;
        // Pending purchases are resumed only where billing is supported.
        if (Jackpot.Billing.BillingService.Instance.IsBillingSupported())
        {
            command.Resume();
        }

        // Written last so it reflects the server clock of this login, for the consecutive day
        // checks.
        LoginDay = TimeUtil.TotalDaysInAoeTime(DataModelImplements.G.Clock.Now);
    }

    /// <summary>
    /// True when the current day count is past the reference day, for example now 105 and reference
    /// 104 gives 1 &gt; 0, so true; the same day gives false.
    /// </summary>
    public bool IsConsecutiveDay(bool isCheckLoginBonusReceived)
    {
        int now = TimeUtil.TotalDaysInAoeTime(DataModelImplements.G.Clock.Now);
        if (isCheckLoginBonusReceived)
        {
            return now - DataModelImplements.G.personDataService.LoginBonusReceived > 0;
        }
        else
        {
            return now - LoginDay > 0;
        }
    }

    public bool IsRequireCheckConsecutiveDay()
    {
        // False when no login has finished, no login bonus was ever received, or the tutorial is
        // not cleared; in those cases there is nothing to compare.
        if (LoginDay == 0 || DataModelImplements.G.personDataService.LoginBonusReceived == 0 || !DataModelImplements.G.playerService.IsTutorialClear)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// PrepareMasterData
    /// </summary>
    public void PrepareMasterData(Action onMasterSetupComplete)
    {
        // The version response drives review mode, ad setup, the font bundle, master DB setup and
        // the bundle list for predownload, all from one call.
        DataModelImplements.G.accountServiceRemote.GetMasterDataVersion(BundleUrlManager.AbPlatformType, (GetMasterVersionResponse response) =>
        {
            this.IsReview = response.is_review;
            this.InitializeAd();
            // First throws if no bundle name starts with "font-", which stops master setup.
            AssetBundleInfo fontBundle = response.asset_bundles.Where(t => t.file_name.StartsWith("font-")).First();
            Game.Instance.LocalizationFont.FontBundleName = fontBundle.file_name;
            // The DB is set up for this version, hash and language, and only loaded once setup
            // reports completion.
            LoadDB.Instance.Setup(response.version, response.hash, DeviceInfo.Instance.LanguageCode, () =>
            {
                LoadDB.Instance.Load(APIServerConnection.PlatformCode, onMasterSetupComplete);
            });

            // Stored after Setup is started, but before its callback can have run, so a
            // predownload started from onMasterSetupComplete sees it.
            predownloadFiles = response.asset_bundles;
        });
    }
    /// <summary>
    /// PredownloadAssetBundles
    /// </summary>
    public void PreDownloadAssetBundles(Action onPredownloadFinished)
    {
        BundleUrlManager.SetFileList(predownloadFiles);
        // Already cached bundles are removed from the list so only missing ones are downloaded.
        ICollection<string> files = ResourceManager.CleanupDownloadList(BundleUrlManager.GetFileList());
        ResourceManager.DownloadAssetBundles(files, (long speed, long currentBytes, long totalBytes, long currentFileNum, long FailedFileNum) =>
        {
            // Progress callback; all work waits until the byte count reaches the total.
            if (currentBytes == totalBytes)
            {
                // The file list is cleared before the result is handled, on success and on
                // failure.
                BundleUrlManager.SetFileList(null);
                if (FailedFileNum == 0)
                {
                    onPredownloadFinished();
                }
                else
                {
                    // Any failed file shows an error dialog whose only button reboots the app;
                    // onPredownloadFinished is not called.
                    Game.Instance.Launcher.Launch(UISceneManager.Instance.ForceCloseLoadingIndicatorScreen(() =>
                    {
                        UICommonDialog.Show(DMUtility.GetDicMappedString("UI_ERROR_DIALOG_DATA_DOWNLOAD_DES"), UICommonDialog.ButtonType.Positive, (type) =>
                        {
                            RebootController.Execute(true);
                        }, true);
                    }));
                }
            }
        });
    }

    /// <summary>
    /// InitializeAd
    /// </summary>
    private void InitializeAd()
    {
        /// noting for do to AD
        if (!this.IsReview && AppConfig.IsReleaseBuild)
        {
            Tenjin tenjin = Tenjin.getInstance("YOUR_TENJIN_API_KEY");
            tenjin.Connect();

            Partytrack.start(AppConfig.PartytrackAppId, AppConfig.PartytrackAppKey);
        }
    }

    /// <summary>
    /// Binds the player ID for Partytrack; needs a logged-in PlayerService, so it is only called
    /// from FinishLogin.
    /// </summary>
    private void SetIdToAd()
    {
        /// noting for do to AD
        if (!this.IsReview && AppConfig.IsReleaseBuild)
        {
            Partytrack.setConfigure(Partytrack.ClientID, Model.Instance.D.PlayerService.ID.ToString());
        }
    }

    /// <summary>
    /// Bank path to whether its file exists on local storage, so each path hits the file system
    /// once until the cache is reset.
    /// </summary>
    private Dictionary<string, bool> soundBankNameCache;
    /// <summary>
    /// Event name to its sound bank rows from master data; events without rows are not stored and
    /// are looked up again each time.
    /// </summary>
    private Dictionary<string, List<SoundBankEventMaster>> soundEventMasterCache;

    public void ResetSoundBankNameCache()
    {
        if (this.soundBankNameCache == null)
        {
            this.soundBankNameCache = new Dictionary<string, bool>();
        }
        else
        {
            this.soundBankNameCache.Clear();
        }
    }

    public void ClearSoundEventMasterCache()
    {
        if (this.soundEventMasterCache == null)
        {
            this.soundEventMasterCache = new Dictionary<string, List<SoundBankEventMaster>>();
        }
        else
        {
            this.soundEventMasterCache.Clear();
        }
    }

    /// <summary>
    /// GetSoundBankPathByEventName
    /// </summary>
    /// <param name="eventName"></param>
    /// <returns></returns>
    public ICollection<string> GetSoundBankPathByEventName(string eventName)
    {
        // built-in されているサウンドバンクに存在する場合は直ちにそれを返す
        var builtInResults = this.GetBuiltInSoundBanksByEvent(eventName);
        // Built-in banks win; master data is not read for events they contain.
        if (builtInResults.Count > 0) { return builtInResults; }

        DataStorage.ISoundMasterRepository soundBankRepository = DataModelImplements.G.soundMRepos;

        // Before master data is ready the lookup falls through to built-in banks only, and this
        // error is logged.
        if (soundBankRepository == null)
        {
            Debug.LogError(string.Format("master table connector not initialized yet. so use built-in sound bank file only: {0}", eventName));
        }

        List<SoundBankEventMaster> masterList = null;
        if (soundBankRepository != null && !this.soundEventMasterCache.TryGetValue(eventName, out masterList))
        {
            var resultList = soundBankRepository.GetSoundBanksByEvent(eventName);

            if (resultList != null)
            {
                masterList = new List<SoundBankEventMaster>(resultList);
                // Copied into a new list so later changes to the repository result cannot change
                // the cached rows.
                this.soundEventMasterCache.Add(eventName, masterList);
            }
        }

        if (masterList != null)
        {
            // The list is reused to collect the results; it is empty here because the early return
            // above left with any built-in match.
            builtInResults.Clear();

            bool exists;
            for (int i = 0, size = masterList.Count; i < size; i++)
            {
                var master = masterList[i];

                if (this.soundBankNameCache.ContainsKey(master.bank_path))
                {
                    exists = this.soundBankNameCache[master.bank_path];
                }
                else
                {
                    exists = File.Exists(Path.Combine(AkBankPathUtil.GetPlatformStoragePath(), master.bank_path));
                    this.soundBankNameCache.Add(master.bank_path, exists);
                }

                // A missing bank file falls back to built-in banks with this event; if there are
                // none the row is skipped with an error.
                if (!exists)
                {
                    var builtInBankResults = this.GetBuiltInSoundBanksByEvent(eventName);
                    // 無い場合は始めに builtin からそのイベントを含む soundbank を探し、
                    // あればそちらを使う
                    // 無ければ継続
                    if (builtInBankResults.Count > 0)
                    {
                        builtInResults.AddRange(builtInBankResults);
                    }
                    else
                    {
                        Debug.LogError(string.Format("bank file: {0} which contains event: {1} cannot be found", master.bank_path, eventName));
                        continue;
                    }
                }
                else
                {
                    builtInResults.Add(master.bank_path);
                }
            }
            // With master rows present the result may be empty when none of their files exist and
            // no built-in bank has the event.
            return builtInResults;
        }

        builtInResults = this.GetBuiltInSoundBanksByEvent(eventName);
        if (builtInResults.Count <= 0)
        {
            Debug.LogError(string.Format("event: {0} not found in any sound bank files", eventName));
        }

        return builtInResults;
    }

    private List<string> GetBuiltInSoundBanksByEvent(string eventName)
    {
        List<string> banks = new List<string>();

        // Each built-in entry maps a bank name to the events it holds; every bank holding the
        // event is returned.
        foreach (KeyValuePair<string, List<string>> kvp in SoundManager.BuiltInSounds)
        {
            if (kvp.Value.Contains(eventName))
            {
                banks.Add(kvp.Key);
            }
        }

        return banks;
    }

    /// <summary>
    /// デバイス内から、現在のプレイヤーのデータだけをリセットする
    /// 端末ID（UUID）、前回のトークン、認証回数、BGM/SE/ボイスの設定は残す
    /// メインのゲームデータは消去されるが、ローカルにキャッシュされているアセットバンドルや、オプションのBGM/SE/ボイスの
    /// 設定などはそのまま残るので、デバイスデータ全部が消えるわけではない
    /// </summary>
    public void ClearCurrentPlayer()
    {
        // String prefs kept across DeleteAll: device ID, token, shared key and platform
        // game-service links.
        var keepPrefKeys = new PrefKey[]
        {
            PrefKey.COMMON_KEY,
            PrefKey.TOKEN,
            PrefKey.UUID,
            PrefKey.GAME_CENTER_ID,
            PrefKey.GOOGLE_PLAY_ID,
            PrefKey.GOOGLE_PLAY_PASSCODE
        };
        // Int prefs kept: auth count and the three sound volume settings.
        var keepIntPrefKeys = new PrefKey[]
        {
            PrefKey.AUTH_COUNT,
            PrefKey.SOUND_BGM,
            PrefKey.SOUND_SE,
            PrefKey.SOUND_VOICE,
        };

        var dicStr = new Dictionary<PrefKey, string>();
        var dicInt = new Dictionary<PrefKey, int>();
        // Read before the wipe so they can be written back; a key never set comes back as its
        // default and is written with that default.
        foreach (var k in keepPrefKeys)
        {
            dicStr[k] = PlayerPrefs.GetString(k);
        }
        foreach (var k in keepIntPrefKeys)
        {
            dicInt[k] = PlayerPrefs.GetInt(k);
        }

        // 全部消去
        PlayerPrefs.DeleteAll();

        // 上書きしたものを戻す
        foreach (var k in keepPrefKeys)
        {
            PlayerPrefs.SetString(k, dicStr[k]);
        }
        foreach (var k in keepIntPrefKeys)
        {
            PlayerPrefs.SetInt(k, dicInt[k]);
        }
    }

    /// <summary>
    /// Determines whether this instance is resuming.
    /// </summary>
    /// <value><c>true</c> if this instance is resuming; otherwise, <c>false</c>.</value>
    public bool IsResuming { get; private set; }

    /// <summary>
    /// Ons the clock.
    /// </summary>
    public void OnClock()
    {
        // Ignored while resuming, so observer ticks and OnResume wait for the resume version check
        // to answer.
        if (this.IsResuming) { return; }
        // Only ticks in the Home scene.
        if (Application.loadedLevelName != SceneName.Home.ToString()) { return; }

        if (this.DObserver != null)
        {
            this.DObserver.OnClock();

        }
        if (this.OnResume != null)
        {
            this.OnResume();
            // OnResume fires once and its handlers are then dropped; they must be added again for
            // the next resume.
            this.OnResume = null;
        }
    }

    /// <summary>
    /// Raises the application pause event.
    /// </summary>
    /// <param name="pauseStatus">Pause status.</param>
    private void OnApplicationPause(bool pauseStatus)
    {
        // Pause and resume are only tracked in the Home scene, so a pause elsewhere leaves
        // IsResuming as it was.
        if (Application.loadedLevelName != SceneName.Home.ToString()) { return; }

        // pause状態に入った時は IsResume フラグを立てる
        if (pauseStatus)
        {
            // Set on pause and cleared only when the resume version check answers, which blocks
            // OnClock in between.
            this.IsResuming = true;
            return;
        }

        //　エラーダイアログ表示中は Resume 通信を行わない
        if (UISceneManager.Instance.Current.isErrorDialog)
        {
            // With an error dialog shown IsResuming stays true, so OnClock stays blocked until a
            // later resume finishes the check.
            return;
        }

        bool useIndicator = false;
        // The indicator is only started here when one is not already spinning, and only that one
        // is stopped in the response.
        if ((UISceneManager.Instance.State & UISceneManager.StateEnum.KuruKuru) != UISceneManager.StateEnum.KuruKuru)
        {
            UISceneManager.StartIndicator(true);
            useIndicator = true;
        }

        DataModelImplements.G.accountServiceRemote.GetMasterDataVersion(BundleUrlManager.AbPlatformType, (GetMasterVersionResponse response) =>
        {
            // restore from pause処理。このレスポンスハンドラが呼ばれた時点で IsResume フラグを落とす
            this.IsResuming = false;

            if (useIndicator)
            {
                UISceneManager.StopIndicator();
            }
        });
        LocalPushService.RemoveIconBadge();
    }

    /// <summary>
    /// Raises the application quit event.
    /// </summary>
    void OnApplicationQuit()
    {
    }

    /// <summary>
    /// Raises the destroy event.
    /// </summary>
    void OnDestroy()
    {
        // Cleared so Instance is null after the object is destroyed.
        Instance = null;
        SNSScreenCapture.DeleteImageFileIfAny();
        this.ResetSoundBankNameCache();
    }
}
