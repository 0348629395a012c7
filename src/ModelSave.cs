using System.Collections;

using Sisters;

using UnityEngine;

public class ModelSave : MonoBehaviour
{
    /// <summary>
    /// Unity runs OnApplicationPause as a coroutine only with an IEnumerator return type, so with
    /// IEnumerable this body is not waited on by Unity.
    /// </summary>
    IEnumerable OnApplicationPause(bool isPause)
    {
        if (isPause)
        {
            var saved = false;
            DataModelImplements.G.interiorServiceRemote.Save(
                () => { saved = true; },
                false
            );

            // Waits one frame at a time until the save callback fires; there is no timeout.
            while (!saved) { yield return 0; }
        }
    }
}
