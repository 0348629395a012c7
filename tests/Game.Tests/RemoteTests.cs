using System;
using System.IO;
using DataModelImplements;
using Xunit;
using ResourceSet = DataModel.ResourceSet;

public class RemoteTests
{
	// A service call through the remotes that G holds: the world map of the battle service saves
	// the city (/interior/save), then asks /battle/world_map, whose reply brings the possession
	// the server keeps into the player's services.
	[Fact]
	public void WorldMapReplyReachesTheServices()
	{
		string dir = Path.Combine(Path.GetTempPath(), "RemoteTests-" + Guid.NewGuid().ToString("N"));
		GameServer.Server server = null;
		try {
			server = LoginFixture.Start(dir);
			LoginFixture.PastTutorial();
			server.Give(DeviceInfo.Instance.PersonId, 5, new ResourceSet(10, 20, 30, 40));
			bool done = false;
			Model.Instance.D.BattleService.WorldMap(false, () => done = true, null);
			Assert.True(LoginFixture.RunUntil(() => done), "world map answered");
			DataModel.IPlayerService player = Model.Instance.D.PlayerService;
			Assert.Equal(new[] { 55, 1010, 1020, 1030, 1040 }, new[] { player.VirtualMoney, player.Food, player.Wood, player.Stone, player.Gold });
		} finally {
			LoginFixture.Stop(server, dir);
		}
	}
}
