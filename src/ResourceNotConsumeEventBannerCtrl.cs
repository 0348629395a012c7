/*
 * Fills a three-label banner for a resource-not-consumed event. Setup stores the event, then
 * writes a title chosen by the event's type, a fixed detail text and the remaining time.
 * UpdateEventTime can be called again later to refresh only the time label, and it does nothing
 * until Setup has stored an event.
 */
using DataModel;
using UnityEngine;

/// <summary>
/// 非消費リソースイベントバナー制御クラス
/// </summary>
public class ResourceNotConsumeEventBannerCtrl : MonoBehaviour
{
    [SerializeField]
    private UILabel eventTitleLabel;

    [SerializeField]
    private UILabel eventDetailLabel;

    [SerializeField]
    private UILabel eventRemainTimeLabel;

    private ResourceNotConsumeEvent currentEvent;

    /// <summary>
    /// バナーのセットアップを行います
    /// </summary>
    public void Setup(ResourceNotConsumeEvent battleType)
    {
        // The event must be stored before the three calls below because each of them reads
        // currentEvent. SetEventTitle reads EventType without a null check, so Setup expects a
        // non-null event.
        currentEvent = battleType;
        SetEventTitle();
        SetEventDetail();
        UpdateEventTime();
    }

    /// <summary>
    /// 残り時間表記を更新します
    /// </summary>
    public void UpdateEventTime()
    {
        if (currentEvent == null)
        {
            return;
        }

        // RemainingTime is turned into display text by TimeFormat.RemainTime. The title and detail
        // labels are not touched here.
        eventRemainTimeLabel.text = TimeFormat.RemainTime(currentEvent.RemainingTime);
    }

    private void SetEventTitle()
    {
        switch (currentEvent.EventType)
        {
            case ResourceNotConsumeEventType.All:
                eventTitleLabel.text = DMUtility.GetDicMappedString("EVENT_WIN_NO_CONSUME_WORLD_MAP_ALL_BATTLE_DES");
                break;

            case ResourceNotConsumeEventType.Campaign:
                eventTitleLabel.text = DMUtility.GetDicMappedString("EVENT_WIN_NO_CONSUME_WORLD_MAP_CAMPAIGN_DES");
                break;

            case ResourceNotConsumeEventType.Async:
                eventTitleLabel.text = DMUtility.GetDicMappedString("EVENT_WIN_NO_CONSUME_WORLD_MAP_ASYNCH_BATTLE_DES");
                break;

            // A type not listed above logs an error and leaves the title label with whatever text
            // it already had.
            default:
                Debug.LogError("event type is missing.");
                break;
        }
    }

    private void SetEventDetail()
    {
        eventDetailLabel.text = DMUtility.GetDicMappedString("EVENT_WIN_NO_CONSUME_WORLD_MAP_DES");
    }
}
