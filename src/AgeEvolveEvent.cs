/*
 * Reacts to an age advance of the player's civilization. Qualifying internal buildings get an
 * exterior for the current civilization, the interior data is saved, and the age-evolve production
 * plays. Only after that is the event saved and the caller's callback run. Each step starts from
 * the completion callback of the step before it.
 */
using System;
using DataModel;
using DataModelImplements;
using Sisters;
using Home;

public class AgeEvolveEvent : CityEvent
{
    public AgeEvolveEvent()
    {
    }
    
    public override CityEventPriority Priority
    {
        get
        {
            return CityEventPriority.AgeEvolve;
        }
    }
    
    public override void Execute(Action callback)
    {
        int civilizationId = G.city.CurrentCivilizationId;
        int age = G.city.PlayerCivilization.CurrentCivilization.Age;
        
        //城でする演出を特別に城以外にもさせる特別処理なのでここで外側を直接変更するが
        foreach(Building building in G.city.InternalBuilding){
            // Removed buildings, and buildings already drawn with the current civilization's
            // graphic, need no change.
            if (building.Status == BuildingStatus.REMOVED || building.CivilizationGraphicId == civilizationId)
            {
                continue;
            }
            // Buildings in these five categories are never switched here.
            if (building.BuildingCategory == BuildingCategory.expand_object ||
                building.BuildingCategory == BuildingCategory.embassy ||
                building.BuildingCategory == BuildingCategory.marketplace ||
                building.BuildingCategory == BuildingCategory.wonder ||
                building.BuildingCategory == BuildingCategory.decoration)
            {
                continue;
            }
            
            BuildingGraphicMaster buildingMaster = G.buildingMRepos.GetBuildingGraphicMaster(building.BuildingClassId, age);
            // If there is no graphic master for this class at the new age, or the master is shared
            // by all civilizations, there is no civilization-specific exterior to switch to.
            if (buildingMaster == null || buildingMaster.civilization_common)
            {
                continue;
            }

            // Only buildings whose CivilizationAge is 1 are changed. A building at any other age
            // keeps its exterior.
            if (building.CivilizationAge == 1)
            {
                building.ChangeExteriorForAgeEvolved(civilizationId);
            }
        }
        //トーストの存在しないイベントである。
        G.interiorServiceRemote.Save(()=>{
            HomeCtrl.Instance.SetProductionAgeEvolve(()=>{
                G.playerCivilization.Save(this);
                callback();
            });
        }, false);
    }
    
    public override bool Equals(CityEvent cityEvent)
    {
        // Any two AgeEvolveEvent instances compare equal, whatever their state.
        return (cityEvent as AgeEvolveEvent) != null;
    }
}
