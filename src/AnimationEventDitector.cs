/*
 * Passes the string from each StringEvent animation event on to OnStringEventCheck, if one is set.
 */
using UnityEngine;

public class AnimationEventDitector : MonoBehaviour
{
    public OnStringEvent OnStringEventCheck;

    public delegate void OnStringEvent(string s);

    void StringEvent(string s)
    {
        if (OnStringEventCheck != null) OnStringEventCheck(s);
    }
}
