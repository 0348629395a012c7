/*
 * Wraps one PersonResourceBonus and hands its parsing and serialization to that type.
 */
using UnityEngine;
using System.Collections.Generic;

// Generated From idlite

namespace Sisters
{
[System.Serializable]
public class DebugAddResourceBonusResult : IDLiteBase
{
    public PersonResourceBonus resource_bonus;
    public DebugAddResourceBonusResult(PersonResourceBonus resource_bonus)
    {
        this.resource_bonus = resource_bonus;
    }
    public DebugAddResourceBonusResult(Dictionary<string, object> dict)
    {
        // No null check comes before the cast, so the value under resource_bonus goes straight to
        // PersonResourceBonus's constructor.
        this.resource_bonus = new PersonResourceBonus((Dictionary<string, object>)GetItem(dict, "resource_bonus"));
    }
    public override string ToString()
    {
        return "DebugAddResourceBonusResult(resource_bonus=" + resource_bonus + ")";
    }
    /// <summary>
    /// resource_bonus must be non-null, because Serialize is called on it directly.
    /// </summary>
    public override Dictionary<string, object> Serialize()
    {
        return new Dictionary<string, object>()
        {
            {"resource_bonus", resource_bonus.Serialize()}
        };
    }
}
} //namespace Sisters
