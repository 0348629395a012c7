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
	sealed class Player
	{
		public int Id;
		public string Uuid, Name, CommonKey, Token, DeviceId, DeviceModel;
		public int CivilizationId, AuthCount;
		public LanguageCode Language;
		public long CreatedAt, LastLoginAt, LastCommandId;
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
			players[player.Id] = player;
			byte[] masked = Encoding.UTF8.GetBytes(player.CommonKey);
			for (int i = 0; i < masked.Length; i++) masked[i] ^= mask[i % mask.Length];
			return new AccountCreateResponse(player.Id, Convert.ToBase64String(masked)).Serialize();
		}

		static LanguageCode LanguageOf(Call call)
		{
			int code;
			return int.TryParse(call.Headers["X-LANGUAGE"], out code) && Enum.IsDefined(typeof(LanguageCode), code) ? (LanguageCode)code : LanguageCode.ja;
		}
	}
}
