/*
 * Runs the API client against a local HttpListener to check the signed POST it sends and that a
 * reply carrying a valid response signature reaches the callback. The test points the endpoint at
 * a free loopback port, captures one request, answers it, then pumps engine frames until the
 * callback fires.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

public class APIServerConnectionTests
{
	/// <summary>
	/// Produces lowercase hex without dashes, the same form the signature headers are compared in.
	/// </summary>
	static string Hmac(string key, string text)
	{
		using (var h = new HMACSHA1(Encoding.UTF8.GetBytes(key)))
			return BitConverter.ToString(h.ComputeHash(Encoding.UTF8.GetBytes(text))).Replace("-", "").ToLower();
	}

	// The POST the game sends is signed over "key:value" pairs (body keys lowercased, plus
	// request_path without the query), sorted and joined by "_", HMAC-SHA1 with the common key;
	// the reply is accepted only with its own signature.
	[Fact]
	public async Task PostIsSignedAsTheRuleSaysAndSignedReplyReachesCallback()
	{
		EngineHost.Reset();
		ApiEndPoint.server = ApiEndPoint.Server.Localhost;
		// Port 0 makes the OS pick a free port, which is then released so HttpListener can bind
		// it.
		var free = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
		free.Start();
		ApiEndPoint.localhost = "127.0.0.1:" + ((IPEndPoint)free.LocalEndpoint).Port;
		free.Stop();
		new GameObject("Game").AddComponent<LoadDB>();
		DeviceInfo.Instance.Clear();
		DeviceInfo.Instance.CommonKey = "common-key";
		DeviceInfo.Instance.Token = "tok";

		using (var listener = new HttpListener()) {
			listener.Prefixes.Add("http://" + ApiEndPoint.localhost + "/");
			listener.Start();
			var context = listener.GetContextAsync();
			Dictionary<string, object> reply = null;
			new APIServerConnection().Call("/account/login", new Dictionary<string, string> { { "Hero_Id", "12" }, { "name", "a b" } }, d => reply = d, null);

			// Fails after ten seconds instead of hanging if no request arrives.
			Assert.Same(context, await Task.WhenAny(context, Task.Delay(10000)));
			HttpListenerContext ctx = await context;
			HttpListenerRequest request = ctx.Request;
			string form = new StreamReader(request.InputStream).ReadToEnd();
			Assert.Equal("/account/login", request.Url.AbsolutePath);
			Assert.StartsWith("request_id=", request.Url.Query.TrimStart('?'));
			Assert.Equal("Hero_Id=12&name=a+b&updated_at=-1", form);
			Assert.Equal("tok", request.Headers["X-AUTH-TOKEN"]);
			// "Hero_Id" becomes "hero_id", and request_path has no query string, so it sorts
			// between "name" and "updated_at".
			Assert.Equal(Hmac("common-key", "hero_id:12_name:a b_request_path:/account/login_updated_at:-1"), request.Headers["X-AUTH-SIGNATURE"]);

			string body = "{\"error_code\":0,\"x\":3}";
			HttpListenerResponse response = ctx.Response;
			response.Headers["X-AUTH-SIGNATURE"] = Hmac(APIConfig.responseCommonKey, body);
			byte[] bytes = Encoding.UTF8.GetBytes(body);
			response.OutputStream.Write(bytes, 0, bytes.Length);
			response.Close();

			// Pumps up to 500 frames of 0.02 s with 10 ms sleeps, about five seconds, until the
			// callback sets reply.
			for (int i = 0; i < 500 && reply == null; i++) {
				EngineHost.Frame(0.02f);
				Thread.Sleep(10);
			}
			Assert.NotNull(reply);
			// The parsed JSON integer is compared as a long, 3L.
			Assert.Equal(3L, reply["x"]);
		}
	}
}
