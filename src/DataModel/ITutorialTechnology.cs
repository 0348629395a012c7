/*
 * Links a tutorial target value to a civilization, a technology and a soldier category.
 */
using Sisters;

namespace DataModel
{
    public interface ITutorialTechnology
    {
        int CivilizationMId { get; }
        int TutorialTargetValue {get;}
        int TechnologyMId {get;}
        SoldierCategory soldierCategory { get; }
    }
}
