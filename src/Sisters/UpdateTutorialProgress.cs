/*
 * Holds the tutorial progress value and converts it to and from a string-keyed dictionary under
 * the key "tutorial_progress".
 */
using System.Collections.Generic;

namespace Sisters
{
[System.Serializable]
public class UpdateTutorialProgress : IDLiteBase
{
    public TutorialProgress tutorial_progress;

    public UpdateTutorialProgress(TutorialProgress tutorial_progress)
    {
        this.tutorial_progress = tutorial_progress;
    }

    public UpdateTutorialProgress(Dictionary<string, object> dict)
    {
        // The enum travels as an int. It is read with ParseInt and cast here, and Serialize casts
        // it back to int, so the stored number must match a TutorialProgress value.
        tutorial_progress = (TutorialProgress) ParseInt(GetItem(dict, "tutorial_progress"));
    }

    #region Object methods

    public override string ToString()
    {
        return "UpdateTutorialProgress" +
            "(tutorial_progress=" + tutorial_progress +
            ")";
    }

    #endregion

    #region Serialization

    public override Dictionary<string, object> Serialize()
    {
        return new Dictionary<string, object>()
        {
            { "tutorial_progress", (int) tutorial_progress },
        };
    }

    #endregion
}
} // namespace Sisters
