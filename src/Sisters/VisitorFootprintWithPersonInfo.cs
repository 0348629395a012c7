/*
 * Describes one visit to the player: who visited, whether they are a friend, when they came and
 * their alliance if they have one. It maps these fields to and from a string-keyed dictionary.
 * Read-only accessors expose the fields under display-oriented names.
 */
using System.Collections.Generic;

namespace Sisters
{
[System.Serializable]
public class VisitorFootprintWithPersonInfo : IDLiteBase
{
    public OtherPerson person;
    public bool is_friend;
    public long visited_at;
    public OtherAlliance alliance;

    public VisitorFootprintWithPersonInfo(OtherPerson person, bool is_friend, long visited_at, OtherAlliance alliance)
    {
        this.person = person;
        this.is_friend = is_friend;
        this.visited_at = visited_at;
        this.alliance = alliance;
    }

    public VisitorFootprintWithPersonInfo(Dictionary<string, object> dict)
    {
        // person is required. The entry is cast and wrapped without a null test, and Serialize
        // calls person.Serialize() directly.
        person = new OtherPerson((Dictionary<string, object>) GetItem(dict, "person"));
        is_friend = ParseBool(GetItem(dict, "is_friend"));
        visited_at = ParseLong(GetItem(dict, "visited_at"));
        // alliance is optional. A null entry leaves the field null and Serialize writes null back,
        // so a visitor without an alliance round-trips. The dictionary is looked up twice when the
        // entry is present.
        alliance = GetItem(dict, "alliance") == null ? null : new OtherAlliance((Dictionary<string, object>) GetItem(dict, "alliance"));
    }

    #region Object methods

    public override string ToString()
    {
        return "VisitorFootprintWithPersonInfo" +
            "(person=" + person +
            ", is_friend=" + is_friend +
            ", visited_at=" + visited_at +
            ", alliance=" + alliance +
            ")";
    }

    #endregion

    #region Serialization

    public override Dictionary<string, object> Serialize()
    {
        return new Dictionary<string, object>()
        {
            { "person", person.Serialize() },
            { "is_friend", is_friend },
            { "visited_at", visited_at },
            { "alliance", alliance == null ? null : alliance.Serialize() },
        };
    }

    #endregion

    #region Accessors

    public OtherPerson Person { get { return person; } }

    public OtherAlliance Alliance { get { return alliance; } }

    public bool IsFriend { get { return is_friend; } }

    /// <summary>
    /// Returns the raw visited_at long without any time conversion.
    /// </summary>
    public long VisitTime { get { return visited_at; } }

    #endregion
}
} // namespace Sisters
