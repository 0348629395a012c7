/*
 * Counts unscaled time, so it still advances while Time.timeScale is zero, until time is reached,
 * then raises OnComplete, removes itself and, if killMe is set, its GameObject.
 */
using UnityEngine;

public class DestroyByTime : MonoBehaviour {

	public float time;
	public event System.Action<GameObject> OnComplete;

	float elapsedTime;
	bool isPause;
	public bool killMe = true;

	public void Pause() {
		isPause = true;
	}

	public void Resume() {
		isPause = false;
	}

	void Start () {
		elapsedTime = 0F;
		isPause = false;
	}

	void Update () {
		if (isPause)
			return;
		elapsedTime += Time.unscaledDeltaTime;
		if (elapsedTime >= time) {
			if (OnComplete != null)
				OnComplete(this.gameObject);
			Destroy(this);
			if (killMe)
				Destroy(this.gameObject);
		}
	}
}
