/*
 * Scrolls content by moving its own transform while moving the panel's clip offset the opposite
 * way, and slows movement past the content bounds. LateUpdate fades the scroll bars, turns wheel
 * input into momentum and eases it with springs. It then either defers to center-on-child logic or
 * pulls the content back inside the panel. Movement ends with onStoppedMoving once momentum and
 * wheel input die out, unless an enabled SpringPanel is present.
 */
using UnityEngine;

public class UICircularScrollViewMod : UIScrollViewMod
{
	public override void MoveRelative (Vector3 relative)
	{
		Bounds b = bounds;

		Vector3 constraint;

		// Center-pivoted content in a UIPanelMod uses that panel's own centering offset; every
		// other case uses the standard one.
		if (contentPivot == UIWidget.Pivot.Center && mPanel is UIPanelMod)
			constraint = (mPanel as UIPanelMod).CalcCenterConstrainOffset(b.min, b.max);
		else
			constraint = mPanel.CalculateConstrainOffset(b.min, b.max);
		// Past the bounds by more than 0.1, drag and momentum both drop to 40%, so a 10-unit drag
		// moves 4.
		if (constraint.magnitude > 0.1f)
		{
			relative *= 0.4f;
			mMomentum *= 0.4f;
		}
		
		mTrans.localPosition += relative;
		// The clip offset moves opposite to the transform so the clip area stays in place on
		// screen.
		Vector2 co = mPanel.clipOffset;
		co.x -= relative.x;
		co.y -= relative.y;
		mPanel.clipOffset = co;
		UpdateScrollbars(false);
	}

	void LateUpdate ()
	{
		if (!Application.isPlaying) return;
		float delta = RealTime.deltaTime;

		// Fade the scroll bars
		if (showScrollBars != ShowCondition.Always)
		{
			if (verticalScrollBar || horizontalScrollBar)
			{
				bool vertical = false;
				bool horizontal = false;

				if (showScrollBars != ShowCondition.WhenDragging || mDragID != -10 || mMomentum.magnitude > 0.01f)
				{
					vertical = shouldMoveVertically;
					horizontal = shouldMoveHorizontally;
				}

				if (verticalScrollBar)
				{
					float alpha = verticalScrollBar.alpha;
					// Bars fade in at 6 per second and out at 3, so a full fade takes about 0.17 s
					// in and 0.33 s out.
					alpha += vertical ? delta * 6f : -delta * 3f;
					alpha = Mathf.Clamp01(alpha);

					if (verticalScrollBar.alpha != alpha)
						verticalScrollBar.alpha = alpha;
				}

				if (horizontalScrollBar)
				{
					float alpha = horizontalScrollBar.alpha;
					alpha += horizontal ? delta * 6f : -delta * 3f;
					alpha = Mathf.Clamp01(alpha);

					if (horizontalScrollBar.alpha != alpha)
						horizontalScrollBar.alpha = alpha;
				}
			}
		}

		// No need to continue if we aren't moving
		if (!mShouldMove) return;

		// Drag the object if it's not being dragged
		if (!mPressed)
		{
			// Fade the momentum
			if (mMomentum.magnitude > 0.0001f || mScroll != 0f)
			{
				// Apply the momentum
				if (movement == Movement.Horizontal)
				{
					// Wheel input adds 5% of its value to momentum along the active axes; custom
					// movement scales it per axis.
					mMomentum -= mTrans.TransformDirection(new Vector3(mScroll * 0.05f, 0f, 0f));
				}
				else if (movement == Movement.Vertical)
				{
					mMomentum -= mTrans.TransformDirection(new Vector3(0f, mScroll * 0.05f, 0f));
				}
				else if (movement == Movement.Unrestricted)
				{
					mMomentum -= mTrans.TransformDirection(new Vector3(mScroll * 0.05f, mScroll * 0.05f, 0f));
				}
				else
				{
					mMomentum -= mTrans.TransformDirection(new Vector3(mScroll * customMovement.x * 0.05f, mScroll * customMovement.y * 0.05f, 0f));
				}

				// Move the scroll view
				mScroll = NGUIMath.SpringLerp(mScroll, 0f, 20f, delta);

				Bounds b = bounds;
				Vector3 constraint = mPanel.CalculateConstrainOffset(b.min, b.max);

				// Momentum is damped with strength 9 while the content is outside the bounds and
				// 10 inside.
				Vector3 offset = NGUIMath.SpringDampen(ref mMomentum, constraint.sqrMagnitude > 0.1f ? 9f : 10f, delta);

				MoveAbsolute(offset);

				// Restrict the contents to be within the scroll view's bounds
				if (restrictWithinPanel && mPanel.clipping != UIDrawCall.Clipping.None)
				{
					if (NGUITools.GetActive(centerOnChild))
					{
						// A nonzero page threshold zeroes momentum; otherwise the content
						// recenters on a child.
						if (centerOnChild.nextPageThreshold != 0f)
						{
							// Disable momentum if we're doing centering logic
							mMomentum = Vector3.zero;
							mScroll = 0f;
						}
						else
						{
							centerOnChild.Recenter();
						}
					}
					else
					{
						RestrictWithinBounds(false, canMoveHorizontally, canMoveVertically);
					}
				}

				if (onMomentumMove != null)
					onMomentumMove();
			}
			else
			{
				mScroll = 0f;
				mMomentum = Vector3.zero;

				// If we have a spring on the content, we shouldn't be making any changes
				SpringPanel sp = GetComponent<SpringPanel>();
				// An enabled SpringPanel returns early, leaving mShouldMove set and
				// onStoppedMoving unraised.
				if (sp != null && sp.enabled) return;

				mShouldMove = false;
				if (onStoppedMoving != null)
					onStoppedMoving();
			}
		}
		else
		{
			// While pressed, wheel input is dropped and momentum decays without moving the
			// content.
			mScroll = 0f;

			// Dampen the momentum
			NGUIMath.SpringDampen(ref mMomentum, 9f, delta);
		}
	}
}
