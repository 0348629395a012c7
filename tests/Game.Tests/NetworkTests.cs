using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using DataModelImplements;
using UnityEngine;
using Xunit;

/// <summary>
/// The game's Opening scene with the client pointed at Localhost, and an HTTP listener there (on a
/// free port set as ApiEndPoint's Localhost entry) that answers each request, signed, as the test
/// says.
/// </summary>
sealed class ApiServer : IDisposable
{
	public class Request
	{
		public string Path, Query;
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
		var free = new TcpListener(IPAddress.Loopback, 0);
		free.Start();
		ApiEndPoint.localhost = "127.0.0.1:" + ((IPEndPoint)free.LocalEndpoint).Port;
		free.Stop();
		// The Opening scene: the Game object and the UI root, whose OpeningTop is the screens'
		// root; screen prefabs hold a UIPanel, the dialog's its script and button handlers.
		foreach (string path in new[] { "Startup/Joga", "Dialogs/Common/CommonDialog", "Common/UI/NotificationScreen" })
			Resources.Load<GameObject>("Prefabs/" + path).AddComponent<UIPanel>();
		GameObject prefab = Resources.Load<GameObject>("Prefabs/Dialogs/Common/CommonDialog");
		UICommonDialog template = prefab.AddComponent<UICommonDialog>();
		for (int i = 0; i < 3; i++)
			prefab.transform.Find("button" + i).GetComponent<UIButtonEvent>().onClick.Add(new EventDelegate(template, "OnButton" + i + "Click"));
		Resources.Load<GameObject>("Prefabs/Common/UI/NotificationScreen").AddComponent<NotificationScreen>();
		var game = new GameObject("Game");
		var root = new GameObject("UI Root");
		game.SetActive(false);
		root.SetActive(false);
		foreach (var t in new[] { typeof(LocalizationFont), typeof(CoroutineLauncher), typeof(Game), typeof(Model), typeof(LoadDB) }) game.AddComponent(t);
		root.AddComponent<UIRoot>();
		var camera = new GameObject("Camera");
		camera.transform.SetParent(root.transform, false);
		camera.AddComponent<Camera>();
		camera.AddComponent<UICamera>();
		var top = new GameObject("OpeningTop");
		top.transform.SetParent(root.transform, false);
		top.AddComponent<OpeningTop>();
		game.SetActive(true);
		root.SetActive(true);
		Model.Instance.InitConnection();
		DeviceInfo.Instance.CommonKey = "test-common-key";
		Run(() => Time.frameCount > 10);

		this.answer = answer;
		http.Prefixes.Add(ApiEndPoint.BaseUrl);
		http.Start();
		Task.Run(async () => {
			while (http.IsListening) {
				HttpListenerContext context;
				try { context = await http.GetContextAsync(); } catch (Exception) { return; }
				new Thread(() => Serve(context)) { IsBackground = true }.Start();	// a slow answer holds no pool thread
			}
		});
	}

	void Serve(HttpListenerContext context)
	{
		var request = new Request { Path = context.Request.Url.AbsolutePath, Query = context.Request.Url.Query };
		lock (Requests) Requests.Add(request);
		var reply = answer(request);
		byte[] bytes = Encoding.UTF8.GetBytes(reply.Item2);
		try {
			context.Response.StatusCode = reply.Item1;
			using (var hmac = new HMACSHA1(Encoding.UTF8.GetBytes(APIConfig.responseCommonKey)))
				context.Response.Headers["X-AUTH-SIGNATURE"] = Convert.ToHexString(hmac.ComputeHash(bytes)).ToLowerInvariant();
			context.Response.OutputStream.Write(bytes, 0, bytes.Length);
			context.Response.Close();
		} catch (Exception) {
			// the client gave up waiting
		}
	}

	/// <summary>The notice screen shown: its text, and whether the maintenance sheep sleeps on it.</summary>
	public static string Notice()
	{
		var screen = UISceneManager.Instance.Current as NotificationScreen;
		return screen == null ? null : "notice: " + screen.transform.Find("mainText").GetComponent<UILabel>().text
			+ (screen.transform.Find("sleepingSheep").gameObject.activeSelf ? ", sheep" : "");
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
	// Replies that are errors go to the handling they call for: maintenance and a forced
	// update show the notice with the server's text, a code the caller handles calls its error
	// callback, and an HTTP error status, once sent again by the other route, is raised.
	[Theory]
	[InlineData(200, "1002,\"explanation\":{\"description\":\"back at 10\",\"end_at\":4102444800}", "notice: back at 10, sheep")]
	[InlineData(200, "1001,\"explanation\":{\"description\":\"get 2.0\"}", "notice: get 2.0")]
	[InlineData(200, "6110", "handled")] // ALLIANCE_MAX_MEMBER
	[InlineData(500, "0", "NotImplementedException: InternalServerError : ")]
	public void ErrorReplyGoesToItsHandler(int status, string errorCode, string outcome)
	{
		using (var server = new ApiServer(r => Tuple.Create(status, "{\"error_code\":" + errorCode + "}"))) {
			string result = null;
			var errorCallback = new Dictionary<Sisters.ErrorCode, Action> { { Sisters.ErrorCode.ALLIANCE_MAX_MEMBER, () => result = "handled" } };
			G.CallAPI("/alliance/join", new Dictionary<string, string>(), data => result = "ok", errorCallback);
			Assert.True(ApiServer.Run(() => (result = result ?? server.Exceptions.FirstOrDefault() ?? ApiServer.Notice()) != null));
			Assert.Equal(outcome, result);
			Assert.Equal(status == 200 ? 1 : 2, server.Requests.Count);
		}
	}

	// A request that gets no reply in its time is sent again, with the same request id: first by
	// the other route, then from the resend dialog when the player taps resend; that reply
	// reaches the caller.
	[Fact]
	public void TimedOutRequestIsSentAgainAndItsReplyArrives()
	{
		int attempts = 0;
		using (var server = new ApiServer(r => { if (Interlocked.Increment(ref attempts) < 3) Thread.Sleep(2500); return ApiServer.Ok("\"n\":5"); })) {
			Dictionary<string, object> reply = null;
			G.connection.Call("/x/get", new Dictionary<string, string>(), data => reply = data, null, false, false, true, 3, 1f);
			UICommonDialog dialog = null;
			Assert.True(ApiServer.Run(() => (dialog = UnityEngine.Object.FindObjectsOfType<UICommonDialog>().FirstOrDefault()) != null && dialog.Status == BasicUIState.Active));
			Assert.Equal(2, server.Requests.Count);
			UICamera.Click(dialog.transform.Find("button1").gameObject);
			Assert.True(ApiServer.Run(() => reply != null));
			Assert.Equal(5L, reply["n"]);
			Assert.Equal(3, server.Requests.Select(r => r.Query).Count(q => q == server.Requests[0].Query));
			for (int i = 0; i < 30; i++) EngineHost.Frame(1f / 30f);	// the buttons' click lock lets go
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
