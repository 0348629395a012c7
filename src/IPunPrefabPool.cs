/*
 * Pool hook that creates a GameObject from a prefab id at a position and rotation, and disposes of
 * it again.
 */
using UnityEngine;

/// <summary>
/// PrefabPoolインタフェース
/// </summary>
public interface IPunPrefabPool
{
    GameObject Instantiate (string prefabId, Vector3 position, Quaternion rotation);
    void Destroy(GameObject gameObject);
}
