/*
 * Polls for reward and information counts plus an optional maintenance notice, and turns the
 * answers into city events. GetEvents runs a small state machine. From Idle it starts one
 * asynchronous request and moves to Wait. The callback stores the results, sets the interval to 0
 * and moves to Response. The next call in Response emits events and returns to Idle, unless a
 * maintenance notice is pending. In that case the state stays at Response until Save's read
 * callback clears the notice.
 */
using DataModel;
using Sisters;
using System;
using System.Collections.Generic;

namespace DataModelImplements
{
  public class NotificationService : IEventTriggerable
  {
    /// <summary>
    /// Delay value restored after each Response pass. The callback sets it to 0 when an answer
    /// lands.
    /// </summary>
    private const int DefalutIntervalSeconds = 60;
    public enum ConnectStatus
    {
      Idle,
      Wait,
      Response,
    }
    private int? informationCount = null;
    private int? rewardCount = null;
    private long countTimestamp = 0;
    private ConnectStatus connectStatus = ConnectStatus.Idle;
    private int nowIntervalSeconds = DefalutIntervalSeconds;
    private OperationMaintenanceNews maintenanceNews = null;
    private bool shouldDisplayMaintenanceNotice = false;

    public int IntervalSeconds
    {
      get
      {
        return nowIntervalSeconds;
      }
    }

    /// <summary>
    /// Returns null, not an empty list, when there is nothing to report. That covers the time
    /// before the tutorial is cleared and every call made in Idle or Wait.
    /// </summary>
    public List<CityEvent> GetEvents()
    {
      List<CityEvent> cityEvents = null;
      if (!G.playerService.IsTutorialClear)
        return cityEvents;
      switch (connectStatus)
      {
        case ConnectStatus.Idle:
          connectStatus = ConnectStatus.Wait;
          G.city.GetLatestRewardAndInformationCount((rc, ic, mn, ts) =>
          {
            rewardCount = rc;
            informationCount = ic;
            countTimestamp = ts;
            if (mn != null)
            {
              maintenanceNews = mn;
              shouldDisplayMaintenanceNotice = true;
            }
            nowIntervalSeconds = 0;
            connectStatus = ConnectStatus.Response;
          });
          break;
        case ConnectStatus.Response:
          if (informationCount.HasValue || rewardCount.HasValue)
          {
            if (cityEvents == null)
              cityEvents = new List<CityEvent>();
            if (informationCount.HasValue)
            {
              cityEvents.Add(new InformationCountEvent(informationCount.Value, countTimestamp));
              // Each count is cleared once emitted, so a response's counts are reported only once.
              informationCount = new int?();
            }
            if (rewardCount.HasValue)
            {
              cityEvents.Add(new RewardCountEvent(rewardCount.Value, countTimestamp));
              rewardCount = new int?();
            }
          }
          // While the notice is pending, the maintenance event is added on every Response pass and
          // the state never returns to Idle, so no new request starts until Save's callback runs.
          if (shouldDisplayMaintenanceNotice)
          {
            if (cityEvents == null)
              cityEvents = new List<CityEvent>();
            cityEvents.Add(new MaintenanceNotificationEvent(maintenanceNews.start_time, maintenanceNews.end_time));
          }
          else
          {
            connectStatus = ConnectStatus.Idle;
          }
          nowIntervalSeconds = DefalutIntervalSeconds;
          break;
      }
      return cityEvents;
    }

    /// <summary>
    /// The event argument is ignored. The method acts only while a notice is pending, and the flag
    /// and state are reset only inside the read callback.
    /// </summary>
    public void Save(CityEvent cityEvent)
    {
      if (!shouldDisplayMaintenanceNotice)
        return;
      G.newsService.InfomationMaintenanceNewsRead(maintenanceNews.operation_news_id, maintenanceNews.news_type, () =>
      {
        shouldDisplayMaintenanceNotice = false;
        connectStatus = ConnectStatus.Idle;
      });
    }
  }
}
