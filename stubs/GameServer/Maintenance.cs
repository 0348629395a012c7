// Stand-in for the game's API server: the planned maintenances that its operators announce, read at
// start from the news data file beside the master rows (MasterData/news.json): the notice of the
// next one (a day, an hour and ten minutes before it starts, each once per player until read) that
// /interior/get_new_reward_and_info_count carries, the restriction of battles in its last ten
// minutes before (/battle/restricted_check, the sync battles' settings), and the maintenance itself:
// while it runs, every path but the master version refuses with its error.
using System;
using System.Collections.Generic;
using System.Linq;
using Sisters;

namespace GameServer
{
	public sealed partial class Server
	{
		const long NoticeDay = 24 * 3600, NoticeHour = 3600, NoticeJustBefore = 600;
		List<OperationMaintenanceNews> maintenances;

		// The maintenances of the data file, the next one first.
		List<OperationMaintenanceNews> Maintenances()
		{
			if (maintenances == null) {
				maintenances = NewsFile("maintenance")
					.Select(m => new OperationMaintenanceNews((long)m["id"], (long)m["start"], (long)m["end"], (string)m["description"], OperationMaintenanceNewsType.day_ago))
					.OrderBy(m => m.start_time).ToList();
			}
			return maintenances;
		}

		// The notice the player has not read of the next maintenance: the latest one due.
		OperationMaintenanceNews MaintenanceNotice(Player p)
		{
			OperationMaintenanceNews next = Maintenances().FirstOrDefault(m => Now < m.start_time);
			if (next == null || next.start_time - Now > NoticeDay) return null;
			var type = next.start_time - Now <= NoticeJustBefore ? OperationMaintenanceNewsType.just_before
				: next.start_time - Now <= NoticeHour ? OperationMaintenanceNewsType.little_ago : OperationMaintenanceNewsType.day_ago;
			if (p.MaintenanceNewsRead.Contains(next.operation_news_id + ":" + (int)type)) return null;
			return new OperationMaintenanceNews(next.operation_news_id, next.start_time, next.end_time, next.description, type);
		}

		// A request in a maintenance: refused with its description and end, as the client shows them,
		// but for the master version, which the title reads (and then the master file) before the
		// maintenance can be told in the master's words.
		void RefuseInMaintenance(Call call)
		{
			OperationMaintenanceNews now = Maintenances().FirstOrDefault(m => m.start_time <= Now && Now < m.end_time);
			if (now != null && call.Path != "/account/get_master_version")
				throw new ApiError(ErrorCode.MAINTENANCE, now.description, new Dictionary<string, object> { { "description", now.description }, { "end_at", now.end_time } });
		}

		// Whether a maintenance restricts battles now (it starts within ten minutes, or is on), and
		// the seconds until it starts.
		bool MaintenanceNear(out int seconds)
		{
			OperationMaintenanceNews next = Maintenances().FirstOrDefault(m => Now < m.end_time);
			seconds = next == null ? 0 : (int)Math.Max(0, next.start_time - Now);
			return next != null && next.start_time - Now <= NoticeJustBefore;
		}
	}
}
