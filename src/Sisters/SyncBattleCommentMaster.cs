/*
 * Loads sync_battle_comment_m rows into immutable records of an id, a SyncBattleCommentSituation,
 * a sort value, a comment key and a select_se string. LoadAll yields them lazily with no ORDER BY,
 * so the sort column plays no part in ordering here. CommentKey returns comment_key passed through
 * Localizer.Translate on each read.
 */
using System.Collections.Generic;

namespace Sisters
{
	public class SyncBattleCommentMaster
	{
		private const string SELECT_STMT = "SELECT id, situation, sort, comment_key, select_se FROM sync_battle_comment_m";

		public readonly int id;
		public readonly SyncBattleCommentSituation situation;
		public readonly int sort;
		public readonly string comment_key;
		public readonly string select_se;

		public SyncBattleCommentMaster(int id, SyncBattleCommentSituation situation, int sort, string comment_key, string select_se)
		{
			this.id = id;
			this.situation = situation;
			this.sort = sort;
			this.comment_key = comment_key;
			this.select_se = select_se;
		}

		public static IEnumerable<SyncBattleCommentMaster> LoadAll(SqliteConnection conn, string whereClause = "")
		{
			string query = whereClause != string.Empty ? SELECT_STMT + " WHERE " + whereClause : SELECT_STMT;
			using(SqliteReader reader = conn.ExecuteQuery(query)) {
				while(reader.Read()) {
					// The situation cast does not check the stored integer against the enum's
					// declared members.
					yield return new SyncBattleCommentMaster(
						reader.GetInt32(0),
						(SyncBattleCommentSituation)reader.GetInt32(1),
						reader.GetInt32(2),
						reader.GetString(3),
						reader.GetString(4));
				}
			}
		}

		public override string ToString()
		{
			return "SyncBattleCommentMaster(id=" + id + ", situation=" + situation + ", sort=" + sort + ", comment_key=" + comment_key + ", select_se=" + select_se + ")";
		}

		public string CommentKey { get { return Localizer.Translate(comment_key); } }
	}
}
