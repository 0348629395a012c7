using DataModel;
using Sisters;

namespace DataModelImplements
{
    /// <summary>
    /// One entry of the revenge list. Whether it was read and whether it can be fought are fixed
    /// when the list is built; the remaining time runs from when the attack happened.
    /// </summary>
    public class AllianceRevengeInformation : IAllianceRevengeInformation
    {
        private readonly AllianceRevengeListInfo info;

        public AllianceRevengeInformation(AllianceRevengeListInfo info, bool isRead, bool canBattle)
        {
            this.info = info;
            IsRead = isRead;
            CanBattle = canBattle;
        }

        public long RevengeId { get { return info.revenge.id; } }
        public OtherPerson RivalPerson { get { return info.rival_person; } }
        public OtherAlliance RivalAlliance { get { return info.rival_alliance; } }
        public OtherPerson ChallengePerson { get { return info.challenge_person; } }
        public RevengeStatus Status { get { return info.revenge.revenge_status; } }

        /// <summary>
        /// Seconds left of ALLIANCE_REVENGE_TIME_LIMIT after the attack, never below 0.
        /// </summary>
        public int RemainingTime
        {
            get
            {
                var remaining = info.revenge.created_at + G.constant.ALLIANCE_REVENGE_TIME_LIMIT - G.Clock.Now;
                return remaining > 0 ? (int)remaining : 0;
            }
        }

        public bool IsRead { get; private set; }
        public bool CanBattle { get; private set; }
    }
}
