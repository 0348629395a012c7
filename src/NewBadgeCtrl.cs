/*
 * Starts a blink tween on the sprite when the object is enabled, using the serialized timing and
 * alpha values, and finishes and discards that tween when the object is disabled.
 */
using UnityEngine;

public class NewBadgeCtrl : MonoBehaviour {

	[SerializeField] private UISprite blinkIcon;
	GoTweenChain blinkAnim;

	[SerializeField] private float duration = 0.75f;
	[SerializeField] private float period = 0.25f;
	[SerializeField] private float firstAlpha = 1.0f;
	[SerializeField]private float lastAlpha = 0.25f;

	void OnEnable ()
	{
		if (blinkAnim == null)
			blinkAnim = UIAnimationUtil.BlinkAnimation
				(blinkIcon, duration, period, firstAlpha, lastAlpha);
	}

	void OnDisable()
	{
		if (blinkAnim != null)
		{
			// The tween is completed before it is destroyed. Clearing the field makes the next
			// OnEnable build a fresh tween.
			blinkAnim.complete();
			blinkAnim.destroy();
			blinkAnim = null;
		}
	}
}
