/*
 * Renders one section header in the objective list. Setup maps an ObjectiveList.ObjectiveMode to a
 * localisation key and a background sprite name from two fixed tables.
 */
using System.Collections.Generic;
using UnityEngine;
using Daughters;

public class ObjectiveSubtitle : MonoBehaviour {
	#region serialized
	[SerializeField] private UILocalizeAOE localizeAoe;
	[SerializeField] private UISprite backSprite;
	#endregion

	// 共通プレハブのためローカライズ文は切り替えてセットするようにする
	private readonly Dictionary<ObjectiveList.ObjectiveMode, string> SpriteNameMap = new Dictionary<ObjectiveList.ObjectiveMode, string> {
		{ ObjectiveList.ObjectiveMode.Regular, "bg-objective-subheading-regular" }, { ObjectiveList.ObjectiveMode.Daily, "bg-objective-subheading-daily" },
		{ ObjectiveList.ObjectiveMode.Event, "bg-objective-subheading-event" }, { ObjectiveList.ObjectiveMode.Guide, "bg-objective-subheading-guide" },
	};

	private readonly Dictionary<ObjectiveList.ObjectiveMode, string> LocalizeKeyMap = new Dictionary<ObjectiveList.ObjectiveMode, string> {
		{ ObjectiveList.ObjectiveMode.Regular, "OBJECTIVE_LIST_NORMAL_TITLE" }, { ObjectiveList.ObjectiveMode.Daily, "OBJECTIVE_LIST_DAILY_TITLE" },
		{ ObjectiveList.ObjectiveMode.Event, "OBJECTIVE_LIST_EVENT_TITLE" }, { ObjectiveList.ObjectiveMode.Guide, "OBJECTIVE_LIST_GUIDE_TITLE" },
	};

	/// <summary>
	/// Both tables cover only Regular, Daily, Event and Guide. Passing None or another value throws
	/// KeyNotFoundException, and ObjectiveList passes a mode here only when GetSubtitle returns
	/// something other than None.
	/// </summary>
	public void Setup(ObjectiveList.ObjectiveMode mode) {
		localizeAoe.Key = LocalizeKeyMap[mode];
		backSprite.spriteName = SpriteNameMap[mode];
	}
}
