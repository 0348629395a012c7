/*
 * Holds the battle config together with an arena term and an arena summary. The config is
 * required. The term and the summary may be null, in which case the fields stay null and Serialize
 * writes null for those keys.
 */
using System.Collections.Generic;

namespace Sisters {
[System.Serializable] public class ArenaInfo : IDLiteBase {
	public SyncBattleConfig config;
	public ArenaTermInfo arena_term;
	public ArenaSummaryInfo arena_summary;

	public ArenaInfo (SyncBattleConfig config, ArenaTermInfo arena_term, ArenaSummaryInfo arena_summary) {
		this.config = config;
		this.arena_term = arena_term;
		this.arena_summary = arena_summary;
	}

	public ArenaInfo (Dictionary<string, object> dict) {
		// config has no null check, so the dictionary is expected to hold a config sub-dictionary
		// even when no term or summary is present.
		config = new SyncBattleConfig((Dictionary<string, object>)GetItem(dict, "config"));
		arena_term = GetItem(dict, "arena_term") == null ? null : new ArenaTermInfo((Dictionary<string, object>)GetItem(dict, "arena_term"));
		arena_summary = GetItem(dict, "arena_summary") == null ? null : new ArenaSummaryInfo((Dictionary<string, object>)GetItem(dict, "arena_summary"));
	}

	public override string ToString () {
		return "ArenaInfo(config=" + config + ", arena_term=" + arena_term + ", arena_summary=" + arena_summary +
")";
	}

	public override Dictionary<string, object> Serialize () {
		return new Dictionary<string, object>
		{
			{ "config", config.Serialize() },
			{ "arena_term", arena_term == null ? null : arena_term.Serialize() },
			{ "arena_summary", arena_summary == null ? null : arena_summary.Serialize() },
		};
	}
}
}
