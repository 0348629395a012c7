/*
 * Turns alliance play style and motivation values into localized labels by looking up fixed
 * dictionary keys; any value without a case returns an empty string.
 */
using UnityEngine;
using Sisters;

public static class AlliancePlayStyleExtention {
	public static string Localize(this AlliancePlayStyle s) {
		// active maps to the HIGH key and casual to the LOW key, with semi_active on the MIDDLE
		// key between them.
		switch (s) {
			case AlliancePlayStyle.active:		return Model.Instance.D.UIDicMapping.Get("SORT_ALLIANCE_SEARCH_ALLIANCE_PLAY_STYLE_HIGH"); 
			case AlliancePlayStyle.casual:		return Model.Instance.D.UIDicMapping.Get("SORT_ALLIANCE_SEARCH_ALLIANCE_PLAY_STYLE_LOW"); 
			case AlliancePlayStyle.semi_active:	return Model.Instance.D.UIDicMapping.Get("SORT_ALLIANCE_SEARCH_ALLIANCE_PLAY_STYLE_MIDDLE");
			default: return string.Empty;
		}
	}
}
public static class AlliancePlayMotivationExtention {
	public static string Localize(this AlliancePlayMotivation m) {
		// The key names differ from the enum names, so match by the enum case when changing a
		// label.
		switch (m) {
			case AlliancePlayMotivation.casual_play:	return Model.Instance.D.UIDicMapping.Get("SORT_ALLIANCE_SEARCH_ALLIANCE_PLAY_MOTIVATION_SLOW_PLAY");
			case AlliancePlayMotivation.friendship:		return Model.Instance.D.UIDicMapping.Get("SORT_ALLIANCE_SEARCH_ALLIANCE_PLAY_MOTIVATION_FRIENDLY");
			case AlliancePlayMotivation.high_ranking:	return Model.Instance.D.UIDicMapping.Get("SORT_ALLIANCE_SEARCH_ALLIANCE_PLAY_MOTIVATION_HIGH_RANKER");
			case AlliancePlayMotivation.rewards:		return Model.Instance.D.UIDicMapping.Get("SORT_ALLIANCE_SEARCH_ALLIANCE_PLAY_MOTIVATION_WANT_REWARD");
			default: return string.Empty;
		}
	}
}
