using DataStorage;
using DataModelImplements;
using Sisters;

namespace DataModel
{
	/// <summary>
	/// The data model as the screens see it (Model.Instance.D): each member hands on the service or
	/// master repository that G holds at the time it is read, so a service replaced in G (a new
	/// login, a world map refresh) is seen at once.
	/// Services that need neither login nor master data are made with the composition; the rest come
	/// from the login response (ApplyAccountLoginResponse).
	/// </summary>
	public class DataModelComposition
	{
		public DataModelComposition()
		{
			G.accountService = new AccountService();
			G.logService = new LogService();
			G.textService = new TextService();
			G.tutorialService = new TutorialService();
			G.inquiryService = new InquiryService();
			G.otherPlayerService = new OtherPlayerService();
			G.optionService = new OptionService();
			G.miscServices = new MiscServices();
			G.snsPostService = new SnsPostService();
			G.tireServices = new TireService();
			G.levelUpService = new LevelUpService();
			G.heroTrimmingService = new HeroTrimmingService();
			G.friendBattleService = new FriendBattleService();
			G.arenaBattleService = new ArenaBattleService();
			// The battle service reads the campaign state when it is made.
			G.campaignService = new CampaignService();
			G.battleSrvc = new BattleService();
			G.reviewRequest = new ReviewRequest();
		}

		/// <summary>
		/// Builds the player's services from a login (or account creation) response; a later login
		/// replaces them all.
		/// </summary>
		public void ApplyAccountLoginResponse(AccountLoginResponse response)
		{
			Interior interior = response.interior;

			G.commandQueue = new CommandQueue(interior.last_command_id);
			G.personDataService = new PersonDataService(interior.setting_data);
			G.playerService = new PlayerService(response.person, interior.civilization, interior.possession, response.is_in_japan, response.is_user_review_notice);
			G.playerCivilization = new PlayerCivilization(interior.civilization);
			G.technologyTree = new TechnologyTree(interior.unlocked_technologies);
			G.city = new City(interior, response.one_x_one_expand_object_destroyed_count, response.two_x_two_expand_object_destroyed_count, response.four_x_four_expand_object_destroyed_count);
			G.deckService = new DeckService(response.decks, response.heroes, response.person.deck_enable_page, interior.possession.merge_success_bonus);
			G.itemService = new ItemService(response.items, interior.building_items);
			G.shopService = new ShopService(response.limited_commodity_counter, response.alliance_limited_commodity_counter, response.limited_virtual_money_counter);
			G.allianceService = new AllianceService(response.alliance, response.alliance_member_list, response.my_join_application);
			G.objectiveService = new ObjectiveService(response.achieved_objectives, response.objective_statistic, response.achieved_limited_objectives, response.limited_objective_statistic);
			G.loginBonusService = new LoginBonusService(response.login_bonus_info);
			G.newsService = new NewsService(response.special_news);
			// The world map response replaces the campaign and chronicle services with its own
			// state; the battle service reads the campaign state when it is made, which a login
			// keeps (the login after a battle is not followed by a world map until the city).
			G.chronicleService = new ChronicleService();
			G.battleSrvc = new BattleService(response.async_offensive_battle_count, response.incomplete_battle_type, response.incomplete_battle_id);
			G.battleRobService = new BattleRobService(response.rob_req);
			G.dataLinkService = new DataLinkService(response.data_link);
			G.chatService = new ChatService(response.chat_connection_info);

			G.friendService = new FriendService();
			G.helpService = new HelpService();
			G.purchaseService = new PurchaseService();
			G.rewardService = new RewardService();
			G.secretBoxService = new SecretBoxService();
			G.notificationService = new NotificationService();
			G.navigationService = new NavigationService();
			G.dominanceService = new DominanceService();
			G.syncBattleService = new SyncBattleService();
			G.arenaBattleService.InitArenaInfo(response.arena_info);
		}

		public ICity City { get { return G.city; } }
		public IPlayerService PlayerService { get { return G.playerService; } }
		public PersonDataService PersonData { get { return G.personDataService; } }
		public IDeckService DeckService { get { return G.deckService; } }
		public IAllianceService AllianceService { get { return G.allianceService; } }
		public IDominanceService DominanceService { get { return G.dominanceService; } }
		public IBattleService BattleService { get { return G.battleSrvc; } }
		public ICampaignService CampaignService { get { return G.campaignService; } }
		public ITutorialService TutorialService { get { return G.tutorialService; } }
		public IArenaBattleService ArenaBattleService { get { return G.arenaBattleService; } }
		public ISyncBattleService SyncBattleService { get { return G.syncBattleService; } }
		public IBattleRobService BattleRobService { get { return G.battleRobService; } }
		public IChatService ChatService { get { return G.chatService; } }
		public IChronicleService ChronicleService { get { return G.chronicleService; } }
		public ITextService TextService { get { return G.textService; } }
		public IItemService ItemService { get { return G.itemService; } }
		public ILevelUpService LevelUpService { get { return G.levelUpService; } }
		public IRewardService RewardService { get { return G.rewardService; } }
		public IFriendBattleService FriendBattleService { get { return G.friendBattleService; } }
		public IFriendService FriendService { get { return G.friendService; } }
		public ISecretBoxService SecretBoxService { get { return G.secretBoxService; } }
		public IShopService ShopService { get { return G.shopService; } }
		public IObjectiveService ObjectiveService { get { return G.objectiveService; } }
		public INewsService NewsService { get { return G.newsService; } }
		public IDataLinkService DataLinkService { get { return G.dataLinkService; } }
		public ITireService TireServices { get { return G.tireServices; } }
		public IPurchaseService PurchaseService { get { return G.purchaseService; } }
		public ISnsPostService SnsPostService { get { return G.snsPostService; } }
		public IMiscServices MiscServices { get { return G.miscServices; } }
		public ILogService LogService { get { return G.logService; } }
		public IOptionService OptionService { get { return G.optionService; } }
		public ILoginBonusService LoginBonusService { get { return G.loginBonusService; } }
		public IHelpService HelpService { get { return G.helpService; } }
		public IOtherPlayerService OtherPlayerService { get { return G.otherPlayerService; } }
		public IHeroTrimmingService HeroTrimmingService { get { return G.heroTrimmingService; } }

		/// <summary>
		/// The motion master repository answers the motion look-ups itself.
		/// </summary>
		public IMotionService MotionEventService { get { return G.motionEventMRepos as IMotionService; } }

		public IConstantMasterRepository Constant { get { return G.constant; } }
		public IUIDicMapping UIDicMapping { get { return G.uiDicMapping; } }
	}
}
