// Stand-in for the game's API server: the player's profile (name, title, icon hero, language,
// tutorial progress, push device, social network account) and its look-ups, visits to another
// player's city (each leaves a footprint there) and the honour ranking; each reply computed from
// the request and the players' state.
using System;
using System.Collections.Generic;
using System.Linq;
using Sisters;

namespace GameServer
{
	sealed partial class Player
	{
		public int TitleId, IconHeroId, HonorPoints;
		/// <summary>The titles won (objectives' titles, retrieved from the present box).</summary>
		public readonly List<int> Titles = new List<int>();
		public SnsType Sns = SnsType.no_sns;
		public string SnsId, SnsToken, PushToken, PushObjectId;
		public bool PushOn;
		public long RenamedAt;
		/// <summary>The hero chosen as icon, else the first hero held.</summary>
		public int Icon { get { return IconHeroId != 0 ? IconHeroId : Heroes.Select(h => h.hero_m_id).FirstOrDefault(); } }
		/// <summary>Who visited the city last, and when (one per visitor).</summary>
		public Dictionary<int, long> Footprints = new Dictionary<int, long>();
	}

	public sealed partial class Server
	{
		void PersonPaths(Dictionary<string, Func<Call, Dictionary<string, object>>> api)
		{
			api.Add("person/profile", call => {
				Player p = PlayerOf(call.Int("person_id"));
				return new PersonGetProfileResponse(Other(p), OtherAllianceOf(p), null, null).Serialize();
			});
			api.Add("person/update_profile", UpdateProfile);
			api.Add("person/update_icon", call => {
				int hero = call.Int("icon_hero_m_id");
				if (!call.Player.Heroes.Any(h => h.hero_m_id == hero)) throw new ApiError(ErrorCode.INVALID_ARGS, "no hero " + hero);
				call.Player.IconHeroId = hero;
				return new PersonUpdateIconResponse(Other(call.Player)).Serialize();
			});
			api.Add("person/update_language", call => {
				call.Player.Language = Defined<LanguageCode>(call.Int("language"));
				return new Dictionary<string, object>();
			});
			api.Add("person/update_tutorial_progress", call => {
				call.Player.Tutorial = Defined<TutorialProgress>(call.Int("tutorial_progress"));
				return new PersonUpdateTutorialProgressResponse(call.Player.Rewards, call.Player.Possession, SoldiersOf(call.Player)).Serialize();
			});
			api.Add("person/update_device", UpdateDevice);
			api.Add("person/update_sns", UpdateSns);
			api.Add("person/profile_by_sns", call => {
				Player p = BySns(Defined<SnsType>(call.Int("sns_type")), call["sns_id"]);
				if (p == null) throw new ApiError(ErrorCode.PERSON_ID_NOT_FOUND, "no player of " + call["sns_id"]);
				return new PersonGetProfileBySnsResponse(Other(p), OtherAllianceOf(p)).Serialize();
			});
			api.Add("person/persons_by_sns_list", call => {
				var type = Defined<SnsType>(call.Int("sns_type"));
				var ids = MiniJSON.Json.Deserialize(call["sns_ids"]) as List<object>;
				if (ids == null) throw new ApiError(ErrorCode.INVALID_ARGS, "sns_ids is no list");
				return new OtherPersonsBySnsListResponse(ids.Select(o => Convert.ToString(o)).Select(id => {
					Player p = BySns(type, id);
					return new SnsPerson(id, p == null ? null : Other(p));
				}).ToList()).Serialize();
			});
			api.Add("interior/get_other_city_data", OtherCityData);
			api.Add("tire/honor_ranks", call => {
				int offset = call.Int("offset"), limit = call.Int("limit");
				if (offset < 0 || limit < 0) throw new ApiError(ErrorCode.INVALID_ARGS, "offset " + offset + ", limit " + limit);
				return new HonorRanksResponse(HonorRanks().Skip(offset).Take(limit).ToList()).Serialize();
			});
			// The block of ten around the player's own place.
			api.Add("tire/honor_my_ranks", call => {
				List<HonorRank> ranks = HonorRanks();
				int mine = ranks.FindIndex(r => r.person.id == call.Player.Id);
				return new HonorMyRanksResponse(ranks.Skip(Math.Max(0, Math.Min(mine - 4, ranks.Count - 10))).Take(10).ToList()).Serialize();
			});
		}

		Player PlayerOf(int id)
		{
			Player p;
			if (!players.TryGetValue(id, out p)) throw new ApiError(ErrorCode.PERSON_ID_NOT_FOUND, "no player " + id);
			return p;
		}

		static T Defined<T>(int value)
		{
			if (!Enum.IsDefined(typeof(T), value)) throw new ApiError(ErrorCode.INVALID_ARGS, "no " + typeof(T).Name + " " + value);
			return (T)Enum.ToObject(typeof(T), value);
		}

		// A new name (not blank) and/or title (one the player won); the chat channel is the world's of
		// the player's language.
		Dictionary<string, object> UpdateProfile(Call call)
		{
			string name;
			if (call.Form.TryGetValue("name", out name)) {
				if (name.Trim().Length == 0) throw new ApiError(ErrorCode.INVALID_ARGS, "empty name");
				call.Player.Name = name;
				call.Player.RenamedAt = Now;
			}
			if (call.Form.ContainsKey("title_m_id")) {
				int title = call.Int("title_m_id");
				if (!call.Player.Titles.Contains(title)) throw new ApiError(ErrorCode.INVALID_ARGS, "no title " + title);
				call.Player.TitleId = title;
			}
			return new PersonUpdateProfileResponse(new ChatConnectionInfo(0, "world_" + call.Player.Language + "_1", null)).Serialize();
		}

		// Push notifications on ("1") or off; a token or object id not sent keeps the one held.
		Dictionary<string, object> UpdateDevice(Call call)
		{
			string on = call["remote_push_on"], v;
			if (on != "1" && on != "0") throw new ApiError(ErrorCode.INVALID_ARGS, "remote_push_on " + on);
			call.Player.PushOn = on == "1";
			if (call.Form.TryGetValue("device_token", out v)) call.Player.PushToken = v;
			if (call.Form.TryGetValue("object_id", out v)) call.Player.PushObjectId = v;
			return new Dictionary<string, object>();
		}

		// The account of a social network bound to the player (no_sns unbinds it); one account binds
		// one player.
		Dictionary<string, object> UpdateSns(Call call)
		{
			Player p = call.Player;
			var type = Defined<SnsType>(call.Int("sns_type"));
			string id = type == SnsType.no_sns ? null : call["sns_id"];
			if (type != SnsType.no_sns) {
				if (id.Length == 0) throw new ApiError(ErrorCode.INVALID_ARGS, "empty sns_id");
				Player other = BySns(type, id);
				if (other != null && other != p) throw new ApiError(ErrorCode.INVALID_ARGS, "sns account of player " + other.Id);
			}
			p.Sns = type;
			p.SnsId = id;
			p.SnsToken = type == SnsType.no_sns ? null : call["sns_token"];
			return new Dictionary<string, object>();
		}

		Player BySns(SnsType type, string id)
		{
			return type == SnsType.no_sns ? null : players.Values.FirstOrDefault(p => p.Sns == type && p.SnsId == id);
		}

		// Another player's city as it stands now; the visit leaves the visitor's footprint there, and
		// the visitor in it (Visitors.cs).
		Dictionary<string, object> OtherCityData(Call call)
		{
			Player p = PlayerOf(call.Int("target_person_id"));
			Visited(p, call.Player);
			long now = Now;
			List<OtherBuildingData> buildings = p.Buildings.Where(b => StatusAt(b, now) != BuildingStatus.REMOVED).Select(b => new OtherBuildingData(b.id, b.building_m_id, b.x, b.y,
				StatusAt(b, now), LevelAt(b, now), b.civilization_m_id, b.civilization_graphic_id)).ToList();
			return new GetOtherCityDataResponse(new OtherCityData(buildings),
				new OtherCivilizationData(CivilizationStateOf(p).civilizations.Select(c => new OtherCivilizationAgeData(c.civilization_m_id, c.age)).ToList()), Other(p)).Serialize();
		}

		// All players by honour points, most first; equal points share a rank; data_position is the
		// place in the whole list from 0.
		List<HonorRank> HonorRanks()
		{
			List<Player> all = players.Values.OrderByDescending(p => p.HonorPoints).ThenBy(p => p.Id).ToList();
			return all.Select((p, i) => new HonorRank(Other(p), 1 + all.Count(o => o.HonorPoints > p.HonorPoints), p.HonorPoints, i)).ToList();
		}
	}
}
