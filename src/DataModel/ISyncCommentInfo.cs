/*
 * A selectable battle comment: message text, sound event key and a battle-finish flag.
 */
using Sisters;



namespace DataModel{
	public interface ISyncCommentInfo{
		int ID {get;}
		string Message {get;}
		string SeEventKey {get;}
		bool IsBattleFinish { get; }
	}
}
