using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Battle.SyncBattle.Lobby;
using BattleModel;
using ChatServerStandIn;
using DataModel;
using DataModelImplements;
using Sisters;
using UnityEngine;
using Xunit;

/// <summary>
/// Real-time battles through the game's own services and lobbies, after its start and login
/// against the server stand-in, on the shipped arena and map: the player hosts a battle against
/// another player, whose device speaks the Photon and chat stand-ins' own protocol.
/// </summary>
public class SyncBattleTests : IDisposable
{
	readonly string dir = Path.Combine(Path.GetTempPath(), "SyncBattleTests-" + Guid.NewGuid().ToString("N"));
	GameServer.Server server;
	int rival;

	public void Dispose()
	{
		LoginFixture.Stop(server, dir);
	}

	// The rival is the first account made on the device, the player a second one (each, where
	// asked, through the city tutorial's end, which fills its soldier pool).
	void Start(bool soldiers = false)
	{
		server = LoginFixture.Start(dir);
		rival = G.playerService.ID;
		if (!soldiers) {
			ServiceTests.NewAccount("Host");
			return;
		}
		ServiceTests.EndTutorial();
		ServiceTests.Await<bool>(done => Model.Instance.CreateAccount("Host", CivilizationType.BRITONS, LanguageCode.en, null, () => done(true)));
		ServiceTests.EndTutorial();
	}

	/// <summary>The rival's device on Photon's stand-in: what it is told, in order.</summary>
	sealed class RivalDevice : IDisposable
	{
		readonly Loopback link;
		readonly ConcurrentQueue<Dictionary<string, object>> told = new ConcurrentQueue<Dictionary<string, object>>();

		public RivalDevice()
		{
			link = new Loopback("photon", told.Enqueue, () => { });
		}

		public void Send(string op, params object[] pairs)
		{
			var message = new Dictionary<string, object> { { "op", op } };
			for (int i = 0; i < pairs.Length; i += 2) message[(string)pairs[i]] = pairs[i + 1];
			link.Send(message);
		}

		// A request that the server has handled on return: what it told meanwhile is queued.
		public void Call(string op, params object[] pairs)
		{
			var message = new Dictionary<string, object> { { "op", op } };
			for (int i = 0; i < pairs.Length; i += 2) message[(string)pairs[i]] = pairs[i + 1];
			Assert.NotNull(link.Call(message));
		}

		// The rival ready in the lobby: its person id and ready flag as the game's properties hold them.
		public Dictionary<string, object> Me(int id)
		{
			return new Dictionary<string, object> { { "name", "Rival" }, { "properties", new Dictionary<string, object> {
				{ "\"pid\"", new List<object> { "i", id } }, { "\"r\"", new List<object> { "h", 1 } }, { "\"s\"", new List<object> { "i", 0 } } } } };
		}

		// The first message told so far of that kind (an RPC of that method), those before it dropped.
		public Dictionary<string, object> Take(string ev, string method = null)
		{
			Dictionary<string, object> m;
			while (told.TryDequeue(out m))
				if ((string)m["ev"] == ev && (method == null || (string)m["method"] == method)) return m;
			return null;
		}

		// The next one, the game running meanwhile.
		public Dictionary<string, object> Next(string ev, string method = null)
		{
			Dictionary<string, object> found = null;
			Assert.True(LoginFixture.RunUntil(() => (found = Take(ev, method)) != null), "no " + ev + " " + method);
			return found;
		}

		public void Dispose()
		{
			link.Close();
		}
	}

	// The rival in the game's room: the game, its master, starts the battle on the server and tells
	// the rival its id; the rival asks both sides for each other's info and, once the game has it,
	// leaves. The room's view id, which RPCs go to, is in the room as joined, or (a room found
	// before its maker set it, as the game's own lobby allows for) told after. The battle's id.
	long Meet(RivalDevice device, Dictionary<string, object> joined)
	{
		Assert.Equal(2, ((List<object>)joined["players"]).Count);
		var properties = (Dictionary<string, object>)joined["properties"];
		while (!properties.ContainsKey("\"vid\"")) properties = (Dictionary<string, object>)device.Next("room_properties")["properties"];
		int view = Convert.ToInt32(((List<object>)properties["\"vid\""])[1]);
		long id = Convert.ToInt64(((List<object>)((List<object>)device.Next("rpc", "StartApiCall")["args"])[0])[1]);
		device.Send("rpc", "view", view, "method", "GetRivalInfoCall", "target", "All", "args", new List<object>());
		Assert.True(LoginFixture.RunUntil(() => G.syncBattleService.RivalPerson != null), "rival info");
		Assert.Equal(rival, G.syncBattleService.RivalPerson.id);
		device.Dispose();
		Assert.True(LoginFixture.RunUntil(() => Player.Scenes.Screens().OfType<UICommonDialog>().Any()), "the rival's leaving told");
		return id;
	}

	// Arena: the game finds no room near its points and opens one in the arena's lobby, which the
	// rival's random join finds (one join at a time: another sent before the last is answered
	// would take the rival out of the room it found); they meet, and the rival's leaving after the match is the game's
	// win: the class's points, on the arena info and in the ranking.
	[Fact]
	public void ArenaMatchFindsTheRival()
	{
		Start();
		var device = new RivalDevice();
		var screen = new GameObject("ArenaMatchLoading");
		ArenaLobbyManager.Start(screen, system => { });
		Dictionary<string, object> joined = null;
		Assert.True(LoginFixture.RunUntil(() => {
			device.Call("join_random", "lobby", G.syncBattleService.Config.prefix + "A", "max", 2, "expected", new Dictionary<string, object>(), "filter", null, "player", device.Me(rival));
			Player.Scenes.Run(5);
			return (joined = device.Take("joined")) != null;
		}), "the rival found the game's room");
		Meet(device, joined);
		Assert.True(LoginFixture.RunUntil(() => ServiceTests.Await<bool>(done => G.arenaBattleService.RefreshArenaInfo(() => done(true)))
			&& G.arenaBattleService.ArenaInfo.ArenaPoint > 0), "the win reported");
		Assert.Equal(20, G.arenaBattleService.ArenaInfo.ArenaPoint);
		ArenaRanking mine = Assert.Single(ServiceTests.Await<IList<ArenaRanking>>(done => G.arenaBattleService.GetArenaRanking(1, done)));
		Assert.Equal(new[] { G.playerService.ID, 1, 20 }, new[] { mine.person.id, mine.rank, mine.score });
	}

	// The host's start and the rival's army, as the lobby gets them before the battle.
	long Host(BattleType type, ArenaClassType arenaClass)
	{
		long id = ServiceTests.Await<long>(done => G.syncBattleService.BattleHostStart(type, rival, 1, arenaClass, 1, 2, done, null, null, null));
		Assert.True(ServiceTests.Await<bool>(done => G.syncBattleService.GetRivalInfo(type, id, rival, done, null)));
		return id;
	}

	// An arena battle moves the player's points by the class's fluctuation (20 for a beginner), on
	// the result, on the arena info the server gives after and on the ranking's first page (from
	// rank 1, as its screen asks); reaching the class's upper point (100) opens a rank-up match; a
	// draw moves nothing; a loss at 0 points in the lowest class stays at 0.
	[Theory]
	[InlineData(BattleFinishReason.WIN_BUILD, 1, 20, ArenaBattleType.normal)]
	[InlineData(BattleFinishReason.WIN_BUILD, 5, 100, ArenaBattleType.rank_up)]
	[InlineData(BattleFinishReason.DRAW, 1, 0, ArenaBattleType.normal)]
	[InlineData(BattleFinishReason.LOSE_BUILD, 1, 0, ArenaBattleType.normal)]
	public void ArenaBattleMovesThePoints(BattleFinishReason reason, int battles, int points, ArenaBattleType match)
	{
		Start();
		ArenaBattleResult result = null;
		for (int i = 0; i < battles; i++) {
			Host(BattleType.sync_arena, ArenaClassType.beginner);
			result = ServiceTests.Await<ArenaBattleResult>(done => G.arenaBattleService.ReportArenaBattleFinish(reason, (r, a) => done(a)));
		}
		Assert.Equal(points, result.point.after);
		Assert.Equal(match != ArenaBattleType.normal, result.is_occur_class_change_match);
		ServiceTests.Await<bool>(done => G.arenaBattleService.RefreshArenaInfo(() => done(true)));
		Assert.Equal(points, G.arenaBattleService.ArenaInfo.ArenaPoint);
		Assert.Equal(match, G.arenaBattleService.ArenaInfo.ArenaBattleType);
		ArenaRanking mine = Assert.Single(ServiceTests.Await<IList<ArenaRanking>>(done => G.arenaBattleService.GetArenaRanking(1, done)));
		Assert.Equal(new[] { G.playerService.ID, 1, points }, new[] { mine.person.id, mine.rank, mine.score });
	}

	// Friend battle: the game opens its room and invites its alliance; the invitation reaches the
	// rival's chat with the room's name and the message, the rival joins the room by that name and
	// they meet; the rival's leaving is the game's win, listed in its friend battle results.
	[Fact]
	public void FriendBattleInvitationBringsTheRival()
	{
		Start();
		var invitations = new ConcurrentQueue<string>();
		ChatConnection chat = ChatServer.Connect(AppConfig.KmsAppCode, rival.ToString(), new byte[] { 1 });
		chat.UsersUpdated += users => { foreach (var u in users) if (u.Info.Contains("friend_battle_invitation")) invitations.Enqueue(u.Info); };
		var device = new RivalDevice();
		FriendLobbyManager.Start(new GameObject("FriendBattleMatchingLoading"), new InvitationCard(G.playerService.ID, "come"), system => { });
		string info = null;
		Assert.True(LoginFixture.RunUntil(() => invitations.TryDequeue(out info)), "the invitation reached the rival's chat");
		chat.Close();
		var invitation = new FriendBattleInvitation((Dictionary<string, object>)((Dictionary<string, object>)MiniJSON.Json.Deserialize(info))["friend_battle_invitation"]);
		Assert.Equal("come", invitation.msg);
		device.Send("join", "room", G.syncBattleService.Config.prefix + "F" + invitation.room, "player", device.Me(rival));
		Meet(device, device.Next("joined"));
		Assert.True(LoginFixture.RunUntil(() => ServiceTests.Await<bool>(done => G.friendBattleService.RefreshFriendBattleResults(() => done(true)))
			&& G.friendBattleService.ResultList.Count > 0), "the result listed");
		ISyncBattleResult result = Assert.Single(G.friendBattleService.ResultList);
		Assert.Equal(new[] { BattleFinishType.Win, BattleFinishType.Lose }, new[] { result.FirstPlayer.FinishType, result.SecondPlayer.FinishType });
	}

	// The rival's army, as the server tells it, is the one the rival's own device fields (both
	// accounts start alike): its deck's heroes leading the soldiers it holds. Without them its
	// heroes came out dead, and each of the rival's sorties stalled the battle on this side.
	// The rival's garrison stands twenty blows and more of any of the player's squads at full
	// strength (a blow its base power times its attack over the garrison's defence, as the battle
	// reckons it): with a defence of 1 it fell to a squad's third, seconds into the battle.
	[Fact]
	public void RivalsArmyIsTheOneItFields()
	{
		Start(true);
		Host(BattleType.sync_arena, ArenaClassType.beginner);
		Func<ActiveArmy, IEnumerable<string>> slots = army => Enumerable.Range(0, army.Length).Select(i => army[i].hero_m_id + " x " + army[i].s_num);
		Assert.Contains(slots(BattleCondition.MyArmy), s => !s.EndsWith(" x 0"));
		Assert.Equal(slots(BattleCondition.MyArmy), slots(BattleCondition.EnemyArmy));
		BattleBuildingDeployable garrison = BattleCondition.EnemyArmy.GarrisonBuilding;
		for (int i = 0; i < BattleCondition.MyArmy.Length; i++) {
			ActiveArmy.Slot squad = BattleCondition.MyArmy[i];
			if (!squad.isValid || squad.s_num == 0) continue;
			double blow = squad.OurDamageSource() * squad.OurAttackScore(squad.s_num) / garrison.DefencePower;
			Assert.True(garrison.Hp / blow > 20, squad.hero_m_id + "'s squad: " + garrison.Hp + " HP, " + blow + " a blow");
		}
	}

	// A friend battle reported is listed in the player's results against the rival: won, or lost
	// by the player's disconnect.
	[Theory]
	[InlineData(false, BattleFinishType.Win, BattleFinishType.Lose)]
	[InlineData(true, BattleFinishType.Lose, BattleFinishType.Win)]
	public void FriendBattleResultIsListed(bool disconnect, BattleFinishType mine, BattleFinishType rivals)
	{
		Start();
		Host(BattleType.sync_friend, ArenaClassType.beginner);
		if (disconnect) ServiceTests.Await<bool>(done => G.friendBattleService.ReportFriendBattleFinishByMyDisconnect(() => done(true)));
		else ServiceTests.Await<bool>(done => G.friendBattleService.ReportFriendBattleFinish(BattleFinishReason.WIN_SOLDIER, () => done(true)));
		ServiceTests.Await<bool>(done => G.friendBattleService.RefreshFriendBattleResults(() => done(true)));
		ISyncBattleResult result = Assert.Single(G.friendBattleService.ResultList);
		Assert.True(result.FirstPlayer.IsMe);
		Assert.Equal(new[] { mine, rivals }, new[] { result.FirstPlayer.FinishType, result.SecondPlayer.FinishType });
		Assert.Equal(rival, result.SecondPlayer.PlayerID);
	}

	// An invitation to a friend battle needs a message, and one at a time until it is cancelled.
	[Theory]
	[InlineData("", "invalid")]
	[InlineData("come", "sent,failed,cancelled,sent")]
	public void FriendBattleInvitation(string message, string outcomes)
	{
		Start();
		var got = new List<string>();
		foreach (string expected in outcomes.Split(',')) {
			if (expected == "cancelled") {
				ServiceTests.Await<bool>(done => G.friendBattleService.CancelInvitation(G.playerService.ID, 0, () => done(true)));
				got.Add(expected);
				continue;
			}
			got.Add(ServiceTests.Await<string>(done => G.friendBattleService.SendInvitation("room", message, () => done("sent"), () => done("failed"), () => done("invalid"))));
		}
		Assert.Equal(outcomes, string.Join(",", got));
	}
}
