using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using Xunit;

public class StartTests
{
	// The player's start against the server stand-in on 127.0.0.1 (a free port): the title's tap
	// sets up the master data, which LoadDB downloads, checks and opens.
	[Fact]
	public void TitleTapOpensTheMasterFileOfTheServer()
	{
		string dir = Path.Combine(Path.GetTempPath(), "StartTests-" + Guid.NewGuid().ToString("N"));
		Environment.SetEnvironmentVariable("GAME_DATA_DIR", Path.Combine(dir, "client"));
		EngineHost.Reset();
		DeviceInfo.Destroy();
		UISceneManager.Destroy();
		UIRoot.list.Clear();
		Jackpot.Network.Config.Clean();
		ApiEndPoint.IsCloudFrontAvailable = true;
		var free = new TcpListener(IPAddress.Loopback, 0);
		free.Start();
		ApiEndPoint.localhost = "127.0.0.1:" + ((IPEndPoint)free.LocalEndpoint).Port;
		free.Stop();
		var server = new GameServer.Server(Path.Combine(dir, "server"));
		try {
			server.Start();
			Player.Scenes.Register();
			EngineHost.LoadScene("Opening");
			Assert.True(RunUntil(() => Player.Scenes.Screens().Any(s => s is Joga)), "splash shown");
			Assert.True(Player.Scenes.Tap("OnClickScreen"));
			Assert.True(RunUntil(() => Player.Scenes.Screens().Any(s => s is Title)), "title shown");
			Assert.True(Player.Scenes.Tap("OnClickStart"));
			Assert.True(RunUntil(() => DeviceInfo.Instance.MasterVersion > 0), "master file checked and opened");
			Assert.Equal(1, DeviceInfo.Instance.MasterVersion);
			Assert.Equal(1, LoadDB.Instance.Version);
		} finally {
			server.Dispose();
			EngineHost.Reset();
			Environment.SetEnvironmentVariable("GAME_DATA_DIR", null);
			Directory.Delete(dir, true);
		}
	}

	static bool RunUntil(Func<bool> done)
	{
		var clock = Stopwatch.StartNew();
		while (!done()) {
			if (clock.Elapsed > TimeSpan.FromSeconds(60)) return false;
			Player.Scenes.Run(1);
		}
		return true;
	}
}
