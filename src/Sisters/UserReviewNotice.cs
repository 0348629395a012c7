/*
 * Holds a single reviewed flag and maps it to and from a dictionary under the key "reviewed".
 * ParseBool reads it in, and Serialize writes the raw bool back out.
 */
using System.Collections.Generic;

namespace Sisters
{
[System.Serializable]
public class UserReviewNotice : IDLiteBase
{
    public bool reviewed;

    public UserReviewNotice(bool reviewed)
    {
        this.reviewed = reviewed;
    }

    public UserReviewNotice(Dictionary<string, object> dict)
    {
        reviewed = ParseBool(GetItem(dict, "reviewed"));
    }

    #region Object methods

    public override string ToString()
    {
        return "UserReviewNotice" +
            "(reviewed=" + reviewed +
            ")";
    }

    #endregion

    #region Serialization

    public override Dictionary<string, object> Serialize()
    {
        return new Dictionary<string, object>()
        {
            { "reviewed", reviewed },
        };
    }

    #endregion
}
} // namespace Sisters
