/*
 * Carries a battle id as a long, a list of BattleDecreaseSoldier records and a list of integer
 * item ids. The dictionary constructor parses the record list through BattleDecreaseSoldier's
 * dictionary constructor and the integer list through ParseInt. Serialize writes them back under
 * the same keys.
 */
using UnityEngine;
using System.Collections.Generic;

// Generated From idlite

namespace Sisters
{
[System.Serializable]
public class ChronicleScenarioStartResponse : IDLiteBase
{
    public long battle_id;
    public System.Collections.Generic.List<BattleDecreaseSoldier> decrease_soldiers;
    public System.Collections.Generic.List<int> used_items;
    public ChronicleScenarioStartResponse(long battle_id, System.Collections.Generic.List<BattleDecreaseSoldier> decrease_soldiers, System.Collections.Generic.List<int> used_items)
    {
        this.battle_id = battle_id;
        this.decrease_soldiers = decrease_soldiers;
        this.used_items = used_items;
    }
    public ChronicleScenarioStartResponse(Dictionary<string, object> dict)
    {
        // ParseLong is used here to match the 64-bit battle_id field, while the entries of
        // used_items use ParseInt.
        this.battle_id = ParseLong(GetItem(dict, "battle_id"));
        this.decrease_soldiers = GetList<BattleDecreaseSoldier>(dict, "decrease_soldiers", (o) => new BattleDecreaseSoldier((Dictionary<string, object>)o));
        this.used_items = GetList<int>(dict, "used_items", (o) => ParseInt(o));
    }
    public override string ToString()
    {
        return string.Format(
            "ChronicleScenarioStartResponse(battle_id={0}, decrease_soldiers={1}, used_items={2})",
            battle_id,
            decrease_soldiers,
            used_items);
    }
    /// <summary>
    /// Only decrease_soldiers goes through SerializeList; used_items is placed in the dictionary as
    /// the list field itself.
    /// </summary>
    public override Dictionary<string, object> Serialize()
    {
        return new Dictionary<string, object>()
        {
            {"battle_id", battle_id},
            {"decrease_soldiers", SerializeList<BattleDecreaseSoldier>(decrease_soldiers)},
            {"used_items", used_items}
        };
    }
}
} //namespace Sisters
