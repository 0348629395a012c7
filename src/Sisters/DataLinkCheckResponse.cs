/*
 * Holds an optional LinkedPerson; a null value stays null both when reading from a dictionary and
 * when writing to one.
 */
using UnityEngine;
using System.Collections.Generic;

// Generated From idlite

namespace Sisters
{
[System.Serializable]
public class DataLinkCheckResponse : IDLiteBase
{
    public LinkedPerson linked_person;
    public DataLinkCheckResponse(LinkedPerson linked_person)
    {
        this.linked_person = linked_person;
    }
    public DataLinkCheckResponse(Dictionary<string, object> dict)
    {
        // GetItem is called twice, first to test for null and then to get the value to parse. A
        // null result leaves linked_person null.
        this.linked_person = GetItem(dict, "linked_person") == null ? null : new LinkedPerson((Dictionary<string, object>)GetItem(dict, "linked_person"));
    }
    public override string ToString()
    {
        return "DataLinkCheckResponse(linked_person=" + linked_person + ")";
    }
    public override Dictionary<string, object> Serialize()
    {
        // A null linked_person is written as a null entry rather than left out, so the key is
        // always present.
        return new Dictionary<string, object>()
        {
            {"linked_person", linked_person == null ? null : linked_person.Serialize()}
        };
    }
}
} //namespace Sisters
