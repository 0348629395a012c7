// Stand-in for the network link of the client libraries whose servers are not rebuilt (Photon's
// cloud, the chat server): a WebSocket to the server stand-in, at the host and port of ApiEndPoint's
// Localhost entry under a path of its own (photon, chat), that keeps those servers' state for every
// device. Each message is one JSON object. A call waits for its reply (the message whose "re" is the
// call's "id"); every other message goes, in the order it came, to the handler given at the start,
// on the link's own thread.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net.WebSockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

public sealed class Loopback
{
	readonly ClientWebSocket socket = new ClientWebSocket();
	readonly ConcurrentDictionary<long, TaskCompletionSource<Dictionary<string, object>>> calls = new ConcurrentDictionary<long, TaskCompletionSource<Dictionary<string, object>>>();
	readonly object sendGate = new object();
	volatile bool open = true;
	long lastId;

	/// <summary>Opens the link (throws when the server stand-in is not there); closed is called once when it ends.</summary>
	public Loopback(string path, Action<Dictionary<string, object>> received, Action closed)
	{
		socket.ConnectAsync(new Uri("ws://" + ApiEndPoint.localhost + "/" + path), CancellationToken.None).Wait();
		new Thread(() => Receive(received, closed)) { IsBackground = true, Name = "Loopback " + path }.Start();
	}

	void Receive(Action<Dictionary<string, object>> received, Action closed)
	{
		var buffer = new byte[16384];
		var text = new MemoryStream();
		try {
			while (true) {
				WebSocketReceiveResult r = socket.ReceiveAsync(new ArraySegment<byte>(buffer), CancellationToken.None).Result;
				if (r.MessageType == WebSocketMessageType.Close) break;
				text.Write(buffer, 0, r.Count);
				if (!r.EndOfMessage) continue;
				var message = (Dictionary<string, object>)MiniJSON.Json.Deserialize(Encoding.UTF8.GetString(text.ToArray()));
				text.SetLength(0);
				object re;
				TaskCompletionSource<Dictionary<string, object>> call;
				if (message.TryGetValue("re", out re) && calls.TryRemove((long)re, out call)) call.SetResult(message);
				else received(message);
			}
		} catch (Exception) {
			// the server stand-in went away
		}
		open = false;
		foreach (var call in calls.Values) call.TrySetResult(null);
		closed();
	}

	/// <summary>Sends a message that has no reply; nothing is sent once the link is closed.</summary>
	public void Send(Dictionary<string, object> message)
	{
		byte[] data = Encoding.UTF8.GetBytes(MiniJSON.Json.Serialize(message));
		lock (sendGate) {
			try {
				socket.SendAsync(new ArraySegment<byte>(data), WebSocketMessageType.Text, true, CancellationToken.None).Wait();
			} catch (Exception) {
				// closed: the receiving thread tells
			}
		}
	}

	/// <summary>Sends a request and waits for its reply: null when the link closed first.</summary>
	public Dictionary<string, object> Call(Dictionary<string, object> request)
	{
		long id = Interlocked.Increment(ref lastId);
		var reply = new TaskCompletionSource<Dictionary<string, object>>();
		calls[id] = reply;
		if (!open) return null;
		request["id"] = id;
		Send(request);
		return reply.Task.Wait(TimeSpan.FromSeconds(30)) ? reply.Task.Result : null;
	}

	public void Close()
	{
		lock (sendGate) {
			try {
				socket.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, null, CancellationToken.None).Wait(1000);
			} catch (Exception) {
				// already closed
			}
		}
	}
}
