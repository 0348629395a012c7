/*
 * Holds one step of an objective guide: a sequence number, a command and an optional target value.
 * The values are fixed at construction, either copied from a master record or passed in directly,
 * and are exposed through read-only properties.
 */
using DataModel;
using Sisters;

namespace DataModelImplements
{
	public class ObjectiveGuideSequence : IObjectiveGuideSequence
	{
		private readonly int sequenceNo;
		private readonly GuideCommand command;
		private readonly long? targetValue;

		public ObjectiveGuideSequence(ObjectiveGuideSequenceMaster master)
		{
			this.sequenceNo = master.sequence_no;
			this.command = master.command;
			// A null target value on the master stays null here rather than becoming zero.
			this.targetValue = master.target_value != null ? master.target_value.Value : (long?)null;
		}

		public ObjectiveGuideSequence(int sequence_no, GuideCommand command, long? target_value)
		{
			this.sequenceNo = sequence_no;
			this.command = command;
			this.targetValue = target_value;
		}

		public int SequenceNo
		{
			get { return sequenceNo; }
		}

		public GuideCommand Command
		{
			get { return command; }
		}

		public long? TargetValue
		{
			get { return targetValue; }
		}
	}
}
