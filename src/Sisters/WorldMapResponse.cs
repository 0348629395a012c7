/*
 * Bundles the world-map state from one response: several lists of per-entry records, two integer
 * counters, the player's possession and an optional dominance block. The dictionary constructor
 * builds each list through GetList, with a per-element cast and constructor. It wraps possession
 * unconditionally but creates dominance_info only when its entry is present. Serialize mirrors
 * each of these choices under the same keys, so a response can be rebuilt from its own output.
 */
using System.Collections.Generic;

namespace Sisters
{
[System.Serializable]
public class WorldMapResponse : IDLiteBase
{
    public List<CampaignStatus> campaign_status;
    public List<WorldMapRival> world_map_rivals;
    /// <summary>
    /// Both counters are plain ints copied through ParseInt on read and written back unchanged.
    /// </summary>
    public int matching_change_cost;
    public int tier_promotion_counter;
    /// <summary>
    /// possession is always expected; both the dictionary constructor and Serialize dereference it
    /// without a null test.
    /// </summary>
    public PersonPossession possession;
    public List<PersonWorldMapTreasure> person_world_map_treasures;
    public List<ChronicleScenarioStatus> chronicle_scenario_status;
    /// <summary>
    /// dominance_info may be null; the other reference fields are used as if present.
    /// </summary>
    public DominanceInfo dominance_info;
    public List<DominanceRival> dominance_rivals;

    public WorldMapResponse(List<CampaignStatus> campaign_status, List<WorldMapRival> world_map_rivals, int matching_change_cost, int tier_promotion_counter, PersonPossession possession, List<PersonWorldMapTreasure> person_world_map_treasures, List<ChronicleScenarioStatus> chronicle_scenario_status, DominanceInfo dominance_info, List<DominanceRival> dominance_rivals)
    {
        this.campaign_status = campaign_status;
        this.world_map_rivals = world_map_rivals;
        this.matching_change_cost = matching_change_cost;
        this.tier_promotion_counter = tier_promotion_counter;
        this.possession = possession;
        this.person_world_map_treasures = person_world_map_treasures;
        this.chronicle_scenario_status = chronicle_scenario_status;
        this.dominance_info = dominance_info;
        this.dominance_rivals = dominance_rivals;
    }

    public WorldMapResponse(Dictionary<string, object> dict)
    {
        // Every element of each list must be a dictionary, because GetList's lambda applies an
        // explicit cast before calling the element constructor.
        campaign_status = GetList(dict, "campaign_status", o => new CampaignStatus((Dictionary<string, object>) o));
        world_map_rivals = GetList(dict, "world_map_rivals", o => new WorldMapRival((Dictionary<string, object>) o));
        matching_change_cost = ParseInt(GetItem(dict, "matching_change_cost"));
        tier_promotion_counter = ParseInt(GetItem(dict, "tier_promotion_counter"));
        // possession is required: the entry is cast and wrapped directly, with no null branch.
        possession = new PersonPossession((Dictionary<string, object>) GetItem(dict, "possession"));
        person_world_map_treasures = GetList(dict, "person_world_map_treasures", o => new PersonWorldMapTreasure((Dictionary<string, object>) o));
        chronicle_scenario_status = GetList(dict, "chronicle_scenario_status", o => new ChronicleScenarioStatus((Dictionary<string, object>) o));
        // dominance_info becomes null when its entry is null. The lookup runs twice when the entry
        // is present.
        dominance_info = GetItem(dict, "dominance_info") == null ? null : new DominanceInfo((Dictionary<string, object>) GetItem(dict, "dominance_info"));
        // dominance_rivals is read through GetList independently of dominance_info. This code does
        // not tie the list to the presence of dominance info.
        dominance_rivals = GetList(dict, "dominance_rivals", o => new DominanceRival((Dictionary<string, object>) o));
    }

    #region Object methods

    public override string ToString()
    {
        // The list fields print as List type names here, because List.ToString does not list
        // elements.
        return "WorldMapResponse" +
            "(campaign_status=" + campaign_status +
            ", world_map_rivals=" + world_map_rivals +
            ", matching_change_cost=" + matching_change_cost +
            ", tier_promotion_counter=" + tier_promotion_counter +
            ", possession=" + possession +
            ", person_world_map_treasures=" + person_world_map_treasures +
            ", chronicle_scenario_status=" + chronicle_scenario_status +
            ", dominance_info=" + dominance_info +
            ", dominance_rivals=" + dominance_rivals +
            ")";
    }

    #endregion

    #region Serialization

    public override Dictionary<string, object> Serialize()
    {
        return new Dictionary<string, object>()
        {
            { "campaign_status", SerializeList(campaign_status) },
            { "world_map_rivals", SerializeList(world_map_rivals) },
            { "matching_change_cost", matching_change_cost },
            { "tier_promotion_counter", tier_promotion_counter },
            { "possession", possession.Serialize() },
            { "person_world_map_treasures", SerializeList(person_world_map_treasures) },
            { "chronicle_scenario_status", SerializeList(chronicle_scenario_status) },
            { "dominance_info", dominance_info == null ? null : dominance_info.Serialize() },
            { "dominance_rivals", SerializeList(dominance_rivals) },
        };
    }

    #endregion
}
} // namespace Sisters
