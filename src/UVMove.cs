/*
 * Scrolls the material's main texture offset by speed per second of scaled time, unless paused.
 */
using UnityEngine;

public class UVMove : MonoBehaviour {

	public Vector2 speed;
	bool isPause;

	public void Pause() {
		isPause = true;
	}

	public void Resume() {
		isPause = false;
	}

	void Update () {
		if (isPause)
			return;

		renderer.material.mainTextureOffset += speed*Time.deltaTime;
	}
}
