/*
 * Holds one integer's value before and after an operation and works out the difference from those
 * two stored fields. The dictionary constructor and Serialize use the same two keys, so a
 * serialized instance can be rebuilt from its own output.
 */
using UnityEngine;
using System.Collections.Generic;

// Generated From idlite

namespace Sisters
{
[System.Serializable]
public class Changes : IDLiteBase
{
    public int before;
    public int after;
    /// <summary>
    /// Positive when the value grew and negative when it shrank. For example, before 10 and after 7
    /// gives -3, which agrees with didDecrease being true.
    /// </summary>
    public int delta { get { return after - before; } }
    public bool didChange { get { return after != before; } }
    public bool didIncrease { get { return before < after; } }
    public bool didDecrease { get { return after < before; } }
    public Changes(int before, int after)
    {
        this.before = before;
        this.after = after;
    }
    public Changes(Dictionary<string, object> dict)
    {
        this.before = ParseInt(GetItem(dict, "before"));
        this.after = ParseInt(GetItem(dict, "after"));
    }
    public override string ToString()
    {
        return string.Format(
            "Changes(before={0}, after={1})",
            before,
            after);
    }
    public override Dictionary<string, object> Serialize()
    {
        return new Dictionary<string, object>()
        {
            {"before", before},
            {"after", after}
        };
    }
}
} //namespace Sisters
