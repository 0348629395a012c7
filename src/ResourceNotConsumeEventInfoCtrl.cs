/*
 * Shows a fixed description and the remaining time of one resource-not-consume event. Setup stores
 * the event, then fills both labels. UpdateEventTime is public so callers can refresh the time
 * later, and it does nothing before Setup has supplied an event.
 */
using UnityEngine;

public class ResourceNotConsumeEventInfoCtrl : MonoBehaviour
{
	// UI
	[SerializeField] UILabel eventDescription;
	[SerializeField] UILabel timeLeftLabel;

	/// 現在情報を保持しているイベント
	private DataModel.ResourceNotConsumeEvent currentEvent = null;

	/// -----------------------------------------------------------------------
	/// Public Methods
	/// -----------------------------------------------------------------------

	/// <summary>
	/// 対象イベントを指定してセットアップ
	/// </summary>
	public void Setup(DataModel.ResourceNotConsumeEvent resourceNotConsumeEvent)
	{
		// The event is stored first because UpdateEventTime reads it and returns early while it is
		// null.
		currentEvent = resourceNotConsumeEvent;

		// イベント情報の設定を行う
		SetEventDetail();

		// イベント残り時間
		UpdateEventTime();
	}

	/// 残りイベント時間の更新
	public void UpdateEventTime()
	{
		if (this.currentEvent == null)
		{
			// まだ情報を持っていないので、何もしない。
			return;
		}

		// The time label is optional, so a prefab without it still gets its description set.
		if (this.timeLeftLabel != null)
		{
			// RemainingTime is read at call time, so the label stays a snapshot until
			// UpdateEventTime is called again.
			this.timeLeftLabel.text = TimeFormat.RemainTime(this.currentEvent.RemainingTime);
		}
	}

	/// -----------------------------------------------------------------------
	/// Private Methods
	/// -----------------------------------------------------------------------

	/// イベント情報の設定
	private void SetEventDetail()
	{
		// The description comes from one fixed dictionary key and does not depend on which event
		// was passed in.
		this.eventDescription.text = DMUtility.GetDicMappedString("EVENT_WIN_NO_CONSUME_ARENA_DES");
	}
}
