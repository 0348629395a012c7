/*
 * Drives SkippedUpdateBehaviour.MasterUpdate once per frame from an active GameObject.
 */
using UnityEngine;

public class SkippedUpdateRunner : MonoBehaviour
{
    void Update()
    {
        SkippedUpdateBehaviour.MasterUpdate();
    }
}
