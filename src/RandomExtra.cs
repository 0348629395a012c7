/*
 * Random points in the XZ plane: the circle value moves its Y into Z, and the sphere value zeroes
 * Y.
 */
using UnityEngine;

public static class RandomExtra {

	public static Vector3 insideUnitCircleXZ {
		get {
			Vector3 r = Random.insideUnitCircle;
			r.z = r.y;
			r.y = 0F;
			return r;
		}
	}

	public static Vector3 insideUnitSphereY0 {
		get {
			Vector3 r = Random.insideUnitSphere;
			r.y = 0F;
			return r;
		}
	}
}
