/*
 * Runs once on enable: only objects with a ParticleSystem get render queue 4000 on their own
 * material and every child renderer's material, and the component then disables itself.
 */
using UnityEngine;

public class RenderQueueCtrl : MonoBehaviour {

	private int rQueue = 4000;

	void OnEnable () {
		if (GetComponent<ParticleSystem>() == null) {
			return;
		}


		// Without a renderer or material it disables itself, so no queue is set.
		if (renderer == null  ||  renderer.material == null) {
			enabled = false;
			return;
		}

		renderer.material.renderQueue = rQueue;

		var rs = this.transform.GetComponentsInChildren<Renderer>(true);
		foreach (var r in rs) {
			if (r.material != null)
				r.material.renderQueue = rQueue;
		}

		enabled = false;

	}
}
