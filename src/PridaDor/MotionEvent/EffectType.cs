/*
 * Motion event effect kinds; Undefined is 0, so it is the default.
 */
namespace PridaDor.MotionEvent
{
	public enum EffectType
	{
		Undefined,
		Particle,
		Animator
	}
}
