/*
 * Copies one tutorial technology master row into an immutable value: the civilization, the
 * tutorial target value it answers to, the technology and a soldier category, all read once in the
 * constructor.
 */
using DataModel;
using Sisters;

namespace DataModelImplements
{
    /// <summary>
    /// The technology a tutorial step points at for one civilization.
    /// </summary>
    public class TutorialTechnology : ITutorialTechnology
    {
        public TutorialTechnology(TutorialTechnologyMaster master)
        {
            CivilizationMId = master.civilization_m_id;
            TutorialTargetValue = master.tutorial_target_value;
            TechnologyMId = master.technology_m_id;
            soldierCategory = master.soldier_category;
        }

        #region ITutorialTechnology implementation

        public int CivilizationMId { get; private set; }

        public int TutorialTargetValue { get; private set; }

        public int TechnologyMId { get; private set; }

        public SoldierCategory soldierCategory { get; private set; }

        #endregion
    }
}
