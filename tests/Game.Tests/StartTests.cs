using System;
using System.IO;
using Xunit;

public class StartTests
{
	// The player's start against the server stand-in on 127.0.0.1 (a free port): the title's tap
	// sets up the master data, which LoadDB downloads, checks and opens.
	[Fact]
	public void TitleTapOpensTheMasterFileOfTheServer()
	{
		string dir = Path.Combine(Path.GetTempPath(), "StartTests-" + Guid.NewGuid().ToString("N"));
		GameServer.Server server = null;
		try {
			server = LoginFixture.Open(dir);
			LoginFixture.OpenMaster();
			Assert.Equal(1, DeviceInfo.Instance.MasterVersion);
			Assert.Equal(1, LoadDB.Instance.Version);
		} finally {
			LoginFixture.Stop(server, dir);
		}
	}
}
