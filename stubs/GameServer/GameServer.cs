// Stand-in for the game's API server (the real one is not rebuilt): HTTP on 127.0.0.1 at the port of
// ApiEndPoint's Localhost entry. It serves the master data file and the asset bundles that its list
// names, and answers the API paths of the start (Players.cs) from each request and the players'
// state kept in memory. Requests are checked as APIServerConnection signs them (HMAC-SHA1 of the
// sorted body and path, keyed by the player's common key; a PUT of raw bytes, its arguments in the
// query, signs the bytes' SHA-1 and the path); replies are the Sisters messages' Serialize() plus
// error_code and timestamp, signed with APIConfig.responseCommonKey.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using Sisters;

namespace GameServer
{
	public sealed partial class Server : IDisposable
	{
		/// <summary>An API error: the reply carries its code, a description and the request.</summary>
		sealed class ApiError : Exception
		{
			public readonly ErrorCode Code;
			public readonly Dictionary<string, object> Explanation;
			public ApiError(ErrorCode code, string description, Dictionary<string, object> explanation = null) : base(description) { Code = code; Explanation = explanation; }
		}

		/// <summary>One API request: its path, form body (or a PUT's query and raw body), headers and the player that sent it.</summary>
		sealed class Call
		{
			public string Path;
			public Dictionary<string, string> Form;
			public byte[] Body;
			public WebHeaderCollection Headers;
			public Player Player;
			public string this[string key] {
				get {
					string v;
					if (!Form.TryGetValue(key, out v)) throw new ApiError(ErrorCode.INVALID_ARGS, "missing " + key);
					return v;
				}
			}
			public int Int(string key)
			{
				int v;
				if (!int.TryParse(this[key], out v)) throw new ApiError(ErrorCode.INVALID_ARGS, "not a number: " + key);
				return v;
			}
		}

		readonly HttpListener listener = new HttpListener();
		readonly MasterFile master;
		readonly object gate = new object();
		readonly Dictionary<string, Func<Call, Dictionary<string, object>>> api;
		// The ok answers given, by player and request_id: a request sent again under its id (the
		// client resends one whose reply came too late) gets its first answer, not applied again.
		readonly Dictionary<string, Dictionary<string, object>> answers = new Dictionary<string, Dictionary<string, object>>();
		public readonly string Url;
		public Action<string> Log = Console.WriteLine;

		/// <summary>Builds the master data file in folder and gets ready to listen.</summary>
		public Server(string folder)
		{
			ApiEndPoint.server = ApiEndPoint.Server.Localhost;
			Url = ApiEndPoint.BaseUrl;
			listener.Prefixes.Add(Url);
			if (ApiEndPoint.StaticPath != Url) listener.Prefixes.Add(ApiEndPoint.StaticPath);
			master = new MasterFile(folder);
			string clock = Environment.GetEnvironmentVariable("GAME_SERVER_CLOCK");
			clockOffset = string.IsNullOrEmpty(clock) ? 0 : DateTimeOffset.Parse(clock, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.AssumeUniversal).ToUnixTimeSeconds() - DateTimeOffset.UtcNow.ToUnixTimeSeconds();
			api = Handlers();
			DeckPaths(api);
			AlliancePaths(api);
			SocialPaths(api);
			PersonPaths(api);
			RewardPaths(api);
			PurchasePaths(api);
			ChroniclePaths(api);
			BattlePaths(api);
			ShopPaths(api);
			ObjectivePaths(api);
			LoginBonusPaths(api);
			NewsPaths(api);
			SyncPaths(api);
		}

		public void Start()
		{
			listener.Start();
			Log(string.Format("server: {0} (master data version {1}, sha1 {2})", Url, master.Version, master.Hash));
			Task.Run(async () => {
				while (listener.IsListening) {
					HttpListenerContext ctx;
					try { ctx = await listener.GetContextAsync(); } catch (Exception) { return; }
					var _ = ctx.Request.IsWebSocketRequest ? Relay(ctx) : Task.Run(() => Handle(ctx));
				}
			});
		}

		public void Dispose()
		{
			if (listener.IsListening) listener.Stop();
			listener.Close();
		}

		void Handle(HttpListenerContext ctx)
		{
			HttpListenerRequest req = ctx.Request;
			string path = req.Url.AbsolutePath;
			try {
				if (req.HttpMethod == "GET") {
					byte[] file = Static(path, req.QueryString["id"]);
					Log(string.Format("server: GET {0} -> {1}", path, file == null ? "404" : file.Length + " bytes"));
					if (file == null) ctx.Response.StatusCode = 404;
					else Send(ctx, file, "application/octet-stream");
					return;
				}
				byte[] raw;
				using (var bytes = new MemoryStream()) { req.InputStream.CopyTo(bytes); raw = bytes.ToArray(); }
				string body = Encoding.UTF8.GetString(raw);
				var call = new Call { Path = path, Form = ParseForm(body), Headers = (WebHeaderCollection)req.Headers };
				if (req.HttpMethod == "PUT") {
					call.Body = raw;
					call.Form = req.QueryString.AllKeys.Where(k => k != null).ToDictionary(k => k, k => req.QueryString[k]);
				}
				Func<Call, Dictionary<string, object>> handler;
				if (!api.TryGetValue(path.TrimStart('/'), out handler)) {
					Log("server: " + req.HttpMethod + " " + path + " -> 404");
					ctx.Response.StatusCode = 404;
					return;
				}
				Dictionary<string, object> reply;
				string id = req.QueryString["request_id"] == null ? null : call.Headers["X-PERSON-ID"] + " " + req.QueryString["request_id"];
				bool again;
				try {
					lock (gate) {
						RefuseInMaintenance(call);
						Authenticate(call);
						again = id != null && answers.ContainsKey(id);
						reply = again ? answers[id] : handler(call);
						if (id != null) answers[id] = reply;
						reply = new Dictionary<string, object>(reply);
					}
					reply["error_code"] = 0;
					Log("server: " + req.HttpMethod + " " + path + " -> ok" + (again ? " (answered before)" : ""));
				} catch (ApiError e) {
					reply = new Dictionary<string, object> {
						{ "error_code", (int)e.Code }, { "description", e.Message }, { "payload", body }, { "explanation", e.Explanation }
					};
					Log(string.Format("server: {0} {1} -> {2} {3}", req.HttpMethod, path, e.Code, e.Message));
				}
				reply["timestamp"] = Now;
				string text = MiniJSON.Json.Serialize(reply);
				ctx.Response.Headers["X-AUTH-SIGNATURE"] = Hmac(text, APIConfig.responseCommonKey);
				Send(ctx, Encoding.UTF8.GetBytes(text), "application/json; charset=utf-8");
			} catch (Exception e) {
				Log("server: " + path + " failed: " + e);
				ctx.Response.StatusCode = 500;
			} finally {
				ctx.Response.Close();
			}
		}

		static void Send(HttpListenerContext ctx, byte[] data, string type)
		{
			ctx.Response.ContentType = type;
			ctx.Response.ContentLength64 = data.Length;
			ctx.Response.OutputStream.Write(data, 0, data.Length);
		}

		// The master file under the id of its version, and the bundles of the list under
		// ab/<platform>/<file name>.
		byte[] Static(string path, string id)
		{
			if (path == "/test/clientdb") return id == master.VersionId ? master.Bytes : null;
			string[] parts = path.Split('/');
			AssetBundlePlatformType platform;
			if (parts.Length != 4 || parts[1] != "ab" || !Enum.TryParse(parts[2], out platform)) return null;
			string name = Uri.UnescapeDataString(parts[3]);
			AssetBundleListMaster bundle = master.BundlesOf(platform).FirstOrDefault(b => b.filename == name);
			return bundle == null ? null : MasterFile.BundleBytes(bundle);
		}

		static Dictionary<string, string> ParseForm(string body)
		{
			var form = new Dictionary<string, string>();
			foreach (string pair in body.Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries)) {
				int i = pair.IndexOf('=');
				string key = WebUtility.UrlDecode(i < 0 ? pair : pair.Substring(0, i));
				form[key] = i < 0 ? string.Empty : WebUtility.UrlDecode(pair.Substring(i + 1));
			}
			return form;
		}

		// A request that names a player is signed with that player's common key, and one past the
		// account paths carries the token of the player's last login.
		void Authenticate(Call call)
		{
			string personId = call.Headers["X-PERSON-ID"];
			if (personId == null) {
				// A device with no player yet may still ask which account a data link names.
				if (!call.Path.StartsWith("/account/") && call.Path != "/data_link/check") throw new ApiError(ErrorCode.INVALID_TOKEN, "no player");
				return;
			}
			int id;
			if (!int.TryParse(personId, out id) || !players.TryGetValue(id, out call.Player))
				throw new ApiError(ErrorCode.PERSON_ID_NOT_FOUND, "unknown player " + personId);
			var signed = new SortedDictionary<string, string>();
			signed.Add("request_path", call.Path);
			if (call.Body != null) {
				using (var sha1 = SHA1.Create()) signed.Add("payload_hash", string.Concat(sha1.ComputeHash(call.Body).Select(b => b.ToString("x2"))));
			} else foreach (var item in call.Form) signed.Add(item.Key.ToLower(), item.Value);
			string raw = string.Join("_", signed.Select(p => p.Key + ":" + p.Value));
			if (Hmac(raw, call.Player.CommonKey) != call.Headers["X-AUTH-SIGNATURE"])
				throw new ApiError(ErrorCode.BAD_REQUEST, "signature mismatch");
			if (!call.Path.StartsWith("/account/") && (call.Player.Token == null || call.Headers["X-AUTH-TOKEN"] != call.Player.Token))
				throw new ApiError(ErrorCode.INVALID_TOKEN, "token mismatch");
		}

		static string Hmac(string text, string key)
		{
			using (var h = new HMACSHA1(Encoding.UTF8.GetBytes(key)))
				return string.Concat(h.ComputeHash(Encoding.UTF8.GetBytes(text)).Select(b => b.ToString("x2")));
		}

		// The server's clock: the time of day, or one that started at $GAME_SERVER_CLOCK (a date and
		// time, UTC) when the server was made, as a server whose clock is set runs on from it.
		static long clockOffset;
		static long Now { get { return DateTimeOffset.UtcNow.ToUnixTimeSeconds() + clockOffset; } }
	}
}
