/*
 * Replaces UISpriteAnimation's Update so frames advance on a fixed interval of 1/FPS measured in
 * real time. That interval is computed once, on the first active frame, so later FPS changes are
 * not picked up.
 */
using System;
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent(typeof(UISprite))]
public class UISpriteAnimationExtend : UISpriteAnimation
{
	float targetRate = -1f;

	protected override void Update ()
	{
		if (mActive && mSpriteNames.Count > 1 && Application.isPlaying && mFPS > 0)
		{
			mDelta += RealTime.deltaTime;

			if (targetRate < 0f)
			{
				targetRate = 1f / mFPS;
			}

			if (targetRate < mDelta)
			{
				mDelta = mDelta - targetRate;

				// If two or more intervals remain after stepping one frame, the backlog is dropped
				// instead of caught up. Example: a rate of 0.1 and an accumulated 0.35 leaves
				// 0.25; since 0.15 is at least 0.1, the accumulator resets to zero.
				if(mDelta - targetRate >= targetRate)
				{
					mDelta = 0f;
				}
				
				if (++mIndex >= mSpriteNames.Count)
				{
					mIndex = 0;
					// A non-looping animation stops here with the index back at 0, without showing
					// that frame.
					mActive = mLoop;
				}
				
				if (mActive)
				{
					mSprite.spriteName = mSpriteNames[mIndex];
				
					if (mSnap) mSprite.MakePixelPerfect();
				}
			}
		}
	}
}
