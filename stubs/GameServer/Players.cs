// Stand-in for the game's API server: the players' state kept in memory and the API paths of the
// start, each reply computed from the request and that state.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Sisters;

namespace GameServer
{
	/// <summary>What the server keeps of one player.</summary>
	sealed partial class Player
	{
		public int Id;
		public string Uuid, Name, CommonKey, Token, DeviceId, DeviceModel;
		public int CivilizationId, AuthCount;
		public LanguageCode Language;
		public long CreatedAt, LastLoginAt, LastCommandId;
		public int SynchronizeCount;
		public TutorialProgress Tutorial = TutorialProgress.battle_tutorial_clear;
		public List<PersonHero> Heroes = new List<PersonHero>();
		public readonly HashSet<int> KnownHeroes = new HashSet<int>();
		public PersonPossession Possession;
		public int Level = 1, Exp, LoginDays;
		public Dictionary<string, object> Setting = new Dictionary<string, object>();
		public List<PersonReward> Rewards = new List<PersonReward>();
		public List<Information> AllianceNews = new List<Information>();
	}

	public sealed partial class Server
	{
		// The private half of APIConfig.rsaPublicKey: it opens the mask of account/create.
		const string RsaPrivateKey = "<RSAKeyValue><Modulus>yyWX6MqKmCToaQyZMBOjSBHZUKL7z5iU/EAd6QtuqEeFyYDl88RfOonyLEnGELJ36vcQ2+IIhmJ8QpPbcEpIDgMO0PIrhMgJQw51N2oASwSOcemW0y3S4gbzMJIr6mSEqRuU5U7i2nV1KoyFCQF1Wc4Zh71q+RAysPK2RCW5mks=</Modulus><Exponent>AQAB</Exponent><P>+wviogeXZM9EY2fklRAwC0gtdPMsADs2FoonT7r8DTXLSIuj3ovFqcVJ5ijNgJXAhdgNKO/X8nEJ7sOjxg+gVQ==</P><Q>zyfAkinGLd0IHDxIaAbnZwKhY4a8LMguj2cdvxzKskRUkhrW+N5o4P2DL0hqa4+WpZam7zDPL9cKqgsN9PBwHw==</Q><DP>Qcd3dqUukgeND87lIfm/3PTolEAzQ0xAe99vNYD1EjEKNtP/+Av/muBK4LfIQOz8KRXXPOa7Wpcr1xgEDZ2CkQ==</DP><DQ>V9thNdxXu83ZibgbcVs0OyEHd6GGH2wLKzCtkgdRBEgsogaWE9ioHHwIbj5FPDcaykHZrOpDhOOsFzA3DCIJOw==</DQ><InverseQ>GDWO3/ZVmdP7I/+DV1bF72etVIojzl4tNDeTvnUUPfkLBMWKXXk+GAhf0aEYyxNV3/uhu8j7aIBwRoymL+SRHA==</InverseQ><D>H7abs2zDHCNO4O9ljrrSF7MpoMwA0ZS5VXPQ94ugV8bqnN1xiI+UajgUxVMzB3JFBDpTuG/d8tS3H1GjxTDjdHz/wnFQ9wP+okMDYURFV5ay1mcag5lZyvH08cZLwVDHh0vKrHZAMV5vP+YSAub32aF5V5cLNiUVJhlm7FWa52k=</D></RSAKeyValue>";

		readonly Dictionary<int, Player> players = new Dictionary<int, Player>();

		Dictionary<string, Func<Call, Dictionary<string, object>>> Handlers()
		{
			return new Dictionary<string, Func<Call, Dictionary<string, object>>> {
				{ "account/get_master_version", MasterVersion },
				{ "account/create", Create },
				{ "account/login", Login },
				{ "reward/not_opened_list", call => new RewardNotOpenedListResponse(call.Player.Rewards, call.Player.Rewards.Count).Serialize() },
				{ "interior/save", Save },
				{ "interior/get_new_reward_and_info_count", NewRewardAndInfoCount },
				{ "merge/enchant", MergeEnchant },
				{ "person/tutorial_clear", TutorialClear },
			};
		}

		// The version and hash of the master file, and the bundles of the asking platform.
		Dictionary<string, object> MasterVersion(Call call)
		{
			var platform = (AssetBundlePlatformType)call.Int("platform");
			List<AssetBundleInfo> bundles = master.BundlesOf(platform)
				.Select(b => new AssetBundleInfo(b.filename, b.filesize, b.asset_bundle_upload_history_id)).ToList();
			return new GetMasterVersionResponse(master.Version, master.Hash, false, bundles).Serialize();
		}

		// A new player: the common key goes back masked with the mask that only the client knows,
		// which it sent encrypted with the public key.
		Dictionary<string, object> Create(Call call)
		{
			byte[] mask;
			try {
				using (var rsa = new RSACryptoServiceProvider()) {
					rsa.FromXmlString(RsaPrivateKey);
					mask = rsa.Decrypt(Convert.FromBase64String(call["mask"]), true);
				}
			} catch (CryptographicException) {
				throw new ApiError(ErrorCode.BAD_REQUEST, "mask cannot be read");
			} catch (FormatException) {
				throw new ApiError(ErrorCode.BAD_REQUEST, "mask cannot be read");
			}
			if (mask.Length == 0) throw new ApiError(ErrorCode.BAD_REQUEST, "empty mask");
			string name = call["name"];
			int civilization = call.Int("main_civilization_id");
			if (name.Trim().Length == 0) throw new ApiError(ErrorCode.INVALID_ARGS, "empty name");
			if (!master.Civilizations.Contains(civilization)) throw new ApiError(ErrorCode.INVALID_ARGS, "unknown civilization " + civilization);
			var key = new byte[24];
			using (var rng = RandomNumberGenerator.Create()) rng.GetBytes(key);
			var player = new Player {
				Id = players.Count + 1, Uuid = call["uuid"], Name = name, CivilizationId = civilization,
				CommonKey = Convert.ToBase64String(key), DeviceId = call["device_id"], DeviceModel = call["device_model"],
				Language = LanguageOf(call), CreatedAt = Now,
			};
			Begin(player);
			ChooseCivilization(player);
			players[player.Id] = player;
			CreateLink(call, player);
			byte[] masked = Encoding.UTF8.GetBytes(player.CommonKey);
			for (int i = 0; i < masked.Length; i++) masked[i] ^= mask[i % mask.Length];
			return new AccountCreateResponse(player.Id, Convert.ToBase64String(masked)).Serialize();
		}

		// A new player's first heroes (those of its civilization), title (the first of
		// person_title_m, which the battles' preparation shows), possession, technologies and city.
		// No master table holds the possession: it is enough for the first buildings after the city
		// tutorial (whose own builds are free), and 50 gems for a few speed-ups. The technologies are
		// those of the first age, which open by themselves as their age is reached (the client opens
		// those of the next ages).
		void Begin(Player p)
		{
			p.Possession = new PersonPossession(50, 0, 1000, 1000, 1000, 1000, 0, 0, 0, 0);
			p.Heroes = master.InitialHeroes.Where(h => h.civilization_m_id == p.CivilizationId).OrderBy(h => h.sort_id)
				.Select((h, i) => new PersonHero(i + 1, 0, 0, 1, h.hero_m_id, p.CreatedAt)).ToList();
			p.TitleId = Masters(c => PersonTitleMaster.LoadAll(c, string.Empty)).Select(t => t.id).DefaultIfEmpty(0).Min();
			foreach (TechnologyMaster t in Masters(c => TechnologyMaster.LoadAll(c, string.Empty)).Where(t => t.age_unlock && t.age == 1))
				p.Technologies[t.technology_m_id] = new PersonUnlockedTechnology(t.technology_m_id, true);
			FoundCity(p);
		}

		// A login from the device that made the account, counting up from its last login; it gets a
		// new token and the player's state. The account is made after the battle tutorial.
		Dictionary<string, object> Login(Call call)
		{
			Player p = call.Player;
			if (p == null) throw new ApiError(ErrorCode.PERSON_ID_NOT_FOUND, "no player");
			if (call["uuid"] != p.Uuid) throw new ApiError(ErrorCode.INVALID_TOKEN, "another device");
			int count = call.Int("auth_count");
			if (p.AuthCount > 0 && count != p.AuthCount + 1)
				throw new ApiError(ErrorCode.INVALID_AUTH_COUNT, "auth count " + count, new Dictionary<string, object> { { "auth_count", p.AuthCount } });
			p.AuthCount = count;
			p.Token = Guid.NewGuid().ToString("N");
			if (p.LastLoginAt / (24 * 3600) != Now / (24 * 3600)) p.LoginDays++;	// the days logged in on
			p.LastLoginAt = Now;
			PrivateAlliance alliance;
			List<AllianceMemberWithPersonInfo> members;
			AllianceJoinAppWithAllianceInfo application;
			AllianceState(p, out alliance, out members, out application);
			// The battle not finished, if any (Battles.cs).
			BattleType type = p.CampaignBattleId != 0 ? BattleType.campaign : p.AsyncBattleId != 0 ? BattleType.@async : p.RobBattleId != 0 ? BattleType.rob : BattleType.none;
			long battleId = type == BattleType.campaign ? p.CampaignBattleId : type == BattleType.@async ? p.AsyncBattleId : p.RobBattleId;
			return new AccountLoginResponse(new List<AllianceLimitedCommodityCounter>(), alliance, members, application,
				DecksOf(p), p.Heroes, p.Items, p.ShopCounters, new List<PersonLimitedVirtualMoneyCounter>(),
				PersonOf(p), p.Token, master.Hash, new AsyncOffensiveBattleCount(p.BattleCount, p.BattleWinCount), LoginBonusOf(p),
				LoginNews(p), p.ExpandDestroyed[1], p.ExpandDestroyed[2], p.ExpandDestroyed[4],
				p.Achieved, p.Statistics.Values.ToList(), p.AchievedLimited, p.LimitedStatistics, InteriorOf(p),
				new DeviceDataLinkState(HasLink(p.Id, DataLinkServiceType.game_center), HasLink(p.Id, DataLinkServiceType.google_play), p.ReportedAchievements.ToList()),
				0, false, (int)type, battleId, ReviewNotice(p), ArenaInfoOf(p), ChatConnection(p, 0)).Serialize();
		}

		// The heroes the player has known stay known after they are sold.
		PrivatePerson PersonOf(Player p)
		{
			p.KnownHeroes.UnionWith(p.Heroes.Select(h => h.hero_m_id));
			return new PrivatePerson(p.Id, p.Name, p.Level, p.TitleId, p.LastLoginAt, p.RenamedAt, p.Sns, p.Exp, p.DeckPages, p.Language, p.Titles,
				p.KnownHeroes.ToList(), p.Icon, p.HonorPoints, TierIdOf(p),
				p.Tutorial, p.RivalChanges, p.PushOn, p.PushToken ?? string.Empty, p.PushObjectId ?? string.Empty, p.CreatedAt);
		}

		// The queued city commands (Interior.cs): the next login starts after the last one saved.
		Dictionary<string, object> Save(Call call)
		{
			SaveCommands(call);
			return new Dictionary<string, object>();
		}

		// The end of the city tutorial: the decks as /deck/set takes them and the queued commands
		// as /interior/save does, the soldier pool filled with the first soldier as the client
		// fills it, then the progress cleared. The server keeps no tutorial rewards: the reply
		// lists the presents in the player's box.
		Dictionary<string, object> TutorialClear(Call call)
		{
			List<PersonBattleDeck> decks = CheckDecks(call);
			SaveCommands(call);
			call.Player.Decks = decks;
			int vacancy = SoldierVacancy(call.Player, Now);
			if (vacancy > 0) AddSoldiers(call.Player, Constant("INITIAL_SOLDIER_ID"), vacancy);
			call.Player.Tutorial = TutorialProgress.city_tutorial_clear;
			return new PersonTutorialClearResponse(call.Player.Rewards, call.Player.Rewards.Count).Serialize();
		}

		static LanguageCode LanguageOf(Call call)
		{
			int code;
			return int.TryParse(call.Headers["X-LANGUAGE"], out code) && Enum.IsDefined(typeof(LanguageCode), code) ? (LanguageCode)code : LanguageCode.ja;
		}
	}
}
