using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class StartTests
	{
		// The player's start against the server stand-in on 127.0.0.1: the title's tap sets up the
		// master data, which LoadDB downloads, checks and opens.
		[Fact]
		public void TitleTapOpensTheMasterFileOfTheServer()
		{
			string dir = Path.Combine(Path.GetTempPath(), "StartTests-" + Guid.NewGuid().ToString("N"));
			Environment.SetEnvironmentVariable("GAME_DATA_DIR", Path.Combine(dir, "client"));
			EngineHost.Reset();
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
}
