/*
 * Shows the embassy's update icon whenever the alliance service reports new board or activity
 * posts, and hides it otherwise, in place of the base building's harvest-based icon logic.
 */
namespace Home
{
    public class EmbassyObject : BuildingObject
    {
        public override void CheckStatusHarvest(bool isPopAnim = true)
        {
            if (IsCheckStatus == false)
            {
                return;
            }
            var newBbsPostCount = Model.Instance.D.AllianceService.NewBbsPostCount;
            var newActivityPostCount = Model.Instance.D.AllianceService.NewActivityPostCount;
            if (0 < newBbsPostCount
                || 0 < newActivityPostCount)
            {
                InitRecoveryIcon(DataModel.HarvestStatus.AVAILABLE_SHOWN);
            }
            else
            {
                HideRecoveryIcon();
            }  
        }


        /// <summary>
        /// The status argument is not used: the icon, balloon and no-shine setting are fixed, and
        /// tapping the icon runs OnSimpleTap.
        /// </summary>
        public override void InitRecoveryIcon(DataModel.HarvestStatus status, bool isPopAnim = true)
        {
            ShowRecoveryIcon(isPopAnim);
            recoveryIconUI.Set(
                "icon-embassy-update-m",
                "btn-tooltip-ally",
                false,
                OnSimpleTap);
        }
    }
}
