// Stand-in for Photon's cloud (its master and game servers), which is not rebuilt: the rooms of the
// lobbies with their players, properties and master client, kept for every device and reached at
// /photon (Relay.cs) by the Photon stand-in (stubs/Plugins/Photon). A room is made, joined by name,
// or found at random in its lobby (open, visible, not full, with the expected properties and, in
// an SQL lobby, its filter of "KEY op VALUE" terms joined by AND); its players are told of arrivals
// and departures (the first player left becomes the master client), of property changes, of a new
// master client and of the RPCs sent to them. Keys and values go as the client encoded them.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using ExitGames.Client.Photon;

namespace GameServer
{
	public sealed partial class Server
	{
		sealed class PhotonRoom
		{
			public string Name, Lobby;
			public bool Visible, Open;
			public int MaxPlayers, LastActor;
			public PhotonActor Master;
			public readonly Dictionary<string, object> Properties = new Dictionary<string, object>();
			public readonly List<PhotonActor> Players = new List<PhotonActor>();
		}

		/// <summary>A device's player: its number in its room, name and properties.</summary>
		sealed class PhotonActor
		{
			public Session Session;
			public int Id;
			public string Name;
			public PhotonRoom Room;
			public readonly Dictionary<string, object> Properties = new Dictionary<string, object>();
		}

		readonly Dictionary<string, PhotonRoom> photonRooms = new Dictionary<string, PhotonRoom>();
		readonly System.Diagnostics.Stopwatch photonClock = System.Diagnostics.Stopwatch.StartNew();

		Dictionary<string, object> PhotonMessage(Session link, Dictionary<string, object> m)
		{
			var actor = link.Owner as PhotonActor ?? (PhotonActor)(link.Owner = new PhotonActor { Session = link });
			switch ((string)m["op"]) {
			case "time":
				return new Dictionary<string, object> { { "time", photonClock.Elapsed.TotalSeconds } };
			case "create":
				if (photonRooms.ContainsKey((string)m["room"])) PhotonFailed(actor, "OnPhotonCreateRoomFailed", ErrorCode.GameIdAlreadyExists, "A game with the name " + m["room"] + " already exists.");
				else PhotonCreate(actor, m);
				break;
			case "join": {
				PhotonRoom room;
				if (!photonRooms.TryGetValue((string)m["room"], out room)) PhotonFailed(actor, "OnPhotonJoinRoomFailed", ErrorCode.GameDoesNotExist, "Game " + m["room"] + " does not exist.");
				else if (!room.Open) PhotonFailed(actor, "OnPhotonJoinRoomFailed", ErrorCode.GameClosed, "Game " + m["room"] + " is closed.");
				else if (room.MaxPlayers > 0 && room.Players.Count >= room.MaxPlayers) PhotonFailed(actor, "OnPhotonJoinRoomFailed", ErrorCode.GameFull, "Game " + m["room"] + " is full.");
				else PhotonJoin(actor, room, m, false);
				break;
			}
			case "join_or_create": {
				PhotonRoom room;
				if (photonRooms.TryGetValue((string)m["room"], out room)) PhotonJoin(actor, room, m, false);
				else PhotonCreate(actor, m);
				break;
			}
			case "join_random": {
				int max = Convert.ToInt32(m["max"]);
				var expected = (Dictionary<string, object>)m["expected"];
				string filter = m["filter"] as string;
				PhotonRoom room = photonRooms.Values.FirstOrDefault(r => r.Visible && r.Open && r.Lobby == (string)m["lobby"]
					&& (r.MaxPlayers == 0 || r.Players.Count < r.MaxPlayers) && (max == 0 || r.MaxPlayers == max)
					&& expected.All(p => r.Properties.ContainsKey(p.Key) && MiniJSON.Json.Serialize(r.Properties[p.Key]) == MiniJSON.Json.Serialize(p.Value))
					&& (string.IsNullOrEmpty(filter) || Matches(r, filter)));
				if (room == null) PhotonFailed(actor, "OnPhotonRandomJoinFailed", ErrorCode.NoRandomMatchFound, "No match found");
				else PhotonJoin(actor, room, m, false);
				break;
			}
			case "leave":
				PhotonLeave(actor);
				break;
			case "room":
				if (actor.Room != null) {
					actor.Room.Visible = (bool)m["visible"];
					actor.Room.Open = (bool)m["open"];
				}
				break;
			case "room_properties":
				if (actor.Room != null) {
					Merge(actor.Room.Properties, (Dictionary<string, object>)m["properties"]);
					PhotonTell(actor, Session.Event("room_properties", "properties", m["properties"]));
				}
				break;
			case "player_properties":
				Merge(actor.Properties, (Dictionary<string, object>)m["properties"]);
				if (actor.Room != null) PhotonTell(actor, Session.Event("player_properties", "actor", actor.Id, "properties", m["properties"]));
				break;
			case "master":
				if (actor.Room != null) {
					PhotonActor master = actor.Room.Players.FirstOrDefault(p => p.Id == Convert.ToInt32(m["actor"]));
					if (master != null) {
						actor.Room.Master = master;
						PhotonTell(actor, Session.Event("master", "actor", master.Id));
					}
				}
				break;
			case "rpc":
				if (actor.Room != null) {
					var rpc = Session.Event("rpc", "sender", actor.Id, "view", m["view"], "method", m["method"], "args", m["args"]);
					if ((string)m["target"] == "MasterClient") actor.Room.Master.Session.Send(rpc);
					else PhotonTell(actor, rpc);
				}
				break;
			}
			return null;
		}

		void PhotonClosed(Session link)
		{
			var actor = link.Owner as PhotonActor;
			if (actor != null) PhotonLeave(actor);
		}

		static void PhotonFailed(PhotonActor actor, string callback, int code, string message)
		{
			actor.Session.Send(Session.Event("failed", "callback", callback, "code", code, "message", message));
		}

		void PhotonCreate(PhotonActor actor, Dictionary<string, object> m)
		{
			var options = (Dictionary<string, object>)m["options"];
			string name = string.IsNullOrEmpty(m["room"] as string) ? Guid.NewGuid().ToString() : (string)m["room"];
			var room = new PhotonRoom { Name = name, Lobby = (string)m["lobby"], Visible = (bool)options["visible"], Open = (bool)options["open"], MaxPlayers = Convert.ToInt32(options["max"]) };
			Merge(room.Properties, (Dictionary<string, object>)options["properties"]);
			photonRooms[name] = room;
			PhotonJoin(actor, room, m, true);
		}

		// The player enters: it gets the room as it is, the others get the newcomer.
		void PhotonJoin(PhotonActor actor, PhotonRoom room, Dictionary<string, object> m, bool created)
		{
			PhotonLeave(actor);
			var player = (Dictionary<string, object>)m["player"];
			actor.Id = ++room.LastActor;
			actor.Name = (string)player["name"];
			actor.Properties.Clear();
			Merge(actor.Properties, (Dictionary<string, object>)player["properties"]);
			actor.Room = room;
			room.Players.Add(actor);
			if (room.Master == null) room.Master = actor;
			Log(string.Format("server: photon {0} {1} joins room {2} ({3} players)", actor.Id, actor.Name, room.Name, room.Players.Count));
			actor.Session.Send(Session.Event("joined", "room", room.Name, "visible", room.Visible, "open", room.Open, "max", room.MaxPlayers,
				"properties", room.Properties, "players", room.Players.Select(p => (object)PlayerOf(p)).ToList(), "master", room.Master.Id, "actor", actor.Id, "created", created));
			PhotonTell(actor, Session.Event("arrived", "player", PlayerOf(actor)));
		}

		static Dictionary<string, object> PlayerOf(PhotonActor p)
		{
			return new Dictionary<string, object> { { "id", p.Id }, { "name", p.Name }, { "properties", p.Properties } };
		}

		// The player leaves its room; an empty room ends, else the others are told (and of a new master).
		void PhotonLeave(PhotonActor actor)
		{
			PhotonRoom room = actor.Room;
			if (room == null) return;
			room.Players.Remove(actor);
			actor.Room = null;
			Log(string.Format("server: photon {0} {1} leaves room {2}", actor.Id, actor.Name, room.Name));
			if (room.Players.Count == 0) {
				photonRooms.Remove(room.Name);
				return;
			}
			if (room.Master == actor) room.Master = room.Players[0];
			foreach (PhotonActor p in room.Players) p.Session.Send(Session.Event("gone", "actor", actor.Id, "master", room.Master.Id));
		}

		// The other players of the sender's room.
		static void PhotonTell(PhotonActor sender, Dictionary<string, object> message)
		{
			foreach (PhotonActor p in sender.Room.Players.Where(p => p != sender)) p.Session.Send(message);
		}

		// Properties by their encoded key; a null value removes the key.
		static void Merge(Dictionary<string, object> target, Dictionary<string, object> changes)
		{
			foreach (var change in changes) {
				if (change.Value == null) target.Remove(change.Key);
				else target[change.Key] = change.Value;
			}
		}

		// An SQL lobby's filter: each "KEY op VALUE" term (either side a property or a number) holds.
		static bool Matches(PhotonRoom room, string filter)
		{
			foreach (string term in Regex.Split(filter.Trim(), @"\s+AND\s+", RegexOptions.IgnoreCase)) {
				Match t = Regex.Match(term.Trim(), @"^(\S+)\s*(==|=|!=|<>|<=|>=|<|>)\s*(\S+)$");
				if (!t.Success) return false;
				double? a = Operand(room, t.Groups[1].Value), b = Operand(room, t.Groups[3].Value);
				if (a == null || b == null) return false;
				switch (t.Groups[2].Value) {
				case "==": case "=": if (a != b) return false; break;
				case "!=": case "<>": if (a == b) return false; break;
				case "<=": if (!(a <= b)) return false; break;
				case ">=": if (!(a >= b)) return false; break;
				case "<": if (!(a < b)) return false; break;
				case ">": if (!(a > b)) return false; break;
				}
			}
			return true;
		}

		// A number, or the room's property of that name (a number as the client encoded it, ["i", 5]).
		static double? Operand(PhotonRoom room, string word)
		{
			double number;
			if (double.TryParse(word, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out number)) return number;
			object value;
			if (!room.Properties.TryGetValue(MiniJSON.Json.Serialize(word), out value)) return null;
			var typed = value as List<object>;
			return typed != null && typed.Count == 2 && (typed[1] is long || typed[1] is double) ? Convert.ToDouble(typed[1]) : (double?)null;
		}
	}
}
