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
			public string Path, Query;
			public NameValueCollection Headers;
			public Dictionary<string, string> Form;
		}

		readonly HttpListener http = new HttpListener();
		readonly Func<Request, Tuple<int, string>> answer;
		public readonly List<Request> Requests = new List<Request>();
		public readonly List<string> Exceptions = new List<string>();

		public ApiServer(Func<Request, Tuple<int, string>> answer)
		{
			EngineHost.Reset();
			EngineHost.Log = (type, text, stack) => { if (type == LogType.Exception && stack.Contains("APIServerConnection")) Exceptions.Add(text); };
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
				Query = context.Request.Url.Query,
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
			EngineHost.Log = null;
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
				Assert.Equal(ApiServer.Hmac(Encoding.UTF8.GetBytes(signed), "test-common-key"), request.Headers["X-AUTH-SIGNATURE"]);
			}
		}

		// Replies that are errors go to the handling the caller chose: a code it handles calls
		// its error callback; an HTTP error status, once sent again by the other route, is raised.
		[Theory]
		[InlineData(200, (int)Sisters.ErrorCode.ALLIANCE_MAX_MEMBER, "handled")]
		[InlineData(500, 0, "NotImplementedException: InternalServerError : ")]
		public void ErrorReplyGoesToItsHandler(int status, int errorCode, string outcome)
		{
			using (var server = new ApiServer(r => Tuple.Create(status, "{\"error_code\":" + errorCode + "}"))) {
				string result = null;
				var errorCallback = new Dictionary<Sisters.ErrorCode, Action> { { Sisters.ErrorCode.ALLIANCE_MAX_MEMBER, () => result = "handled" } };
				G.CallAPI("/alliance/join", new Dictionary<string, string>(), data => result = "ok", errorCallback);
				Assert.True(ApiServer.Run(() => (result = result ?? server.Exceptions.FirstOrDefault()) != null));
				Assert.Equal(outcome, result);
				Assert.Equal(status == 200 ? 1 : 2, server.Requests.Count);
			}
		}

		// A request that gets no reply in its time is sent again, with the same request id, by the
		// other route, and that reply reaches the caller.
		[Fact]
		public void TimedOutRequestIsSentAgainAndItsReplyArrives()
		{
			int attempts = 0;
			using (var server = new ApiServer(r => { if (Interlocked.Increment(ref attempts) == 1) Thread.Sleep(3000); return ApiServer.Ok("\"n\":5"); })) {
				Dictionary<string, object> reply = null;
				G.connection.Call("/x/get", new Dictionary<string, string>(), data => reply = data, null, false, false, true, 3, 1f);
				Assert.True(ApiServer.Run(() => reply != null));
				Assert.Equal(5L, reply["n"]);
				Assert.Equal(2, server.Requests.Count);
				Assert.Equal(server.Requests[0].Query, server.Requests[1].Query);
			}
		}

		// A purchase through the game's billing with the store stand-in unset: the server's
		// pre-purchase is asked, the store takes no payment, and the purchase ends cancelled in the
		// failure callback with nothing sent to the server as paid.
		[Fact]
		public void PurchaseEndsUnpaidWithTheStoreUnset()
		{
			using (var server = new ApiServer(r => ApiServer.Ok("\"payload\":\"p1\""))) {
				Jackpot.Billing.GoogleInAppBilling.PurchaseAnswer = null;
				Jackpot.Billing.PurchaseError error = null;
				bool paid = false;
				Assert.NotNull(DefaultPurchaseCommand.Instance); // sets up the billing service, as the login does
				new Jackpot.Billing.PurchaseContext(new Jackpot.Billing.Product("gem_100", "120", "120", "JPY"))
					.OnSuccessPurchase(p => paid = true).OnFailurePurchase(e => error = e).Execute();
				Assert.True(ApiServer.Run(() => error != null));
				Assert.True(error.IsCancelled);
				Assert.False(paid);
				Assert.Equal(new[] { "/google/pre_purchase" }, server.Requests.Select(r => r.Path));
			}
		}
	}
}
