/*
 * Bundles a PrivateAlliance with two lists: members paired with person info, and per-person
 * objective statistics. The dictionary constructor builds the alliance through its own constructor
 * and each list element through its type's dictionary constructor. Serialize reverses this under
 * the same three keys, calling Serialize on the alliance and SerializeList on both lists.
 */
using UnityEngine;
using System.Collections.Generic;

// Generated From idlite

namespace Sisters
{
[System.Serializable]
public class ContributeToAllianceResponse : IDLiteBase
{
    public PrivateAlliance alliance;
    public System.Collections.Generic.List<AllianceMemberWithPersonInfo> member_list;
    public System.Collections.Generic.List<PersonObjectiveStatistic> objective_statistics;
    public ContributeToAllianceResponse(PrivateAlliance alliance, System.Collections.Generic.List<AllianceMemberWithPersonInfo> member_list, System.Collections.Generic.List<PersonObjectiveStatistic> objective_statistics)
    {
        this.alliance = alliance;
        this.member_list = member_list;
        this.objective_statistics = objective_statistics;
    }
    public ContributeToAllianceResponse(Dictionary<string, object> dict)
    {
        // The alliance entry is cast with no null check, so PrivateAlliance's constructor receives
        // whatever GetItem returns.
        this.alliance = new PrivateAlliance((Dictionary<string, object>)GetItem(dict, "alliance"));
        this.member_list = GetList<AllianceMemberWithPersonInfo>(dict, "member_list", (o) => new AllianceMemberWithPersonInfo((Dictionary<string, object>)o));
        this.objective_statistics = GetList<PersonObjectiveStatistic>(dict, "objective_statistics", (o) => new PersonObjectiveStatistic((Dictionary<string, object>)o));
    }
    public override string ToString()
    {
        // The two lists appear in this text as their List type names, not as their elements.
        return string.Format(
            "ContributeToAllianceResponse(alliance={0}, member_list={1}, objective_statistics={2})",
            alliance,
            member_list,
            objective_statistics);
    }
    /// <summary>
    /// alliance must be non-null here, because its Serialize method is called directly.
    /// </summary>
    public override Dictionary<string, object> Serialize()
    {
        return new Dictionary<string, object>()
        {
            {"alliance", alliance.Serialize()},
            {"member_list", SerializeList<AllianceMemberWithPersonInfo>(member_list)},
            {"objective_statistics", SerializeList<PersonObjectiveStatistic>(objective_statistics)}
        };
    }
}
} //namespace Sisters
