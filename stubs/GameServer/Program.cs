// Stand-in for the game's API server: the console program. It builds the master data file under
// $GAME_SERVER_DIR (default: <temp>/GameServer) and listens until it is stopped (Ctrl+C).
using System;
using System.IO;
using System.Threading;

namespace GameServer
{
	static class Program
	{
		static void Main()
		{
			string folder = Environment.GetEnvironmentVariable("GAME_SERVER_DIR");
			if (string.IsNullOrEmpty(folder)) folder = Path.Combine(Path.GetTempPath(), "GameServer");
			using (var server = new Server(folder)) {
				server.Start();
				Thread.Sleep(Timeout.Infinite);
			}
		}
	}
}
