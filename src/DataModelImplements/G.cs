/*
 * Holds the program's shared services, master-data repositories, remote-service clients and server
 * connection in public static fields, so any code can reach them through G without passing
 * references around. Whatever code sets up the program assigns these fields, and any caller can
 * read or replace them at any time. Clear sets the references it names back to null and does
 * nothing else to the objects. CallAPI is a shortcut that forwards a request to whatever
 * connection is stored at the moment, so the connection must be assigned before it is used.
 */
using DataModel;
using DataModelRemote;
using DataStorage;
using Sisters;
using System.Collections.Generic;

using System;
using UnityEngine;
using System.Xml.Serialization;

namespace DataModelImplements
{
        /// <summary>
        /// The class is not static, but every member that holds data is static, so all callers
        /// share one set of references and an instance made with the constructor adds no state of
        /// its own.
        /// </summary>
        public class G
        {
            /// <summary>
            /// Typed by the IClock interface, so any clock implementation can be swapped in by
            /// assigning this field; it stays null until assigned.
            /// </summary>
            public static IClock Clock;
            /// <summary>
            /// A single shared DataModelComposition reference; Clear sets it to null together with
            /// the services below.
            /// </summary>
            public static DataModelComposition composition;

            /// <summary>
            /// Concrete service objects start here; like every field in G they are null until
            /// assigned, so a reader that runs before setup sees null.
            /// </summary>
            public static LogService logService;
            public static PlayerService playerService;
            public static City city;

            public static PlayerCivilization playerCivilization;

            public static TechnologyTree technologyTree;

            public static DeckService deckService;

            public static ItemService itemService;

            public static ShopService shopService;

            public static FriendService friendService;

            public static BattleService battleSrvc;

            public static PersonDataService personDataService;

            public static RewardService rewardService;

            public static HelpService helpService;

            public static AccountService accountService;

            public static AllianceService allianceService;

            public static PurchaseService purchaseService;

            public static NewsService newsService;

            public static CampaignService campaignService;

            public static NavigationService navigationService;

            public static SecretBoxService secretBoxService;

            public static OtherPlayerService otherPlayerService;

            public static ObjectiveService objectiveService;

            public static LevelUpService levelUpService;

            public static OptionService optionService;

            public static CommandQueue commandQueue;

            public static LoginBonusService loginBonusService;

            public static SnsPostService snsPostService;

            public static ReviewRequest reviewRequest;

            public static MiscServices miscServices;

            public static NotificationService notificationService;

            /// <summary>
            /// The field name differs from its type name; use the name as it stands when referring
            /// to it.
            /// </summary>
            public static TireService tireServices;

            public static TextService textService;

            public static InquiryService inquiryService;

            public static TutorialService tutorialService;

            public static DataLinkService dataLinkService;

            public static BattleRobService battleRobService;

            public static ChronicleService chronicleService;

            public static HeroTrimmingService heroTrimmingService;

            public static DominanceService dominanceService;

            public static SyncBattleService syncBattleService;

            public static ArenaBattleService arenaBattleService;

            public static FriendBattleService friendBattleService;

            public static ChatService chatService;

            /// <summary>
            /// Unlike the services above it, this one is typed by an interface, so different
            /// implementations can be assigned here; Clear resets it to null near the end.
            /// </summary>
            public static IPlatformAchievementService platformAchievementService;


            // Master data
            public static IUnitMasterRepository unitMRepos;

            public static IBuildingMasterRepository buildingMRepos;
            public static ITechnologyMasterRepository technologyMRepos;
            public static IDeckServiceMasterRepository deckMRepos;

            public static IItemMasterRepository itemMRepos;
            public static IShopMasterRepository shopMRepos;
            public static IHelpMasterRepository helpMRepos;
            /// <summary>
            /// The interface name does not follow the Repository pattern of its neighbours, but it
            /// is grouped with them and cleared by Clear like the rest.
            /// </summary>
            public static IAsyncBattleMasterData battleMRepos;

            public static IBattleRobMasterData battleRobMRepos;

            public static IPurchaseMasterRepository purchaseMRepos;

            public static ICampaignMasterRepository campaignMRepos;

            public static IAllianceMasterRepository allianceMRepos;
            public static ICountryMasterRepository countryMRepos;

            /// <summary>
            /// These five fields sit in the master-data group and are read through their interfaces
            /// like the repositories around them.
            /// </summary>
            public static IGameElementDictionary gameElementDictionary;
            public static IConstantMasterRepository constant;
            public static IParameterMasterRepository parameter;
            public static IParameterOverrideMasterRepository parameterOverride;
            public static IUIDicMapping uiDicMapping;

            public static IMessageLoadingScreenMasterRepository messageLoadingScreen;
            public static ITopMessageMasterRepository topMessageMRepos;
            public static IPlayerMasterRepository playerMRepos;

            public static IObjectiveMasterRepository objectiveMRepos;

            public static ISecretBoxMasterRepository secretboxMRepos;
            public static INgWordMasterRepository ngWordMRepos;
            public static ITireMasterRepository tireMRepos;
            public static ISoundMasterRepository soundMRepos;
            public static ITutorialMasterRepository tutorialMRepos;

            public static IAssetBundleRepository assetbundleMRepos;
            public static IMotionMasterRepository motionEventMRepos;

        public static IAchievementMasterRepository achievementMRepos;

            public static IChronicleMasterRepository chronicleMRepos;

            public static IHeroTrimmingMasterRepository heroTrimmingMRepos;

            public static IDominanceMasterRepository dominanceMRepos;

            public static ILoseTextMasterRepository loseTextMRepos;

            public static ISyncMasterRepository syncMRepos;

            public static IBattleAISettingMasterRepository battleAISettingMRepos;

            public static IDirectHelpMasterRepository directHelpMRepos;


            // Remote
            public static IDeckServiceRemote deckServiceRemote;
            /// <summary>
            /// Remote clients are stored by interface only, so the concrete implementation is fixed
            /// by whatever code assigns these fields.
            /// </summary>
            public static IAllianceServiceRemote allianceServiceRemote;
            public static IAccountServiceRemote accountServiceRemote;
            public static IInteriorServiceRemote interiorServiceRemote;
            public static IRewardServiceRemote rewardServiceRemote;

            public static IPlayerServiceRemote playerServiceRemote;
            public static IFriendServiceRemote friendServiceRemote;
            public static IBattleServiceRemote battleServiceRemote;
            public static IBattleRobServiceRemote battleRobServiceRemote;
            public static IShopServiceRemote shopServiceRemote;
            /// <summary>
            /// All three fields share the ISnsApiRemote interface, so one implementation type can
            /// serve each of them; they are still separate references and can hold different
            /// objects.
            /// </summary>
            public static ISnsApiRemote facebookApiRemote;
            public static ISnsApiRemote googlePlusApiRemote;
            public static ISnsApiRemote twitterApiRemote;

            /// <summary>
            /// Separate fields with separate interfaces keep the two store purchase paths apart;
            /// code that buys must pick the matching field.
            /// </summary>
            public static IApplePurchaseServiceRemote applePurchaseServiceRemote;
            public static IGooglePurchaseServiceRemote googlePurchaseServiceRemote;
            public static INewsServiceRemote newsServiceRemote;
            public static ICampaignServiceRemote campaignServiceRemote;
            public static ISecretBoxServiceRemote secretBoxServiceRemote;
            public static IObjectiveServiceRemote objectiveServiceRemote;
            public static ILoginBonusServiceRemote loginBonusServiceRemote;

            public static ITireServiceRemote tireServiceRemote;

            public static IDataLinkServiceRemote dataLinkServiceRemote;

            public static IChronicleServiceRemote chronicleServiceRemote;
            public static IDominanceServiceRemote dominanceServiceRemote;
            public static ISyncBattleServiceRemote syncBattleServiceRemote;
            public static IChatServiceRemote chatServiceRemote;

            // Connection
            public static IAPIServerConnection connection;

            /// <summary>
            /// Empty public constructor; creating an instance neither assigns nor resets any of the
            /// static fields.
            /// </summary>
            public G()
            {
            }

            /// <summary>
            /// Drops the references listed below by assigning null; it calls no dispose or shutdown
            /// method, so the objects themselves are not told they are no longer in use. After it
            /// runs, reading a cleared field gives null until it is assigned again.
            /// </summary>
            public static void Clear()
            {
                // Each line is a plain assignment with no dependency on another, so the order of
                // these statements has no effect on the result.
                G.Clock = null;
                G.composition = null;
                G.playerService = null;
                G.city = null;
                G.deckService = null;
                G.itemService = null;
                G.shopService = null;
                G.friendService = null;
                G.battleSrvc = null;
                G.personDataService = null;
                G.rewardService = null;
                G.helpService = null;
                G.accountService = null;
                G.allianceService = null;
                G.purchaseService = null;
                G.newsService = null;
                G.campaignService = null;
                G.navigationService = null;
                G.secretBoxService = null;
                G.otherPlayerService = null;
                G.objectiveService = null;
                G.levelUpService = null;
                G.optionService = null;
                G.loginBonusService = null;
                G.snsPostService = null;
                G.reviewRequest = null;
                G.miscServices = null;
			    G.notificationService = null;
			    G.tireServices = null;
			    G.textService = null;
			    G.inquiryService = null;
			    G.tutorialService = null;
                G.battleRobService = null;
                G.chronicleService = null;
                G.dominanceService = null;
                G.syncBattleService = null;
                G.arenaBattleService = null;
                G.friendBattleService = null;
                G.chatService = null;

                // Master-data repositories are cleared after the services, but since nothing here
                // reads the fields, this grouping is for readability only.
                G.unitMRepos = null;
                G.buildingMRepos = null;
                G.technologyMRepos = null;
                G.deckMRepos = null;
                G.itemMRepos = null;
                G.shopMRepos = null;
                G.helpMRepos = null;
                G.battleMRepos = null;
                G.purchaseMRepos = null;
                G.campaignMRepos = null;
                G.allianceMRepos = null;
                G.countryMRepos = null;
                G.gameElementDictionary = null;
                G.constant = null;
                G.parameter = null;
                G.parameterOverride = null;
                G.uiDicMapping = null;
                G.messageLoadingScreen = null;
                G.topMessageMRepos = null;
                G.playerMRepos = null;
                G.objectiveMRepos = null;
                G.secretboxMRepos = null;
                G.ngWordMRepos = null;
                G.tireMRepos = null;
                G.soundMRepos = null;
                G.tutorialMRepos = null;
                G.assetbundleMRepos = null;
                G.motionEventMRepos = null;
                G.achievementMRepos = null;
			    G.chronicleMRepos = null;
                G.loseTextMRepos = null;
                G.syncMRepos = null;
                G.battleAISettingMRepos = null;

                G.directHelpMRepos = null;

                // Remote clients are cleared next; a service that still holds its own reference to
                // one of them keeps that object alive.
                G.deckServiceRemote = null;
                G.allianceServiceRemote = null;
                G.accountServiceRemote = null;
			    G.interiorServiceRemote = null;
                G.rewardServiceRemote = null;
                G.playerServiceRemote = null;
			    G.friendServiceRemote = null;
			    G.battleServiceRemote = null;
                G.shopServiceRemote = null;
			    G.facebookApiRemote = null;
			    G.googlePlusApiRemote = null;
			    G.twitterApiRemote = null;
                G.applePurchaseServiceRemote = null;
                G.googlePurchaseServiceRemote = null;
			    G.newsServiceRemote = null;
			    G.campaignServiceRemote = null;
			    G.secretBoxServiceRemote = null;
			    G.objectiveServiceRemote = null;
			    G.loginBonusServiceRemote = null;
			    G.tireServiceRemote = null;
			    G.syncBattleServiceRemote = null;
			    G.chatServiceRemote = null;

                // The platform achievement service is declared among the services but cleared
                // here, just before the connection.
                G.platformAchievementService = null;

                // After this assignment, a call to CallAPI throws a NullReferenceException until a
                // new connection is stored, because CallAPI dereferences this field without
                // checking it.
                G.connection = null;
            }

        /// <summary>
        /// Gives callers a shorter signature than connection.Call. By default it passes no error
        /// handlers, secure and syncTime as false and retryable as true; the two trailing arguments
        /// of Call are fixed here and cannot be changed by the caller.
        /// </summary>
        public static void CallAPI(
            string apipath,
            Dictionary<string, string> payload,
            Action<Dictionary<string, object>> callback,
            Dictionary<ErrorCode, Action> errorCallback = null,
            bool secure = false,
            bool syncTime = false,
            bool retryable = true)
        {
            // Passes every argument straight through, in the same order, followed by the constants
            // 3 and 10f. Which connection is used is decided only when this line runs, so
            // replacing G.connection redirects later calls with no change to callers.
            G.connection.Call(
                apipath,
                payload,
                callback,
                errorCallback,
                secure,
                syncTime,
                retryable,
                3,
                10f);
        }
    }
}
