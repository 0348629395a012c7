/*
 * An empty component that requires a UIPanelMod on the same object.
 */
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent(typeof(UIPanelMod))]
public class UIPanelModGizmo : MonoBehaviour {
}
