using DataModel;
using Sisters;

namespace DataModelImplements
{
    /// <summary>
    /// Which alliance actions are open now. Without a restriction in alliance_function_control_m
    /// for the time, everything is open; a restriction closes the feature (IsEnabled false) and
    /// opens only what it allows.
    /// </summary>
    public class AllianceFunctionControl : IAllianceFunctionControl
    {
        private readonly AllianceFunctionControlMaster master;

        public AllianceFunctionControl(AllianceFunctionControlMaster master)
        {
            this.master = master;
        }

        public bool IsEnabled { get { return master == null; } }
        public bool CanEstablish { get { return master == null || master.can_establish; } }
        public bool CanLeave { get { return master == null || master.can_leave; } }
        public bool CanJoin { get { return master == null || master.can_join; } }
        public bool CanDissolve { get { return master == null || master.can_dissolve; } }
        public bool CanKick { get { return master == null || master.can_kick; } }
        public string ErrorMessage { get { return master == null ? string.Empty : DMUtility.GetDicMappedString(master.error_message_key); } }
    }
}
