/*
 * Fills a banner describing an experience-bonus event. Setup stores the event, picks the title and
 * detail texts from its event type and writes the remaining time. UpdateEventTime can be called
 * again later to refresh the countdown, and it does nothing until Setup has given it an event.
 */
using DataModel;
using UnityEngine;

public class ExpEventBannerCtrl : MonoBehaviour
{
    [SerializeField]
    UILabel eventTitleLabel;

    [SerializeField]
    UILabel eventDetailLabel;

    [SerializeField]
    UILabel eventRemainTimeLabel;

    BattleExpBonusEvent currentEvent;

    public void Setup(BattleExpBonusEvent eventModel)
    {
        this.currentEvent = eventModel;

        SetEventTitle();
        SetEventDetail();
        UpdateEventTime();
    }

    public void UpdateEventTime()
    {
        if (currentEvent == null) return;

        eventRemainTimeLabel.text = TimeFormat.RemainTime(currentEvent.RemainingTime);
    }

    void SetEventTitle()
    {
        // All campaign types share one title and all async types share another; any other type
        // leaves the label's previous text.
        switch (currentEvent.EventType)
        {
            case BattleExpBonusEventType.CampaignCiv:
            case BattleExpBonusEventType.CampaignHero:
            case BattleExpBonusEventType.CampaignCivHero:
                eventTitleLabel.text = DMUtility.GetDicMappedString("WORLD_MAP_EVENT_CAMPAIGN_TITLE");
                break;
            case BattleExpBonusEventType.AsyncCiv:
            case BattleExpBonusEventType.AsyncHero:
            case BattleExpBonusEventType.AsyncCivHero:
                eventTitleLabel.text = DMUtility.GetDicMappedString("WORLD_MAP_EVENT_ASYNC_TITLE");
                break;

        }
    }

    void SetEventDetail()
    {
        // The detail text depends only on what receives the bonus (hero, civ or both), whether the
        // event is campaign or async.
        switch (currentEvent.EventType)
        {
            case BattleExpBonusEventType.AsyncHero:
            case BattleExpBonusEventType.CampaignHero:
                eventDetailLabel.text = CreateRate(DMUtility.GetDicMappedString("WORLD_MAP_EVENT_HERO_EXP_DES"));
                break;
            case BattleExpBonusEventType.AsyncCiv:
            case BattleExpBonusEventType.CampaignCiv:
                eventDetailLabel.text = CreateRate(DMUtility.GetDicMappedString("WORLD_MAP_EVENT_CIV_EXP_DES"));
                break;
            case BattleExpBonusEventType.AsyncCivHero:
            case BattleExpBonusEventType.CampaignCivHero:
                eventDetailLabel.text = CreateRate(DMUtility.GetDicMappedString("WORLD_MAP_EVENT_CIV_HERO_EXP_DES"));
                break;
        }
    }

    string CreateRate(string format)
    {
        // The localized format's {0} receives the formatted AdditionalPercentRate, so every detail
        // string must contain that placeholder.
        return string.Format(format, DMUtility.UINumberFormatter(currentEvent.AdditionalPercentRate, true, 0, true, DMUtility.UINFSignPlusMinus.normal, true));
    }

}
