using System;
using System.Collections.Generic;
using System.IO;
using BattleModel;
using DataModel;
using DataModelImplements;
using Sisters;
using Xunit;

/// <summary>
/// Real-time battles through the game's own services, after its start and login against the
/// server stand-in: the player hosts a battle against another player on the shipped map.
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

	// The rival is the first account made on the device, the player a second one.
	void Start(string rows)
	{
		server = LoginFixture.Start(dir, "INSERT INTO sync_battle_map_m VALUES (1);\nINSERT INTO initial_heroes_m VALUES (1, 1, 1);\n" + rows);
		rival = G.playerService.ID;
		ServiceTests.NewAccount("Host");
	}

	// The host's start and the rival's army, as the lobby gets them before the battle.
	long Host(BattleType type, ArenaClassType arenaClass)
	{
		long id = ServiceTests.Await<long>(done => G.syncBattleService.BattleHostStart(type, rival, 1, arenaClass, 1, 2, done, null, null, null));
		Assert.True(ServiceTests.Await<bool>(done => G.syncBattleService.GetRivalInfo(type, id, rival, done, null)));
		return id;
	}

	// An arena battle moves the player's points by the class's fluctuation, on the result and on
	// the arena info the server gives after; reaching the class's upper point opens a rank-up
	// match; a draw moves nothing; a loss at 0 points in the lowest class stays at 0.
	[Theory]
	[InlineData(BattleFinishReason.WIN_BUILD, 20, 10, ArenaBattleType.normal)]
	[InlineData(BattleFinishReason.WIN_BUILD, 10, 10, ArenaBattleType.rank_up)]
	[InlineData(BattleFinishReason.DRAW, 20, 0, ArenaBattleType.normal)]
	[InlineData(BattleFinishReason.LOSE_BUILD, 20, 0, ArenaBattleType.normal)]
	public void ArenaBattleMovesThePoints(BattleFinishReason reason, int upper, int points, ArenaBattleType match)
	{
		Start(string.Format("INSERT INTO arena_m VALUES (1, 1000000, 0);\nINSERT INTO arena_class_m VALUES (1, 1, 'B', 10, {0}, 3, 2, 3, 2, NULL), (1, 2, 'A', 20, 100, 3, 2, 3, 2, NULL);", upper));
		ServiceTests.Await<bool>(done => G.arenaBattleService.RefreshArenaInfo(() => done(true)));
		Host(BattleType.sync_arena, ArenaClassType.beginner);
		ArenaBattleResult result = ServiceTests.Await<ArenaBattleResult>(done => G.arenaBattleService.ReportArenaBattleFinish(reason, (r, a) => done(a)));
		Assert.Equal(points, result.point.after);
		Assert.Equal(match != ArenaBattleType.normal, result.is_occur_class_change_match);
		ServiceTests.Await<bool>(done => G.arenaBattleService.RefreshArenaInfo(() => done(true)));
		Assert.Equal(points, G.arenaBattleService.ArenaInfo.ArenaPoint);
		Assert.Equal(match, G.arenaBattleService.ArenaInfo.ArenaBattleType);
		ArenaRanking mine = Assert.Single(ServiceTests.Await<IList<ArenaRanking>>(done => G.arenaBattleService.GetArenaRanking(0, done)));
		Assert.Equal(new[] { G.playerService.ID, 1, points }, new[] { mine.person.id, mine.rank, mine.score });
	}

	// A friend battle reported is listed in the player's results against the rival: won, or lost
	// by the player's disconnect.
	[Theory]
	[InlineData(false, BattleFinishType.Win, BattleFinishType.Lose)]
	[InlineData(true, BattleFinishType.Lose, BattleFinishType.Win)]
	public void FriendBattleResultIsListed(bool disconnect, BattleFinishType mine, BattleFinishType rivals)
	{
		Start(string.Empty);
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
		Start(string.Empty);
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
