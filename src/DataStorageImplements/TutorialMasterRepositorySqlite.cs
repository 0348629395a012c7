/*
 * Answers tutorial master queries by building a condition string from the arguments and passing
 * it, with the stored connection, to each master type's LoadAll on every call, with no caching.
 * The connection is kept from construction, so it must stay usable for as long as this repository
 * is used. The single-row getters take the first returned row and give null when nothing matches.
 */
using DataStorage;
using Sisters;
using System;
using System.Collections.Generic;
using System.Linq;


namespace DataStorageImplements
{
	/// <summary>
	/// チュートリアルマスター保持者 SQLiteを使う
	/// </summary>
	public class TutorialMasterRepositorySqlite : ITutorialMasterRepository
	{
		SqliteConnection conn;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public TutorialMasterRepositorySqlite(SqliteConnection conn)
		{
			this.conn = conn;
		}

		/// <summary>
		/// チュートリアルマスター取得
		/// </summary>
		/// <param name="tutorialId">チュートリアルID</param>
		/// <returns>チュートリアルマスター</returns>
		public IEnumerable<TutorialSequenceMaster> GetTutorialSequenceMaster(int tutorialId)
		{
			return TutorialSequenceMaster.LoadAll(conn, String.Format("tutorial_id = {0}", tutorialId));
		}

		/// <summary>
		/// Battle チュートリアルマスター取得
		/// </summary>
		/// <param name="battleTutorialId"></param>
		/// <returns></returns>
		public BattleTutorialMaster GetBattleTutorialMaster(int battleTutorialId)
		{
			return BattleTutorialMaster.LoadAll(conn, string.Format("battle_tutorial_id = {0}", battleTutorialId)).FirstOrDefault();
		}

		public IEnumerable<EasyTutorialMaster> GetEasyTutorialMaster(EasyTutorialCategory category)
		{
			// The enum is cast to int so the condition holds its numeric value, e.g. a category
			// with value 2 gives "tutorial_category = 2", not its name.
			return EasyTutorialMaster.LoadAll(conn, string.Format("tutorial_category = {0}", (int)category));
		}

		/// <summary>
		/// サブイベントのかんたんチュートリアル情報取得
		/// </summary>
		/// <param name="tutorialId">チュートリアルID</param>
		public IEnumerable<EventEasyTutorialMaster> GetEventEasyTutorialMaster(int tutorialId)
		{
			return EventEasyTutorialMaster.LoadAll(conn, string.Format("tutorial_id = {0}", tutorialId));
		}
	    
		public TutorialTechnologyMaster GetTutorialTechnologyMaster(int civilizationID, int tutorialTargetValue)
		{
			return TutorialTechnologyMaster.LoadAll(conn, string.Format("civilization_m_id = {0} AND tutorial_target_value = {1}", civilizationID, tutorialTargetValue)).FirstOrDefault();
		}
	}
}
