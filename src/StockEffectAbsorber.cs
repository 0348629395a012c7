/*
 * Each frame, pulls subEffect's particles toward the world point under a named UI object on the
 * ground plane. It finds the target and its UI camera lazily, projects the target's screen
 * position along the main camera's view to height zero, and moves every live particle by an eased
 * or fixed-rate lerp plus a constant-speed step.
 */
using UnityEngine;

public class StockEffectAbsorber : MonoBehaviour {

	public string targetName = "02_FoodButton";
	public ParticleSystem subEffect;
	public float movePower = 4f;
	public float moveFixed = 33f;

	private Vector3 absorberPos = Vector3.zero;
	private ParticleSystem.Particle[] particles;

	private GameObject uiObject;
	private Camera uiCamera;

	public bool useEasing;
	public GoEaseType easeType;
	private float elapsedTime;

	void Start () {
		// A placeholder target 100 units above until the UI object is found in Update.
		absorberPos = transform.position + Vector3.up * 100f;
		// The buffer is sized once to maxParticles, so GetParticles fills at most that many.
		particles = new ParticleSystem.Particle[subEffect.maxParticles];
	}

	void Update () {
		if (uiObject == null) {
			uiObject = GameObject.Find (targetName);
			if (uiObject == null) {
				return;
			}
 			uiCamera = NGUITools.FindCameraForLayer (uiObject.layer);
		}
		
		var cam = Camera.main;
		// forward.y is clamped away from zero to at least 0.01 in magnitude so the division below
		// never divides by zero.
		var frwd = cam.transform.forward.y;
		
		if (frwd > 0) {
			frwd = frwd < 0.01f ? 0.01f : frwd;
		} else {
			frwd = frwd > -0.01f ? -0.01f : frwd;
		}
		
		// The distance along the view to height zero: a camera at y=10 with forward.y=-0.5 gives
		// len 20.
		var len = -cam.transform.position.y / frwd;
		var ts3 = uiCamera.WorldToScreenPoint (uiObject.transform.position);
		ts3.z = len;
		// That distance becomes the screen point's depth, so the target lands where the UI object
		// appears on the ground plane.
		absorberPos = cam.ScreenToWorldPoint(ts3);

		int np = subEffect.GetParticles(particles);
		for (var i=0; i<np; i++) { 

			if(useEasing) {
				// The lerp fraction is deltaTime times the eased value at elapsedTime, which moves
				// from 0 toward movePower over one second.
				particles[i].position = Vector3.Lerp(particles[i].position, absorberPos,
				                                     Time.deltaTime * GoTweenUtils.easeFunctionForType(easeType, null)(elapsedTime, 0f,movePower, 1f));
			} else {
				particles[i].position = Vector3.Lerp(particles[i].position, absorberPos, Time.deltaTime * movePower);
			}

			// A constant-speed step of moveFixed units per second added after the lerp, so
			// particles still close in when the lerp fraction is small.
			particles[i].position += (absorberPos - particles[i].position).normalized * Time.deltaTime * moveFixed;
		}
		// elapsedTime advances once per frame, not once per particle.
		if(useEasing) {
			elapsedTime += Time.deltaTime;
		}
		// Only the first np particles are written back, leaving the count unchanged.
		subEffect.SetParticles(particles, np);
	}

	void OnDrawGizmos() {
		Gizmos.color = Color.red;
		Gizmos.DrawWireSphere(absorberPos, 5f);
	}
}
