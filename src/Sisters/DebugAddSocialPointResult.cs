/*
 * Holds the integer number of social points added, mapped to and from the key added_social_point.
 */
using UnityEngine;
using System.Collections.Generic;

// Generated From idlite

namespace Sisters
{
[System.Serializable]
public class DebugAddSocialPointResult : IDLiteBase
{
    public int added_social_point;
    public DebugAddSocialPointResult(int added_social_point)
    {
        this.added_social_point = added_social_point;
    }
    /// <summary>
    /// The parsed value is stored without any check, so zero or a negative number is kept
    /// unchanged.
    /// </summary>
    public DebugAddSocialPointResult(Dictionary<string, object> dict)
    {
        this.added_social_point = ParseInt(GetItem(dict, "added_social_point"));
    }
    public override string ToString()
    {
        return "DebugAddSocialPointResult(added_social_point=" + added_social_point + ")";
    }
    public override Dictionary<string, object> Serialize()
    {
        return new Dictionary<string, object>()
        {
            {"added_social_point", added_social_point}
        };
    }
}
} //namespace Sisters
