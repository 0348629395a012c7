/*
 * Adds item_boost, item_m_id and two throw counters to the before/after pair, all plain ints read
 * from and written to dictionary keys named like the fields. The four comparison properties behave
 * exactly as in Changes, and didThrown merges the two throw counters into one flag.
 */
using UnityEngine;
using System.Collections.Generic;

// Generated From idlite

namespace Sisters
{
[System.Serializable]
public class ChangesExt : IDLiteBase
{
    public int before;
    public int after;
    public int item_boost;
    public int item_m_id;
    public int thrown;
    public int thrown_by_item;
    public int delta { get { return after - before; } }
    public bool didChange { get { return after != before; } }
    public bool didIncrease { get { return before < after; } }
    public bool didDecrease { get { return after < before; } }
    /// <summary>
    /// Only positive counts set the flag. With thrown 0 and thrown_by_item 2 it is true; when both
    /// are zero or negative it is false.
    /// </summary>
    public bool didThrown { get { return thrown > 0 || thrown_by_item > 0; } }
    public ChangesExt(int before, int after, int item_boost, int item_m_id, int thrown, int thrown_by_item)
    {
        this.before = before;
        this.after = after;
        this.item_boost = item_boost;
        this.item_m_id = item_m_id;
        this.thrown = thrown;
        this.thrown_by_item = thrown_by_item;
    }
    /// <summary>
    /// Each key is parsed on its own, so the order of the six reads has no effect; it simply
    /// follows the order in which Serialize writes them.
    /// </summary>
    public ChangesExt(Dictionary<string, object> dict)
    {
        this.before = ParseInt(GetItem(dict, "before"));
        this.after = ParseInt(GetItem(dict, "after"));
        this.item_boost = ParseInt(GetItem(dict, "item_boost"));
        this.item_m_id = ParseInt(GetItem(dict, "item_m_id"));
        this.thrown = ParseInt(GetItem(dict, "thrown"));
        this.thrown_by_item = ParseInt(GetItem(dict, "thrown_by_item"));
    }
    public override string ToString()
    {
        return string.Format(
            "ChangesExt(before={0}, after={1}, item_boost={2}, item_m_id={3}, thrown={4}, thrown_by_item={5})",
            before,
            after,
            item_boost,
            item_m_id,
            thrown,
            thrown_by_item);
    }
    public override Dictionary<string, object> Serialize()
    {
        return new Dictionary<string, object>()
        {
            {"before", before},
            {"after", after},
            {"item_boost", item_boost},
            {"item_m_id", item_m_id},
            {"thrown", thrown},
            {"thrown_by_item", thrown_by_item}
        };
    }
}
} //namespace Sisters
