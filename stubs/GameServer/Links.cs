// Stand-in for the game's API server: the chat (the world channel each player is in, of
// WORLD_CHAT_ROOM_NUMBER_LIMIT channels of WORLD_CHAT_ROOM_PLAYER_LIMIT players, the alliance
// channel) and the device data link: an account linked to a
// service id with the passcode the player sets is taken up on another device (/account/transfer),
// which gets a new common key; the old device's login is refused from then on; an account made with
// a service id starts linked to it. There is no sign-in service: the server takes the service id and
// passcode as the client sends them.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Sisters;

namespace GameServer
{
	sealed partial class Player
	{
		public int WorldChannel = 1;
		public readonly HashSet<int> ReportedAchievements = new HashSet<int>();
	}

	public sealed partial class Server
	{
		/// <summary>A data link: the account a service id names, and its passcode.</summary>
		sealed class DataLink
		{
			public int PersonId;
			public string Passcode;
		}

		readonly Dictionary<string, DataLink> dataLinks = new Dictionary<string, DataLink>();

		void LinkPaths(Dictionary<string, Func<Call, Dictionary<string, object>>> api)
		{
			api.Add("chat/login", call => { ChatInfo(call.Player); return new ChatLoginResponse(ChatConnection(call.Player, 0)).Serialize(); });
			api.Add("chat/change_world_chat", ChangeWorldChat);
			api.Add("chat/online_user_count", call => new OnlineUserCountResponse(players.Values.Count(p => p.Token != null && ChannelsOf(p).Contains(call["channel_id"]))).Serialize());
			api.Add("data_link/check", LinkCheck);
			api.Add("data_link/link", Link);
			api.Add("data_link/overwrite", Overwrite);
			api.Add("data_link/unlink", Unlink);
			api.Add("data_link/achievement_reported", AchievementReported);
			api.Add("account/transfer", Transfer);
		}

		static string WorldChannelId(Player p, int number)
		{
			return "world_" + p.Language + "_" + number;
		}

		string[] ChannelsOf(Player p)
		{
			Alliance a = AllianceOf(p.Id);
			return new[] { WorldChannelId(p, p.WorldChannel), a == null ? null : "alliance_" + a.Id };
		}

		// The player's channels.
		ChatConnectionInfo ChatConnection(Player p, ErrorCode error)
		{
			string[] channels = ChannelsOf(p);
			return new ChatConnectionInfo((int)error, channels[0], channels[1]);
		}

		// Another world channel of the player's language, if it exists and has room.
		Dictionary<string, object> ChangeWorldChat(Call call)
		{
			Player p = call.Player;
			int number = call.Int("channel_number"), room = Constant("WORLD_CHAT_ROOM_PLAYER_LIMIT");
			ErrorCode error = 0;
			if (number < 1 || number > Constant("WORLD_CHAT_ROOM_NUMBER_LIMIT")) error = ErrorCode.CHAT_CHANNEL_NOT_FOUND;
			else if (room > 0 && number != p.WorldChannel && players.Values.Count(o => o.Language == p.Language && o.WorldChannel == number) >= room) error = ErrorCode.CHAT_OVER_CHANNEL_CAPACITY;
			else p.WorldChannel = number;
			return new ChangeWorldChatResponse(ChatConnection(p, error)).Serialize();
		}

		// The link of the request's service id; its passcode must be the one sent.
		DataLink LinkOf(Call call, out string key)
		{
			var type = (DataLinkServiceType)call.Int("service_type");
			if (!Enum.IsDefined(typeof(DataLinkServiceType), type) || call["service_id"].Length == 0 || call["passcode"].Length == 0)
				throw new ApiError(ErrorCode.INVALID_ARGS, "no service, service id or passcode");
			key = (int)type + ":" + call["service_id"];
			DataLink link;
			if (!dataLinks.TryGetValue(key, out link)) return null;
			if (link.Passcode != call["passcode"]) throw new ApiError(ErrorCode.BAD_REQUEST, "wrong passcode");
			return link;
		}

		LinkedPerson Linked(DataLink link)
		{
			Player o = players[link.PersonId];
			return new LinkedPerson(o.Id, o.Name, 1);
		}

		// The account that the service id names, if any.
		Dictionary<string, object> LinkCheck(Call call)
		{
			string key;
			DataLink link = LinkOf(call, out key);
			return new DataLinkCheckResponse(link == null ? null : Linked(link)).Serialize();
		}

		// The player's account is linked to the service id (one of each service type), unless another
		// account is and the link is not forced: that account comes back.
		Dictionary<string, object> Link(Call call)
		{
			Player p = call.Player;
			string key;
			DataLink link = LinkOf(call, out key);
			if (link != null && link.PersonId != p.Id && call["is_force"] != "1") return new DataLinkResponse(Linked(link)).Serialize();
			DropLinks(p.Id, call.Int("service_type"));
			dataLinks[key] = new DataLink { PersonId = p.Id, Passcode = call["passcode"] };
			return new DataLinkResponse((LinkedPerson)null).Serialize();
		}

		// An account made on a device signed in to a service starts linked to its service id, unless
		// another account is.
		void CreateLink(Call call, Player p)
		{
			string key;
			if (call.Form.ContainsKey("service_type") && LinkOf(call, out key) == null) dataLinks[key] = new DataLink { PersonId = p.Id, Passcode = call["passcode"] };
		}

		bool HasLink(int personId, DataLinkServiceType type)
		{
			return dataLinks.Any(l => l.Value.PersonId == personId && l.Key.StartsWith((int)type + ":"));
		}

		void DropLinks(int personId, int type)
		{
			foreach (string k in dataLinks.Where(l => l.Value.PersonId == personId && l.Key.StartsWith(type + ":")).Select(l => l.Key).ToList()) dataLinks.Remove(k);
		}

		// The player gives up its own link of the service for the account that the service id names
		// (which the device then takes up).
		Dictionary<string, object> Overwrite(Call call)
		{
			string key;
			DataLink link = LinkOf(call, out key);
			if (link == null || link.PersonId != call.Int("person_id")) throw new ApiError(ErrorCode.INVALID_ARGS, "service id not linked to " + call["person_id"]);
			if (link.PersonId != call.Player.Id) DropLinks(call.Player.Id, call.Int("service_type"));
			return new Dictionary<string, object>();
		}

		Dictionary<string, object> Unlink(Call call)
		{
			int type = call.Int("service_type");
			if (!HasLink(call.Player.Id, (DataLinkServiceType)type)) throw new ApiError(ErrorCode.INVALID_ARGS, "no link of service " + type);
			DropLinks(call.Player.Id, type);
			return new Dictionary<string, object>();
		}

		// Achievements of achievement_m reported to the platform.
		Dictionary<string, object> AchievementReported(Call call)
		{
			var list = MiniJSON.Json.Deserialize(call["achievement_ids"]) as List<object>;
			if (list == null) throw new ApiError(ErrorCode.INVALID_ARGS, "achievement_ids is no list");
			List<int> ids = list.Select(Convert.ToInt32).ToList();
			HashSet<int> known = new HashSet<int>(Masters(c => AchievementMaster.LoadAll(c, string.Empty)).Select(a => a.achievement_m_id));
			if (ids.Any(id => !known.Contains(id))) throw new ApiError(ErrorCode.INVALID_ARGS, "unknown achievement in " + call["achievement_ids"]);
			call.Player.ReportedAchievements.UnionWith(ids);
			return new Dictionary<string, object>();
		}

		// The linked account moves to the asking device: its uuid and a new common key (masked as
		// account/create masks it); the login count starts again and the old token ends.
		Dictionary<string, object> Transfer(Call call)
		{
			string key;
			DataLink link = LinkOf(call, out key);
			if (link == null || link.PersonId != call.Int("person_id")) throw new ApiError(ErrorCode.INVALID_ARGS, "service id not linked to " + call["person_id"]);
			byte[] mask;
			try {
				using (var rsa = new RSACryptoServiceProvider()) {
					rsa.FromXmlString(RsaPrivateKey);
					mask = rsa.Decrypt(Convert.FromBase64String(call["mask"]), true);
				}
			} catch (Exception e) when (e is CryptographicException || e is FormatException) {
				throw new ApiError(ErrorCode.BAD_REQUEST, "mask cannot be read");
			}
			if (mask.Length == 0) throw new ApiError(ErrorCode.BAD_REQUEST, "empty mask");
			Player p = players[link.PersonId];
			var secret = new byte[24];
			using (var rng = RandomNumberGenerator.Create()) rng.GetBytes(secret);
			p.CommonKey = Convert.ToBase64String(secret);
			p.Uuid = call["uuid"]; p.DeviceId = call["device_id"]; p.DeviceModel = call["device_model"];
			p.AuthCount = 0;
			p.Token = null;
			byte[] masked = Encoding.UTF8.GetBytes(p.CommonKey);
			for (int i = 0; i < masked.Length; i++) masked[i] ^= mask[i % mask.Length];
			return new AccountTransferResponse(Convert.ToBase64String(masked)).Serialize();
		}
	}
}
