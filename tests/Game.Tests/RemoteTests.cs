using System;
using System.IO;
using DataModelImplements;
using Xunit;

public class RemoteTests
{
	// A service call through the remotes that G holds: the world map of the battle service saves
	// the city (/interior/save), then asks /battle/world_map, whose reply brings the possession
	// the server keeps into the player's services (a second account's, with the resources of its
	// async battle won against the first, which the battle's result screen, not played here,
	// would have shown).
	[Fact]
	public void WorldMapReplyReachesTheServices()
	{
		string dir = Path.Combine(Path.GetTempPath(), "RemoteTests-" + Guid.NewGuid().ToString("N"));
		GameServer.Server server = null;
		try {
			server = LoginFixture.Start(dir);
			LoginFixture.PastTutorial();
			int rival = G.playerService.ID;
			ServiceTests.NewAccount("Second");
			ServiceTests.Await<bool>(answer => G.battleSrvc.LoadRivalInfo(rival, () => answer(true)));
			Assert.True(ServiceTests.Await<bool>(answer => G.battleSrvc.AsyncReportStart(rival, false, 40, new System.Collections.Generic.List<int>(), answer, null, null)));
			ServiceTests.Await<bool>(answer => G.battleSrvc.AsyncReportFinish(Sisters.BattleFinishReason.WIN_BUILD, 100, () => answer(true), null));
			bool done = false;
			Model.Instance.D.BattleService.WorldMap(false, () => done = true, null);
			Assert.True(LoginFixture.RunUntil(() => done), "world map answered");
			DataModel.IPlayerService player = Model.Instance.D.PlayerService;
			Assert.Equal(new[] { 50, 1050, 1050, 1025, 1025 }, new[] { player.VirtualMoney, player.Food, player.Wood, player.Stone, player.Gold });
		} finally {
			LoginFixture.Stop(server, dir);
		}
	}
}
