// Stand-in for the game's API server: the city commands (CommandCode) that /interior/save and
// /person/tutorial_clear carry, each read through its own result class and applied, at the time the
// client ran it, to the player's kept state: buildings and possession (City.cs), soldiers, training,
// civilizations and technologies (Army.cs), and here the settings, tutorial progress and review
// notice. A command checks before it changes anything: one that the possession cannot pay, or that
// does not fit the kept state, is refused with CONFLICT_CHANGES (the client shows the conflict and
// reboots into the server's state); one that names no master row with INVALID_ARGS. The commands
// before it stay applied, as the client had applied them. The debug_* commands of a debug build
// are not served. Each applied command is logged.
using System;
using System.Collections.Generic;
using System.Linq;
using Sisters;

namespace GameServer
{
	sealed partial class Player
	{
		/// <summary>When the review notice was last shown (a user_review_notice came), and whether the player reviewed.</summary>
		public long ReviewNoticedAt;
		public bool Reviewed;
		/// <summary>The raids on the city the player has fought.</summary>
		public int Raids;
	}

	public sealed partial class Server
	{
		Dictionary<CommandCode, Action<Player, InteriorCommand>> commands;

		Dictionary<CommandCode, Action<Player, InteriorCommand>> Commands()
		{
			var all = new Dictionary<CommandCode, Action<Player, InteriorCommand>> {
				{ CommandCode.update_tutorial_progress, (p, c) => p.Tutorial = new UpdateTutorialProgress(c.result).tutorial_progress },
				{ CommandCode.person_data, PersonData },
				{ CommandCode.user_review_notice, (p, c) => {
					p.ReviewNoticedAt = c.executed_at;
					p.Reviewed |= new UserReviewNotice(c.result).reviewed;
				} },
			};
			CityCommands(all);
			ArmyCommands(all);
			return all;
		}

		// The queued commands in the order of their ids, each after the last one saved.
		void SaveCommands(Call call)
		{
			Player p = call.Player;
			var list = MiniJSON.Json.Deserialize(call["commands"]) as List<object>;
			if (list == null) throw new ApiError(ErrorCode.INVALID_ARGS, "commands is no list");
			if (commands == null) commands = Commands();
			foreach (InteriorCommand c in list.Select(o => new InteriorCommand((Dictionary<string, object>)o))) {
				if (c.command_id <= p.LastCommandId) throw new ApiError(ErrorCode.CONFLICT_CHANGES, "command " + c.command_id + " was saved before");
				Action<Player, InteriorCommand> apply;
				if (c.result == null || !commands.TryGetValue(c.code, out apply)) throw new ApiError(ErrorCode.INVALID_ARGS, "command " + c.code + " is not served");
				apply(p, c);
				p.LastCommandId = c.command_id;
				Log(string.Format("server: player {0} command {1} {2} applied: {3}", p.Id, c.command_id, c.code, MiniJSON.Json.Serialize(c.result)));
			}
			p.SynchronizeCount = call.Int("synchronize_count");
			KeepStatistics(p, call);
		}

		// Settings changed, then those removed (a key set and then removed is in both).
		static void PersonData(Player p, InteriorCommand c)
		{
			var data = new PersonDataResult(c.result);
			foreach (var kv in data.changed_dict ?? new Dictionary<string, object>()) p.Setting[kv.Key] = kv.Value;
			foreach (string key in data.removed_keys ?? new List<string>()) p.Setting.Remove(key);
		}

		// The review notice (aoe_constant USER_REVIEW_RECOMMEND_*): once the account is DAY days old,
		// has logged in on DAILY_LOGIN days and fought RAID raids; again RE_REVIEW days after it was
		// shown, until the player reviews.
		bool ReviewNotice(Player p)
		{
			const long day = 24 * 3600;
			if (p.Reviewed) return false;
			if (p.ReviewNoticedAt != 0) return Now >= p.ReviewNoticedAt + Constant("USER_REVIEW_RECOMMEND_RE_REVIEW") * day;
			return Now >= p.CreatedAt + Constant("USER_REVIEW_RECOMMEND_DAY") * day && p.LoginDays >= Constant("USER_REVIEW_RECOMMEND_DAILY_LOGIN")
				&& p.Raids >= Constant("USER_REVIEW_RECOMMEND_RAID");
		}

		// The city as the client builds it at login (DataModelComposition).
		Interior InteriorOf(Player p)
		{
			long now = Now;
			return new Interior(p.LastCommandId, p.MaxBuildingId, p.Setting, SoldiersOf(p), p.Possession,
				p.Training.Values.Where(t => t.remaining_number > 0).ToList(), p.BuildingItems.Where(i => i.amount > 0).ToList(), p.Buildings,
				p.ResourceBonuses.Where(b => b.expired_at > now).ToList(), p.Technologies.Values.ToList(), CivilizationStateOf(p));
		}
	}
}
