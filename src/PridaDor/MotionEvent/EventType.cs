/*
 * Motion event kinds, named like the four IMotionEvent handler methods.
 */
namespace PridaDor.MotionEvent
{
	public enum EventType
	{
		Action,
		Effect,
		Sound,
		ThrowEffect
	}
}
