/*
 * Describes one arena term: its ID, start and end stamps kept as integers, and the master ID of
 * the single arena held during it. The dictionary constructor and Serialize use matching keys, so
 * the output of one rebuilds the object through the other.
 */
#pragma warning disable 0219
using System;
using System.Collections.Generic;
namespace Sisters
{
	[Serializable]
	public class ArenaTermInfo : IDLiteBase {
		
		//闘技場のターム
		//型: int
		public int arena_term_id;
	
		//ターム開始日時（yyyymmddhh24miss）
		//型: int
		public int term_start_datetime;
	
		//ターム終了日時（yyyymmddhh24miss）
		//型: int
		public int term_end_datetime;
	
		//開催されている単一開催闘技場マスターID
		//型: int
		public int arena_m_id;
	
		public ArenaTermInfo(int arena_term_id, int term_start_datetime, int term_end_datetime, int arena_m_id) {
			this.arena_term_id = arena_term_id;
			this.term_start_datetime = term_start_datetime;
			this.term_end_datetime = term_end_datetime;
			this.arena_m_id = arena_m_id;
		}
		
		/// <summary>
		/// All four values go through ParseInt, so the datetime fields stay as raw integers here
		/// and any conversion to a real date is left to callers.
		/// </summary>
		public ArenaTermInfo(Dictionary<string, System.Object> dict) {
			this.arena_term_id = ParseInt(GetItem(dict, "arena_term_id"));
			this.term_start_datetime = ParseInt(GetItem(dict, "term_start_datetime"));
			this.term_end_datetime = ParseInt(GetItem(dict, "term_end_datetime"));
			this.arena_m_id = ParseInt(GetItem(dict, "arena_m_id"));
		}
		
		public override string ToString() {
			return "ArenaTermInfo(arena_term_id=" + this.arena_term_id + ", term_start_datetime=" + this.term_start_datetime + ", term_end_datetime=" + this.term_end_datetime + ", arena_m_id=" + this.arena_m_id + ")";
		}
		
		public override Dictionary<string, System.Object> Serialize() {
			return new Dictionary<string, System.Object> {
				{ "arena_term_id", this.arena_term_id },
				{ "term_start_datetime", this.term_start_datetime },
				{ "term_end_datetime", this.term_end_datetime },
				{ "arena_m_id", this.arena_m_id },
			};
		}
	}
}
