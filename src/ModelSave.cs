/*
 * On pause, starts a remote interior save and keeps the pause coroutine yielding, one frame at a
 * time, until the save callback sets the flag.
 */
using System.Collections;

using Sisters;

using UnityEngine;

public class ModelSave : MonoBehaviour
{
    IEnumerator OnApplicationPause(bool isPause)
    {
        if (isPause)
        {
            var saved = false;
            DataModelImplements.G.interiorServiceRemote.Save(
                () => { saved = true; },
                false
            );

            while (!saved) { yield return 0; }
        }
    }
}
