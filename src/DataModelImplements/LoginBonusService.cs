/*
 * Decides whether the player has an unclaimed login bonus, and feeds it and a once-a-day login
 * news notice into the city event flow. The constructor and FetchBonus run the same three checks
 * on server info: no bonus date means nothing is pending, a date equal to the locally saved
 * received date means it was claimed, and no chances left marks that date received. Only when all
 * three pass is a LoginBonus held in fetchedBonus; GetEvents turns it into an event, Save records
 * its date once handled, and GetLoginBonus hands it out once and clears it.
 */
using DataModel;
using DataModelRemote;
using Sisters;
using System;
using System.Collections.Generic;

namespace DataModelImplements
{
    public class LoginBonusService : IEventTriggerable, ILoginBonusService
    {
        /// <summary>
        /// Day number in AOE time, refreshed on each GetEvents; FetchBonus stores it when the
        /// server sends no bonus date.
        /// </summary>
        private int today;

        public LoginBonusService(LoginBonusInitialInfo info)
        {
            today = TimeUtil.TotalDaysInAoeTime(G.Clock.Now);

            // With no bonus date from the server, today is saved as received so nothing stays
            // pending.
            if (info.last_bonus_aoe_date == null)
            {
                G.personDataService.LoginBonusReceived = today;
                fetchedBonus = null;
                return;
            }

            // The saved date matches the server's, so this bonus was already claimed.
            if (G.personDataService.LoginBonusReceived == info.last_bonus_aoe_date.Value)
            {
                fetchedBonus = null;
                return;
            }

            // No chances left: the server's date is saved as received so the bonus is not offered
            // again.
            if (info.chance_count <= 0)
            {
                G.personDataService.LoginBonusReceived = info.last_bonus_aoe_date.Value;
                fetchedBonus = null;
                return;
            }

            fetchedBonus = new LoginBonus(info);
        }

        public ILoginBonus fetchedBonus { get; private set; }

        #region IEventTriggerable implementation

        public int IntervalSeconds { get { return 60; } }

        /// <summary>
        /// Returns null rather than an empty list when nothing is due or the tutorial is
        /// unfinished; otherwise at most one bonus event followed by at most one news event.
        /// </summary>
        public List<CityEvent> GetEvents()
        {
            List<CityEvent> events = null;

            if (!G.playerService.IsTutorialClear)
            {
                return events;
            }

            today = TimeUtil.TotalDaysInAoeTime(G.Clock.Now);

            if (fetchedBonus != null)
            {
                events = new List<CityEvent>();
                events.Add(new LoginBonusEvent(fetchedBonus.FetchedDate));
            }

            // News is due once per AOE day: LoginNewsRead holds the day it was last read, and it
            // is skipped when there is no login news at all.
            if (G.personDataService.LoginNewsRead != today && G.newsService.LoginNewses.Count > 0)
            {
                if (events == null)
                    events = new List<CityEvent>();
                events.Add(new LoginNewsEvent());
            }

            return events;
        }

        /// <summary>
        /// A bonus event saves its own fetched date as received, a news event saves the current day
        /// as read; any other event type changes nothing.
        /// </summary>
        public void Save(CityEvent cityEvent)
        {
            var loginBonusEvent = cityEvent as LoginBonusEvent;
            var loginNewsEvent = cityEvent as LoginNewsEvent;
            if (loginBonusEvent != null)
            {
                G.personDataService.LoginBonusReceived = loginBonusEvent.FetchedDate;
            }

            if (loginNewsEvent != null) {
                G.personDataService.LoginNewsRead = TimeUtil.TotalDaysInAoeTime(G.Clock.Now);
            }
        }

        #endregion


        #region ILoginBonusService implementation

        /// <summary>
        /// Throws when nothing is held; the callback runs synchronously and the bonus is then
        /// cleared, so a second call throws until FetchBonus stores a new one.
        /// </summary>
        public void GetLoginBonus(Action<ILoginBonus> callback)
        {
            if(fetchedBonus == null){
                throw new Exception("Call this method after calling ShuffleBonus or AlreadyFetched returns true.");
            }

            callback(fetchedBonus);

            fetchedBonus = null;
        }

        public void FetchBonus(Action callback)
        {
            // Asks the server to shuffle the boxes, then reruns the constructor's checks on the
            // reply; the callback runs on every path.
            G.loginBonusServiceRemote.Shuffle((res) =>
            {
                var info = res.login_bonus_info;

                if (info.last_bonus_aoe_date == null)
                {
                    G.personDataService.LoginBonusReceived = today;
                    fetchedBonus = null;
                    callback();
                    return;
                }

                if (G.personDataService.LoginBonusReceived == info.last_bonus_aoe_date.Value)
                {
                    fetchedBonus = null;
                    callback();
                    return;
                }

                if (info.chance_count <= 0)
                {
                    G.personDataService.LoginBonusReceived = info.last_bonus_aoe_date.Value;
                    fetchedBonus = null;
                    callback();
                    return;
                }

                fetchedBonus = new LoginBonus(info);

                // Rewards are queued as unopened only when the bonus passes all checks; the early
                // returns skip them.
                if(res.rewards.Count != 0){
                    G.rewardService.SetNotOpenedList(res.rewards, G.Clock.Now);
                }

                callback();
            });
        }

        /// <summary>
        /// True while a bonus is held, that is after a passing check and before GetLoginBonus
        /// clears it.
        /// </summary>
        public bool AlreadyFethced{
            get {return fetchedBonus != null;}
        }

        #endregion
    }
}
