/*
 * Pairs a soldier type ID with a cost and period fixed at construction. Master, SoldierCount and
 * Name are looked up again by that ID on every read.
 */
using DataModel;

namespace DataModelImplements
{
  public class SoldierTypeData : ISoldierTypeData
  {
    public SoldierTypeData(int soldierTypeId, ResourceSet cost, int period)
    {
      this.SoldierTypeId = soldierTypeId;
      this.Cost = cost;
      this.Period = period;
    }

    public int SoldierTypeId { get; private set; }

    public ResourceSet Cost { get; private set; }

    public int Period { get; private set; }

    public ISoldier Master
    {
      get
      {
        return G.deckService.GetSoldier(this.SoldierTypeId);
      }
    }

    public int SoldierCount
    {
      get
      {
        // Reflects the city's count at the moment of access, so two reads can differ.
        return G.city.GetSoldierCount(this.SoldierTypeId);
      }
    }

    public string Name
    {
      get
      {
        return G.unitMRepos.GetBattleSoldierMaster(SoldierTypeId).Name;
      }
    }
  }
}
