/*
 * Tutorial master lookups: sequences and battle tutorials by id, easy tutorials by category, event
 * easy tutorials by id, and a technology entry keyed by civilization and target value.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Sisters;

namespace DataStorage
{
	public interface ITutorialMasterRepository
	{
		IEnumerable<TutorialSequenceMaster> GetTutorialSequenceMaster(int tutorialId);

		BattleTutorialMaster GetBattleTutorialMaster(int battleTutorialId);
		
		IEnumerable<EasyTutorialMaster> GetEasyTutorialMaster(EasyTutorialCategory category);
		
		IEnumerable<EventEasyTutorialMaster> GetEventEasyTutorialMaster(int tutorialId);
		
		TutorialTechnologyMaster GetTutorialTechnologyMaster(int civilizationID , int tutorialTargetValue);
	}

}
