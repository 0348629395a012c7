using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using DataModelImplements;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The game's start objects with the client pointed at Localhost, and an HTTP listener there
	/// (the address of ApiEndPoint's Localhost entry) that answers each request as the test says.
	/// </summary>
	sealed class ApiServer : IDisposable
	{
		public class Request
		{
			public string Path;
			public NameValueCollection Headers;
			public Dictionary<string, string> Form;
		}

		readonly HttpListener http = new HttpListener();
		readonly Func<Request, Tuple<int, string>> answer;
		public readonly List<Request> Requests = new List<Request>();

		public ApiServer(Func<Request, Tuple<int, string>> answer)
		{
			EngineHost.Reset();
			DeviceInfo.Destroy();
			UISceneManager.Destroy();
			Jackpot.Network.Config.Clean();
			ApiEndPoint.server = ApiEndPoint.Server.Localhost;
			ApiEndPoint.IsCloudFrontAvailable = true;
			var game = new GameObject("Game");
			game.AddComponent<CoroutineLauncher>();
			game.AddComponent(typeof(Model).Assembly.GetType("Game")); // the class Game, hidden by this namespace
			game.AddComponent<Model>();
			game.AddComponent<LoadDB>();
			Model.Instance.InitConnection();
			DeviceInfo.Instance.CommonKey = "test-common-key";

			this.answer = answer;
			http.Prefixes.Add(ApiEndPoint.BaseUrl);
			http.Start();
			Task.Run(async () => {
				while (http.IsListening) {
					HttpListenerContext context;
					try { context = await http.GetContextAsync(); } catch (Exception) { return; }
					Task.Run(() => Serve(context));
				}
			});
		}

		void Serve(HttpListenerContext context)
		{
			string body = new StreamReader(context.Request.InputStream).ReadToEnd();
			var request = new Request {
				Path = context.Request.Url.AbsolutePath,
				Headers = context.Request.Headers,
				Form = body.Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries).Select(p => p.Split('='))
					.ToDictionary(p => WebUtility.UrlDecode(p[0]), p => WebUtility.UrlDecode(p[1]))
			};
			lock (Requests) Requests.Add(request);
			var reply = answer(request);
			byte[] bytes = Encoding.UTF8.GetBytes(reply.Item2);
			try {
				context.Response.StatusCode = reply.Item1;
				context.Response.Headers["X-AUTH-SIGNATURE"] = Hmac(bytes, APIConfig.responseCommonKey);
				context.Response.OutputStream.Write(bytes, 0, bytes.Length);
				context.Response.Close();
			} catch (Exception) {
				// the client gave up waiting
			}
		}

		public static string Hmac(byte[] data, string key)
		{
			using (var hmac = new HMACSHA1(Encoding.UTF8.GetBytes(key)))
				return Convert.ToHexString(hmac.ComputeHash(data)).ToLowerInvariant();
		}

		public static Tuple<int, string> Ok(string fields)
		{
			return Tuple.Create(200, "{\"error_code\":0," + fields + "}");
		}

		/// <summary>Runs frames of 1/30 s as the engine does until done, for at most 15 s.</summary>
		public static bool Run(Func<bool> done)
		{
			var clock = Stopwatch.StartNew();
			while (!done()) {
				if (clock.Elapsed > TimeSpan.FromSeconds(15)) return false;
				EngineHost.Frame(1f / 30f);
				Thread.Sleep(10);
			}
			return true;
		}

		public void Dispose()
		{
			http.Close();
		}
	}

	public class NetworkTests
	{
		// The title's master version check: the request carries the signature of its path and
		// fields, and the signed JSON reply reaches the caller parsed, with the clock set to it.
		[Fact]
		public void MasterVersionCallIsSignedAndItsReplyParsed()
		{
			using (var server = new ApiServer(r => ApiServer.Ok("\"timestamp\":1700000000,\"version\":7,\"hash\":\"ab12\",\"is_review\":false,\"asset_bundles\":[]"))) {
				Sisters.GetMasterVersionResponse reply = null;
				G.accountServiceRemote.GetMasterDataVersion(Sisters.AssetBundlePlatformType.Android, r => reply = r);
				Assert.True(ApiServer.Run(() => reply != null));
				Assert.Equal(7, reply.version);
				Assert.Equal("ab12", reply.hash);
				ApiServer.Run(() => G.Clock.Now >= 1700000000);
				Assert.InRange(G.Clock.Now, 1700000000, 1700000060);

				var request = server.Requests.Single();
				Assert.Equal("/account/get_master_version", request.Path);
				string signed = string.Join("_", request.Form.Select(f => f.Key + ":" + f.Value)
					.Concat(new[] { "request_path:" + request.Path }).OrderBy(s => s.Substring(0, s.IndexOf(':')), StringComparer.Ordinal));
				Assert.StartsWith("platform:", signed);
				Assert.Equal(ApiServer.Hmac(Encoding.UTF8.GetBytes(signed), "test-common-key"), request.Headers["X-AUTH-SIGNATURE"]);
			}
		}
	}
}
