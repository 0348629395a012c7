/*
 * One participant's outcome in a sync battle. It holds how the battle finished for them, profile
 * data for display, whether the entry is the local player, and the army they used.
 */
using DataModel.TroopsClasses;
using Sisters;
using BattleFinishType = BattleModel.BattleFinishType;



namespace DataModel{
	public interface ISyncBattleResultPerson{
		BattleFinishType FinishType {get;}
		int PlayerID {get;}
		/// 名前
		string Name {get;}
		/// レベル
		int Level {get;}
		// 文明ID
		int CivilizationID {get;}
		// 文明年齢
		int Age {get;}
		// 文明LV
		int CivilizationLevel {get;}
		/// 称号Master
		PersonTitleMaster Title {get;}
		/// アイコンgraphic
		string IconGraphic {get;}
		/// グランドマスター
		bool IsGrandMaster {get;}
		/// 自分かどうか.
		bool IsMe {get;}
		/// used armyData.
		ActiveArmy Army {get;}
	}
}
