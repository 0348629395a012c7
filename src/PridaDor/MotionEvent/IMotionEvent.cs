/*
 * Receiver of Unity AnimationEvents, with four handlers by event kind plus a MotionEventEnable
 * switch.
 */
using UnityEngine;

namespace PridaDor.MotionEvent
{
	public interface IMotionEvent
	{
		bool MotionEventEnable
		{
			get;
			set;
		}

		void OnAction (AnimationEvent args);

		void OnEffect (AnimationEvent args);

		void OnSound (AnimationEvent args);

		void OnThrowEffect (AnimationEvent args);
	}
}
