/*
 * A component that supplies the protocol UIJITContentBase reads in Awake.
 */
using UnityEngine;

public abstract class UIJITContentProtocolHolder : MonoBehaviour {
    public abstract JITContentProtocol proto {
        get;
    }
}
