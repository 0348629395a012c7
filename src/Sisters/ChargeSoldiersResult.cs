/*
 * Pairs a list of PersonSoldier records with an integer used_money amount. The dictionary
 * constructor builds each soldier by casting every list element to a dictionary and passing it to
 * the PersonSoldier dictionary constructor, and Serialize turns the list back through
 * SerializeList.
 */
using UnityEngine;
using System.Collections.Generic;

// Generated From idlite

namespace Sisters
{
[System.Serializable]
public class ChargeSoldiersResult : IDLiteBase
{
    public System.Collections.Generic.List<PersonSoldier> added_soldiers_list;
    public int used_money;
    public ChargeSoldiersResult(System.Collections.Generic.List<PersonSoldier> added_soldiers_list, int used_money)
    {
        this.added_soldiers_list = added_soldiers_list;
        this.used_money = used_money;
    }
    public ChargeSoldiersResult(Dictionary<string, object> dict)
    {
        // Every element must be a Dictionary<string, object>; otherwise the cast in the lambda
        // throws InvalidCastException.
        this.added_soldiers_list = GetList<PersonSoldier>(dict, "added_soldiers_list", (o) => new PersonSoldier((Dictionary<string, object>)o));
        this.used_money = ParseInt(GetItem(dict, "used_money"));
    }
    public override string ToString()
    {
        // The list goes straight into string.Format, so the text shows List's type name rather
        // than the soldiers.
        return string.Format(
            "ChargeSoldiersResult(added_soldiers_list={0}, used_money={1})",
            added_soldiers_list,
            used_money);
    }
    public override Dictionary<string, object> Serialize()
    {
        return new Dictionary<string, object>()
        {
            {"added_soldiers_list", SerializeList<PersonSoldier>(added_soldiers_list)},
            {"used_money", used_money}
        };
    }
}
} //namespace Sisters
