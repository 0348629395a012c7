/*
 * Holds one player's arena standing for a given arena class and battle rule: points, rank,
 * class-change match progress and a grand-master flag. Values come in either through the
 * field-by-field constructor or from a key/value dictionary. Serialize writes them back under the
 * same keys, so its output can be passed straight to the dictionary constructor to rebuild an
 * equal object. Both enum fields travel as plain ints in both directions.
 */
#pragma warning disable 0219
using System;
using System.Collections.Generic;
namespace Sisters
{
	[Serializable]
	public class ArenaSummaryInfo : IDLiteBase {
		
		//闘技場のタイプ
		//型: ArenaClassType
		public ArenaClassType arena_class_type;
	
		//戦闘のルールの種類
		//型: ArenaBattleType
		public ArenaBattleType arena_battle_type;
	
		//ポイント
		//型: int
		public int arena_point;
	
		//順位
		//型: int
		public int arena_rank;
	
		//クラスチェンジマッチの残試合数
		//型: int
		public int class_change_match_remained_battle_count;
	
		//クラスチェンジマッチの勝利数
		//型: int
		public int class_change_match_win_count;
	
		//三冠王フラグ
		//型: bool
		public bool is_grand_master;
	
		public ArenaSummaryInfo(ArenaClassType arena_class_type, ArenaBattleType arena_battle_type, int arena_point, int arena_rank, int class_change_match_remained_battle_count, int class_change_match_win_count, bool is_grand_master) {
			this.arena_class_type = arena_class_type;
			this.arena_battle_type = arena_battle_type;
			this.arena_point = arena_point;
			this.arena_rank = arena_rank;
			this.class_change_match_remained_battle_count = class_change_match_remained_battle_count;
			this.class_change_match_win_count = class_change_match_win_count;
			this.is_grand_master = is_grand_master;
		}
		
		/// <summary>
		/// Each enum is read as an int and then cast. C# accepts any int in such a cast, so a
		/// number with no matching ArenaClassType or ArenaBattleType member still yields a value
		/// instead of an error.
		/// </summary>
		public ArenaSummaryInfo(Dictionary<string, System.Object> dict) {
			this.arena_class_type = (ArenaClassType)ParseInt(GetItem(dict, "arena_class_type"));
			this.arena_battle_type = (ArenaBattleType)ParseInt(GetItem(dict, "arena_battle_type"));
			this.arena_point = ParseInt(GetItem(dict, "arena_point"));
			this.arena_rank = ParseInt(GetItem(dict, "arena_rank"));
			this.class_change_match_remained_battle_count = ParseInt(GetItem(dict, "class_change_match_remained_battle_count"));
			this.class_change_match_win_count = ParseInt(GetItem(dict, "class_change_match_win_count"));
			this.is_grand_master = ParseBool(GetItem(dict, "is_grand_master"));
		}
		
		public override string ToString() {
			return "ArenaSummaryInfo(arena_class_type=" + this.arena_class_type + ", arena_battle_type=" + this.arena_battle_type + ", arena_point=" + this.arena_point + ", arena_rank=" + this.arena_rank + ", class_change_match_remained_battle_count=" + this.class_change_match_remained_battle_count + ", class_change_match_win_count=" + this.class_change_match_win_count + ", is_grand_master=" + this.is_grand_master + ")";
		}
		
		/// <summary>
		/// Enums are cast to int here to mirror the int parse in the dictionary constructor.
		/// Renaming a key in one of the two methods but not the other breaks the round trip.
		/// </summary>
		public override Dictionary<string, System.Object> Serialize() {
			return new Dictionary<string, System.Object> {
				{ "arena_class_type", (int)this.arena_class_type },
				{ "arena_battle_type", (int)this.arena_battle_type },
				{ "arena_point", this.arena_point },
				{ "arena_rank", this.arena_rank },
				{ "class_change_match_remained_battle_count", this.class_change_match_remained_battle_count },
				{ "class_change_match_win_count", this.class_change_match_win_count },
				{ "is_grand_master", this.is_grand_master },
			};
		}
	}
}
