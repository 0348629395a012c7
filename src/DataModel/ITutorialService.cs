/*
 * Tutorial data: step lists for the city, guide objective, battle, technology, or a given tutorial
 * ID. It also prepares battle tutorials and holds a not-cleared flag for each feature. Easy
 * tutorial lists come by type or by event, and ClearEasyTutorial marks a type as cleared.
 */
using Sisters;
using System.Collections.Generic;

namespace DataModel
{
	public interface ITutorialService
	{
		IList<ITutorial> GetCitySequenceList();
		IList<ITutorial> GetGuideObjectiveSequenceList();
		IList<ITutorial> GetBattleSequenceList(int battleTutorialId);
	    IList<ITutorial> GetTechnologySequenceList();
	    ITutorialTechnology GetTutorialTechnology(int tutorialTargetValue);
		IList<ITutorial> GetTutorialList(int tutorialId);
		void BattlePreparation(int battleTutorialId, BattleSetting campaingSetting);
		bool IsNotClearSecretBox { get; }
		bool IsNotClearEnchant { get; }
		bool IsNotClearTechnology { get; }
		bool IsNotClearObjective { get; }
		bool IsNotClearDeck { get; }
		bool IsNotClearWorldMap { get; }
		bool IsNotClearBattle { get; }
		bool IsNotClearRanking { get; }
		bool IsNotClearArena { get; }
		IList<IEasyTutorial> GetEasyTutorialList(EasyTutorialType type);
		// イベントで設定された簡易チュートリアルを取得する
		IList<IEasyTutorial> GetEventEasyTutorialList(int eventId);
		/// <summary>
		/// Overload of the event lookup that also takes a ResourceNotConsumeEventType, which ranges
		/// over None, All, Campaign, Async and Sync.
		/// </summary>
		IList<IEasyTutorial> GetEventEasyTutorialList(int eventId, ResourceNotConsumeEventType resourceNotConsumeEventType);
		void ClearEasyTutorial(EasyTutorialType type);
	}
}
