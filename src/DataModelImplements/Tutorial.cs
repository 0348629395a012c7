/*
 * Copies one tutorial sequence master row into an immutable step: its order number, its message
 * and where to show it, the command to run with an optional target value, and a waiting time.
 * Nothing is read from the master after construction.
 */
using DataModel;
using Sisters;

namespace DataModelImplements
{
    /// <summary>
    /// One step of a tutorial script, copied from its sequence master row.
    /// </summary>
    public class Tutorial : ITutorial
    {
        public Tutorial(TutorialSequenceMaster master)
        {
            SequenceNo = master.sequence_no;
            Message = master.Message;
            MessagePosition = master.message_position;
            Command = master.command;
            TargetValue = master.target_value;
            WaitingTime = master.waiting_time;
        }

        #region ITutorial implementation

        public int SequenceNo { get; private set; }

        public string Message { get; private set; }

        public TutorialMessagePosition MessagePosition { get; private set; }

        public TutorialCommand Command { get; private set; }

        /// <summary>
        /// Nullable, so a step without a target keeps null instead of a zero id.
        /// </summary>
        public long? TargetValue { get; private set; }

        public int WaitingTime { get; private set; }

        #endregion
    }
}
