/*
 * One tutorial step: sequence number, message and position, command, a nullable target value and a
 * wait time.
 */
using Sisters;

namespace DataModel
{
	public interface ITutorial
	{
		int SequenceNo {get;}
		string Message {get;}
		TutorialMessagePosition MessagePosition {get;}
		TutorialCommand Command {get;}
		long? TargetValue {get;}
		int WaitingTime {get;}
	}
}
