/*
 * Decides when to show a review prompt. Update records whether the player is targeted and whether
 * the app version rose, stamping the upgrade time, and ShowReviewRequest answers true at most once
 * per instance, when a targeted user has a pending upgrade and a later Unix day has begun since
 * the stamp.
 */
using DataModel;

namespace DataModelImplements
{
    public class ReviewRequest : IReviewRequest
    {

        /// <summary>
        /// Set on the first true answer so later reads on this instance return false.
        /// </summary>
        private bool hasSeenReviewDialog;
        private bool isTargetUser;
        private bool hasVersionUpgraded;

        public ReviewRequest()
        {
            hasSeenReviewDialog = false;
            hasVersionUpgraded = false;
            isTargetUser = false;
        }

        public void Update(bool isTargetUser, int latestVersion)
        {
            this.isTargetUser = isTargetUser;
            // A missing stored version counts as an upgrade; stored 3 with latest 4 gives true,
            // stored 4 gives false.
            hasVersionUpgraded = (G.personDataService.ReviewRequestCurrentVersion == null)
            || (G.personDataService.ReviewRequestCurrentVersion.Value < latestVersion);
            if (hasVersionUpgraded)
            {
                G.personDataService.ReviewRequestLastUpgraded = G.Clock.Now;
            }
            // An upgrade whose prompt has not shown yet stays pending over later runs; 0 marks it
            // shown (the setter takes no null).
            hasVersionUpgraded = hasVersionUpgraded || (G.personDataService.ReviewRequestLastUpgraded > 0);
            // Storing the latest version means a later Update with the same number sees no new
            // upgrade.
            G.personDataService.ReviewRequestCurrentVersion = latestVersion;
        }

        #region IReviewRequest implementation

        public bool ShowReviewRequest
        {
            get
            {
                if (hasSeenReviewDialog)
                {
                    return false;
                }
                if (isTargetUser && hasVersionUpgraded && HasReachedResetTiming())
                {
                    hasSeenReviewDialog = true;
                    // Resetting the stamp to 0 ends the pending upgrade across runs.
                    G.personDataService.ReviewRequestLastUpgraded = 0;
                    return true;
                }
                return false;
            }
        }

        #endregion

        private bool HasReachedResetTiming()
        {
            var lastUpgradedUnixTime = G.personDataService.ReviewRequestLastUpgraded;

            // https://ja.wikipedia.org/wiki/UNIX時間
            int todayInUnixDay = (int)(G.Clock.Now / 86400L);
            // Unix seconds divided by 86400 give a UTC day count; an upgrade stamped at 172800
            // (day 2) lets the prompt show from 259200 (day 3) on.
            int lastUpgradedInUnixDay = (lastUpgradedUnixTime != null)
                ? (int)(lastUpgradedUnixTime / 86400L)
                : 0;

            return hasVersionUpgraded && todayInUnixDay > lastUpgradedInUnixDay;
        }
    }
}
