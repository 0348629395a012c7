// Stand-in for the links to the servers that are not rebuilt besides the API server (Photon's cloud,
// the chat server): WebSocket sessions on this listener at /photon (Photon.cs) and /chat (Chat.cs),
// whose state every device shares. Each message is one JSON object (stubs/Loopback is the client's
// end); a request with an "id" gets the reply with "re" the same, an error as "error" and "message".
// Messages are handled one at a time under the server's lock, in the order each link sent them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.WebSockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace GameServer
{
	/// <summary>One device's open link, and what the link's server knows it as (a Photon player, a chat user).</summary>
	sealed class Session
	{
		readonly WebSocket socket;
		readonly object sendGate = new object();
		Task sending = Task.CompletedTask;
		public object Owner;

		public Session(WebSocket socket)
		{
			this.socket = socket;
		}

		public void Send(Dictionary<string, object> message)
		{
			byte[] data = Encoding.UTF8.GetBytes(MiniJSON.Json.Serialize(message));
			// After the messages before it, unwaited: a send waited on under the server's lock held up every
			// request while the thread pool had no thread free to finish it. One to a link gone fails.
			lock (sendGate) sending = sending.ContinueWith(_ => socket.SendAsync(new ArraySegment<byte>(data), WebSocketMessageType.Text, true, CancellationToken.None)).Unwrap();
		}

		public static Dictionary<string, object> Event(string name, params object[] pairs)
		{
			var message = new Dictionary<string, object> { { "ev", name } };
			for (int i = 0; i < pairs.Length; i += 2) message[(string)pairs[i]] = pairs[i + 1];
			return message;
		}
	}

	/// <summary>A request refused: the reply's error and message.</summary>
	sealed class LinkError : Exception
	{
		public readonly int Code;
		public LinkError(int code, string message) : base(message) { Code = code; }
	}

	public sealed partial class Server
	{
		async Task Relay(HttpListenerContext ctx)
		{
			string path = ctx.Request.Url.AbsolutePath;
			Func<Session, Dictionary<string, object>, Dictionary<string, object>> handle = path == "/photon" ? PhotonMessage : path == "/chat" ? (Func<Session, Dictionary<string, object>, Dictionary<string, object>>)ChatMessage : null;
			Action<Session> closed = path == "/photon" ? PhotonClosed : path == "/chat" ? (Action<Session>)ChatClosed : null;
			if (handle == null) {
				ctx.Response.StatusCode = 404;
				ctx.Response.Close();
				return;
			}
			WebSocket socket = (await ctx.AcceptWebSocketAsync(null)).WebSocket;
			var link = new Session(socket);
			var buffer = new byte[16384];
			var text = new MemoryStream();
			try {
				while (true) {
					WebSocketReceiveResult r = await socket.ReceiveAsync(new ArraySegment<byte>(buffer), CancellationToken.None);
					if (r.MessageType == WebSocketMessageType.Close) break;
					text.Write(buffer, 0, r.Count);
					if (!r.EndOfMessage) continue;
					var message = (Dictionary<string, object>)MiniJSON.Json.Deserialize(Encoding.UTF8.GetString(text.ToArray()));
					text.SetLength(0);
					Dictionary<string, object> reply;
					try {
						lock (gate) reply = handle(link, message);
					} catch (LinkError e) {
						reply = new Dictionary<string, object> { { "error", e.Code }, { "message", e.Message } };
					} catch (Exception e) {
						Log("server: " + path + " " + message["op"] + " failed: " + e);
						reply = new Dictionary<string, object> { { "error", 0 }, { "message", e.Message } };
					}
					if (message.ContainsKey("id")) {
						reply = reply ?? new Dictionary<string, object>();
						reply["re"] = message["id"];
						link.Send(reply);
					}
				}
			} catch (Exception) {
				// the device went away
			}
			lock (gate) closed(link);
			try {
				await socket.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, null, CancellationToken.None);
			} catch (Exception) {
				// already gone
			}
		}
	}
}
