/*
 * Extends NGUI's scroll view to work with a UIPanelMod panel. When a UIJITContentBase child
 * exists, the content bounds come from that child's TopLeft and BottomRight points instead of from
 * measured widgets. The cached bounds feed the should-move checks, the scrollbar updates,
 * SetDragAmount and the momentum loop in LateUpdate. Each of these widens the usable area by the
 * panel's discrete padding when that is enabled, and otherwise by the soft-clip softness. The
 * bounds stay cached until mCalculatedBounds is cleared. CachePanelModOrDie must run before
 * mPanelMod is read, and it throws when the panel is not a UIPanelMod.
 */
using UnityEngine;

[RequireComponent(typeof(UIPanelMod))]
[ExecuteInEditMode]
public class UIScrollViewMod : UIScrollView
{
	protected UIPanelMod mPanelMod;
	/// <summary>
	/// Cached content box in this transform's local space, used when a JIT content child is
	/// present.
	/// </summary>
	protected Bounds mVirtualBounds;

	/// <summary>
	/// Set after the first child search. A null result is cached too, so a JIT content child added
	/// later is never picked up.
	/// </summary>
	protected bool				hasSearched;
	protected UIJITContentBase	uiJITContentCache;

	private SpringPanel cachedSpringPanel;

	public override Bounds bounds
	{
		get
		{
			// TopLeft and BottomRight are treated as world points and converted into local space.
			// The box starts with zero size at one corner and then encapsulates the other, so
			// either corner order yields the same box.
			if(uiJITContent != null)
			{
				if (!mCalculatedBounds)
				{
					mCalculatedBounds = true;
					var worldMat = this.transform.worldToLocalMatrix;
					mVirtualBounds = new Bounds(worldMat.MultiplyPoint3x4(uiJITContent.TopLeft), Vector3.zero);
					mVirtualBounds.Encapsulate(worldMat.MultiplyPoint3x4(uiJITContent.BottomRight));
				}
				return mVirtualBounds;
			}
			else
			{
				if (!mCalculatedBounds)
				{
					mCalculatedBounds = true;
					// mTrans is assigned here because SetDragAmount and LateUpdate use it
					// afterwards.
					mTrans = transform;
					mBounds = NGUIMath.CalculateRelativeWidgetBounds(mTrans, mTrans);
				}
				return mBounds;
			}
		}
	}
	protected UIJITContentBase uiJITContent
	{
		get
		{
			if (!hasSearched)
			{
				// The search includes inactive children, and the first match is used.
				UIJITContentBase[] uijITs = GetComponentsInChildren<UIJITContentBase>(true);
				if (uijITs.Length > 0)
				{
					uiJITContentCache = uijITs[0];
				}
				hasSearched = true;
			}
			return uiJITContentCache;
		}
	}

	//------

	/// <summary>
	/// Whether the scroll view can move horizontally (nothing to scroll to if it fits).
	/// </summary>

	public override bool shouldMoveHorizontally
	{
		get
		{
			CachePanelModOrDie();

			// Content size plus padding on both sides, compared with the panel width rounded to
			// whole pixels. For example, content 500 wide with padding 10 gives 520 against a
			// width of 510, a difference of 10, so the result is true.
			float size = bounds.size.x;
			if (mPanelMod.useDiscretePadding)
				size += mPanelMod.discretePadding.x * 2f;
			else if (mPanel.clipping == UIDrawCall.Clipping.SoftClip)
				size += mPanel.clipSoftness.x * 2f;
			
			return Mathf.RoundToInt(size - mPanel.width) > 0;
		}
	}

	/// <summary>
	/// Whether the scroll view can move vertically (nothing to scroll to if it fits).
	/// </summary>

	public override bool shouldMoveVertically
	{
		get
		{
			CachePanelModOrDie();

			float size = bounds.size.y;
			if (mPanelMod.useDiscretePadding)
				size += mPanelMod.discretePadding.y * 2f;
			else if (mPanel.clipping == UIDrawCall.Clipping.SoftClip)
				size += mPanel.clipSoftness.y * 2f;
			
			return Mathf.RoundToInt(size - mPanel.height) > 0;
		}
	}

	/// <summary>
	/// Whether the scroll view will actually be able to drag anywhere.
	/// </summary>

	protected override bool shouldMove
	{
		get
		{
			// When disableDragIfFits is off, dragging is allowed regardless of the bounds.
			if (!disableDragIfFits) return true;

			CachePanelModOrDie();

			if (mPanel == null) mPanel = GetComponent<UIPanel>();
			Vector4 clip = mPanel.finalClipRegion;
			Bounds b = bounds;

			Vector2 offset = Vector2.zero;
			// With any clipping, the inner area is shrunk by the discrete padding if it is
			// enabled, and otherwise by the softness.
			if( mPanel.clipping != UIDrawCall.Clipping.None )
				offset = mPanelMod.useDiscretePadding ? mPanelMod.discretePadding : mPanel.clipSoftness;
			
			// Half of the clip size minus the offset; a zero clip size falls back to the full
			// screen dimension. Example: clip.x 0 and hw 200 with b.min.x at -250 gives -50, which
			// is below -0.001, so the content can move.
			float hw = (clip.z == 0f) ? Screen.width	: clip.z * 0.5f - offset.x;
			float hh = (clip.w == 0f) ? Screen.height	: clip.w * 0.5f - offset.y;

			if (canMoveHorizontally)
			{
				// All of these epsilon values are a hack.  Default epsilon 0.1 wasn't working,
				// because values we're comparing were 959.99 and similar.
				if (b.min.x - clip.x + hw < -0.001f) return true;
				if (b.max.x - clip.x - hw >  0.001f) return true;
			}

			if (canMoveVertically)
			{
				if (b.min.y - clip.y + hh < -0.001f) return true;
				if (b.max.y - clip.y - hh >  0.001f) return true;
			}
			
			return false;
		}
	}
	
	private SpringPanel springPanel
	{
		get
		{
			// If no SpringPanel exists, a disabled one is added, so callers always receive a
			// component.
			SpringPanel sp = cachedSpringPanel ?? (cachedSpringPanel = GetComponent<SpringPanel>());
			if (sp == null)
			{
				cachedSpringPanel = gameObject.AddComponent<SpringPanel>();
				cachedSpringPanel.enabled = false;
			}
			return cachedSpringPanel;
		}
	}

	/// <summary>
	/// Update the values of the associated scroll bars.
	/// </summary>

	public override void UpdateScrollbars (bool recalculateBounds)
	{
		if (mPanel == null)
			return;
		CachePanelModOrDie();

		if (horizontalScrollBar != null || verticalScrollBar != null)
		{
			// Recalculating clears the bounds cache and re-evaluates mShouldMove against the fresh
			// bounds.
			if (recalculateBounds)
			{
				mCalculatedBounds = false;
				mShouldMove = shouldMove;
			}

			Bounds b = bounds;
			Vector2 bmin = b.min;
			Vector2 bmax = b.max;

			if (horizontalScrollBar != null && bmax.x > bmin.x)
			{
				// === THIS SECTION ROUNDS DOWN THE CLIP RECT TO MULTIPLES OF 2 ===
				var uiPanelClip = mPanel.finalClipRegion;

				// Rounds the clip width to a whole number and drops it to an even value, so the
				// half width is whole: 301 becomes 300, giving a half width of 150.
				int value1 = UnityEngine.Mathf.RoundToInt(uiPanelClip.z);
				if((value1 & 0x01) != 0) { --value1; }
				
				var panelHalfWidth = value1 * 0.5f;
				panelHalfWidth = UnityEngine.Mathf.Round(panelHalfWidth);
				// === END SECTION ===

				if(mPanelMod.useDiscretePadding)
					panelHalfWidth -= mPanelMod.discretePadding.x;
				else if (mPanel.clipping == UIDrawCall.Clipping.SoftClip)
					panelHalfWidth -= mPanel.clipSoftness.x;

				Vector2 min = b.min;
				Vector2 max = b.max;

				// min.x becomes how far the content extends past the panel's left edge, and max.x
				// how far it extends past the right edge. Example: content from -400 to 400 with
				// the clip centered at 0 and a half width of 150 gives 250 on each side.
				var boundSize			= max.x - min.x;
				var panelSize			= panelHalfWidth * 2;
				var panelTopLeftPos		= uiPanelClip.x - panelHalfWidth;
				var panelBottomRightPos	= uiPanelClip.x + panelHalfWidth;

				min.x = panelTopLeftPos - min.x;
				max.x -= panelBottomRightPos;

				UpdateScrollbars(horizontalScrollBar, min.x, max.x, boundSize, panelSize, false);
			}

			if (verticalScrollBar != null && bmax.y > bmin.y)
			{
				// === THIS SECTION ROUNDS DOWN THE CLIP RECT TO MULTIPLES OF 2 ===
				var uiPanelClip = mPanel.finalClipRegion;
				
				// Same even rounding as the horizontal case, applied to the clip height.
				int value1 = UnityEngine.Mathf.RoundToInt(uiPanelClip.w);
				if((value1 & 0x01) != 0) { --value1; }
				
				var panelHalfHeight = value1 * 0.5f;
				panelHalfHeight = UnityEngine.Mathf.Round(panelHalfHeight);
				// === END SECTION ===

				if(mPanelMod.useDiscretePadding)
					panelHalfHeight -= mPanelMod.discretePadding.y;
				else if (mPanel.clipping == UIDrawCall.Clipping.SoftClip)
					panelHalfHeight -= mPanel.clipSoftness.y;

				Vector2 min = b.min;
				Vector2 max = b.max;

				var boundSize			= max.y - min.y;
				var panelSize			= panelHalfHeight * 2;
				var panelTopLeftPos		= uiPanelClip.y - panelHalfHeight;
				var panelBottomRightPos	= uiPanelClip.y + panelHalfHeight;

				min.y = panelTopLeftPos - min.y;
				max.y -= panelBottomRightPos;
				// Same overhang calculation as the horizontal case; the final argument is true
				// only for the vertical bar.
				UpdateScrollbars(verticalScrollBar, min.y, max.y, boundSize, panelSize, true);
			}
		}
		else if (recalculateBounds)
		{
			// With no scrollbars, only the bounds cache is invalidated.
			mCalculatedBounds = false;
		}
	}
	
	// Fork of base.SetDragAmount to handle offsetting.
	public override void SetDragAmount (float x, float y, bool updateScrollbars)
	{
		if (mPanel == null)
			mPanel = GetComponent<UIPanel>();

		CachePanelModOrDie();

		// Stops any running spring so it does not fight the position set below.
		DisableSpring();

		Bounds	b		= bounds;
		var		minX	= b.min.x;
		var		minY	= b.min.y;
		var		maxX	= b.max.x;
		var		maxY	= b.max.y;

		// Can't do anything with zero-sized bounds
		if (minX == maxX || minY == maxY)
			return;

		Vector4 clip = mPanel.finalClipRegion;

		float hw	= clip.z * 0.5f;
		float hh	= clip.w * 0.5f;
		// left and right are the clip-center positions at which the panel edges meet the content
		// edges, and padding pushes them outward. Example: content from -400 to 400 with a clip
		// width of 300 gives left -250 and right 250, so x = 0.5 puts the clip center at 0. On the
		// vertical axis, y runs from top to bottom.
		float left	= minX + hw;
		float right	= maxX - hw;
		float bottom= minY + hh;
		float top	= maxY - hh;

		if (mPanelMod.useDiscretePadding)
		{
			Vector2 edgePadding = mPanelMod.discretePadding;
			left	-= edgePadding.x; right += edgePadding.x;
			bottom	-= edgePadding.y; top	+= edgePadding.y;
		}
		else if (mPanel.clipping == UIDrawCall.Clipping.SoftClip)
		{
			left	-= mPanel.clipSoftness.x; right += mPanel.clipSoftness.x;
			bottom	-= mPanel.clipSoftness.y; top	+= mPanel.clipSoftness.y;
		}

		float offsetX = Mathf.Lerp(left, right, x);
		float offsetY = Mathf.Lerp(top, bottom, y);
		
		// The transform moves by the opposite of the clip shift, while clipOffset below follows
		// the shift. Together they keep the clipped area in place while the content slides.
		if (!updateScrollbars)
		{
			Vector3 localPos = mTrans.localPosition;

			if (canMoveHorizontally)
				localPos.x += clip.x - offsetX;
			
			if (canMoveVertically)
				localPos.y += clip.y - offsetY;
			
			mTrans.localPosition = localPos;
		}

		if (canMoveHorizontally) clip.x = offsetX;
		if (canMoveVertically) clip.y = offsetY;

		Vector4 pcr = mPanel.baseClipRegion;
		mPanel.clipOffset = new Vector2(clip.x - pcr.x, clip.y - pcr.y);
		// Bounds are recalculated only when mDragID holds -10, the same value LateUpdate checks
		// before fading the scrollbars.
		if (updateScrollbars) UpdateScrollbars(mDragID == -10);
	}

	protected void CachePanelModOrDie()
	{
		if (mPanelMod == null)
		{
			// On this first call it also forces showScrollBars to WhenDragging, replacing whatever
			// value was set before.
			mPanelMod = mPanel as UIPanelMod;

			// show scroll bars by default, for abstraction :|
			showScrollBars = ShowCondition.WhenDragging;

			if (mPanelMod == null)
				throw new UnityException("need UIPanelMod but could not find one.");
		}
	}

	/// <summary>
	/// Fork of base UIScrollView.MoveRelative that slows the movement down
	/// while the content is dragged past the panel's bounds.
	/// </summary>
	public override void MoveRelative (Vector3 relative)
	{
		if (mPressed)
		{
			// Offset on a per-component basis for smoother movement
			Bounds b = bounds;
			// For single-axis movement, the signed axis component replaces the squared magnitude
			// before the comparison with 0.1. Past that threshold, both the drag and the momentum
			// are cut to 40%.
			Vector3 offset = mPanel.CalculateConstrainOffset(b.min, b.max);
			float sqrMag = offset.sqrMagnitude;

			switch (movement) {
			case Movement.Horizontal:	sqrMag = offset.x;	break;
			case Movement.Vertical:		sqrMag = offset.y;	break;
			}
			
			// Slow down the movement if it can't go farther in the desired direction
			if (sqrMag > 0.1f)
			{
				relative *= 0.4f;
				mMomentum *= 0.4f;
			}
		}
		
		base.MoveRelative (relative);
	}

	// === COPIED FROM BASECLASS UIS.LateUpdate(), hack since not virtual ===
	private void LateUpdate ()
	{
		if (!Application.isPlaying)
			return;

		float delta = RealTime.deltaTime;
		
		// Fade the scroll bars
		if (showScrollBars != ShowCondition.Always)
		{
			if (verticalScrollBar ||
				horizontalScrollBar)
			{
				bool vertical = false;
				bool horizontal = false;
				// Scrollbars fade in at 6 alpha per second and out at 3 per second. With a 0.05 s
				// frame, that is +0.3 or -0.15, clamped to the range 0..1.
				if (showScrollBars != ShowCondition.WhenDragging || mDragID != -10 || mMomentum.magnitude > 0.01f)
				{
					vertical = shouldMoveVertically;
					horizontal = shouldMoveHorizontally;
				}
				
				if (verticalScrollBar)
				{
					float alpha = verticalScrollBar.alpha;
					alpha += vertical ? delta * 6f : -delta * 3f;
					alpha = Mathf.Clamp01(alpha);
					if (verticalScrollBar.alpha != alpha) verticalScrollBar.alpha = alpha;
				}
				
				if (horizontalScrollBar)
				{
					float alpha = horizontalScrollBar.alpha;
					alpha += horizontal ? delta * 6f : -delta * 3f;
					alpha = Mathf.Clamp01(alpha);
					if (horizontalScrollBar.alpha != alpha) horizontalScrollBar.alpha = alpha;
				}
			}
		}
		
		// Dragging is disabled when the bounds don't fit, so we disable it here
		if (!mShouldMove) return;
		
		// Apply momentum
		if (!mPressed)
		{
			SpringPanel sp = springPanel;
			// Scroll-wheel input is turned into momentum along the movement axis with a scale of
			// 0.05, and the scroll value itself springs toward zero.
			if (mMomentum.magnitude > 0.0001f || mScroll != 0f)
			{
				if (sp == null || !sp.enabled)
				{
					if (movement == Movement.Horizontal)
					{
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
					
					mScroll = NGUIMath.SpringLerp(mScroll, 0f, 20f, delta);

					Bounds b = bounds;
					Vector3 offset = mPanel.CalculateConstrainOffset(b.min, b.max);
					float sqrMag = offset.sqrMagnitude;
									
					switch (movement) {
					case Movement.Horizontal:	sqrMag = offset.x;	break;
					case Movement.Vertical:		sqrMag = offset.y;	break;
					}
					
					// Momentum is damped with strength 9 while the content overshoots by more than
					// 0.1 and with strength 2 otherwise, so it dies faster past the edges.
					Vector3 constraintResult = NGUIMath.SpringDampen(ref mMomentum, sqrMag > 0.1f ? 9f : 2f, delta);
					MoveAbsolute(constraintResult);
					
					if (restrictWithinPanel && mPanel.clipping != UIDrawCall.Clipping.None)
					{
						if (NGUITools.GetActive(centerOnChild))
						{
							// A nonzero page threshold stops all motion at once; otherwise the
							// view recenters on a child.
							if (centerOnChild.nextPageThreshold != 0f)
							{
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
					if (onMomentumMove != null) onMomentumMove();
					return;
				}
			}
			// Once momentum and scroll are spent and no spring is running, mShouldMove is cleared.
			// onStoppedMoving therefore fires once, because later frames return early on the
			// mShouldMove check.
			mScroll = 0f;
			mMomentum = Vector3.zero;
			if (sp != null && sp.enabled)
				return;

			mShouldMove = false;
			if (onStoppedMoving != null) onStoppedMoving();
		}
		else
		{
			mScroll = 0f;
            // While pressed, wheel input is discarded and momentum keeps decaying.
            NGUIMath.SpringDampen(ref mMomentum, 9f, delta);
		}
	}

	/// <summary>
	/// Custom function I added because there doesn't appear to be a UIScrollView function
	/// for cancelling scroll momentum...
	/// </summary>
	public void StopScroll()
	{
		// After this, the next LateUpdate sees no motion and ends the movement.
		mScroll = 0;
		mMomentum = new Vector3();
	}

}
