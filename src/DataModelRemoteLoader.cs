/*
 * Assigns a fresh remote instance to each of G's remote fields: one per service, one per social
 * network and one per store platform. Calling SetUp again replaces every instance, so code holding
 * an earlier one keeps the old object. Services that read these fields, such as FriendService
 * through friendServiceRemote and facebookApiRemote, need SetUp to have run first.
 */
using DataModelImplements;
using DataModelRemoteImplements;

/// <summary>
/// Registers the server-side half of every service in G. Model.InitConnection calls it after the
/// connection is made, before any login or master data request.
/// </summary>
public static class DataModelRemoteLoader
{
	public static void SetUp()
	{
		G.accountServiceRemote = new AccountServiceRemote();
		G.allianceServiceRemote = new AllianceServiceRemote();
		G.deckServiceRemote = new DeckServiceRemote();
		G.interiorServiceRemote = new InteriorServiceRemote();
		G.rewardServiceRemote = new RewardServiceRemote();
		G.playerServiceRemote = new PlayerServiceRemote();
		G.friendServiceRemote = new FriendServiceRemote();
		G.battleServiceRemote = new BattleServiceRemote();
		G.battleRobServiceRemote = new BattleRobServiceRemote();
		G.shopServiceRemote = new ShopServiceRemote();
		// All three social network remotes are set up, though FriendService only ever reads
		// facebookApiRemote.
		G.facebookApiRemote = new FacebookApiRemote();
		G.googlePlusApiRemote = new GooglePlusApiRemote();
		G.twitterApiRemote = new TwitterApiRemote();
		G.applePurchaseServiceRemote = new ApplePurchaseServiceRemote();
		G.googlePurchaseServiceRemote = new GooglePurchaseServiceRemote();
		G.newsServiceRemote = new NewsServiceRemote();
		G.campaignServiceRemote = new CampaignServiceRemote();
		G.secretBoxServiceRemote = new SecretBoxServiceRemote();
		G.objectiveServiceRemote = new ObjectiveServiceRemote();
		G.loginBonusServiceRemote = new LoginBonusServiceRemote();
		G.tireServiceRemote = new TireServiceRemote();
		G.dataLinkServiceRemote = new DataLinkServiceRemote();
		G.chronicleServiceRemote = new ChronicleServiceRemote();
		G.dominanceServiceRemote = new DominanceServiceRemote();
		G.syncBattleServiceRemote = new SyncBattleServiceRemote();
		G.chatServiceRemote = new ChatServiceRemote();
	}
}
