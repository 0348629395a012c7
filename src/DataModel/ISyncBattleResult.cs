/*
 * Result of a sync battle: a finish time value and one result entry each for the host and two
 * players.
 */
using DataModel.TroopsClasses;
using Sisters;

namespace DataModel{
	public interface ISyncBattleResult{
		long FinishedBeforeTime {get;}
		ISyncBattleResultPerson HostPlayer {get;}
		ISyncBattleResultPerson FirstPlayer {get;}
		ISyncBattleResultPerson SecondPlayer {get;}
	}
}
