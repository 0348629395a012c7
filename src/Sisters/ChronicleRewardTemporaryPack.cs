/*
 * Holds a list of integer reward master ids; when built from a dictionary, each element is parsed
 * with ParseInt.
 */
using UnityEngine;
using System.Collections.Generic;

// Generated From idlite

namespace Sisters
{
[System.Serializable]
public class ChronicleRewardTemporaryPack : IDLiteBase
{
    public System.Collections.Generic.List<int> reward_master_ids;
    public ChronicleRewardTemporaryPack(System.Collections.Generic.List<int> reward_master_ids)
    {
        this.reward_master_ids = reward_master_ids;
    }
    public ChronicleRewardTemporaryPack(Dictionary<string, object> dict)
    {
        this.reward_master_ids = GetList<int>(dict, "reward_master_ids", (o) => ParseInt(o));
    }
    public override string ToString()
    {
        return string.Format(
            "ChronicleRewardTemporaryPack(reward_master_ids={0})",
            reward_master_ids);
    }
    /// <summary>
    /// The list field itself goes into the result, so later changes to reward_master_ids also show
    /// in a dictionary already returned.
    /// </summary>
    public override Dictionary<string, object> Serialize()
    {
        return new Dictionary<string, object>()
        {
            {"reward_master_ids", reward_master_ids}
        };
    }
}
} //namespace Sisters
