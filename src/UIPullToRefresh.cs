/*
 * Watches a UIScrollView for the end of a drag and, when the content has been pulled past its edge
 * by at least margin, asks onPull whether to refresh in that direction. If onPull returns true,
 * scrolling is frozen and setKurukuruActive is called with true. OnWillRefreshList turns it back
 * off and re-enables the scroll view, so it must follow any accepted pull.
 */
using UnityEngine;

public class UIPullToRefresh : MonoBehaviour {
	public enum Direction {
		None,
		Forward,
		Back
	}

	public delegate bool OnPullToRefresh(Direction dir);
	public delegate void SetKurukuruActive(bool active, Direction dir);

	public OnPullToRefresh onPull;
	public SetKurukuruActive setKurukuruActive;

	UIScrollView mScroll;
	
	[SerializeField, Range(0, 2000)]
	float margin = 35.0F;

	void Awake() {
		mScroll = GetComponent<UIScrollView>();
		mScroll.onDragFinished += OnDragFinished;
	}

	void OnDragFinished() {
		var b = mScroll.bounds;

		// bounds
		if(b.min.x == b.max.x ||
		   b.min.y == b.max.y) {
			// Zero-width or zero-height bounds mean there is nothing to measure, so no refresh
			// starts.
			return;
		}

		// The offset is how far the content must move to fit back inside the panel, so pulling
		// past the start or end shows up as its sign.
		var offset = mScroll.panel.CalculateConstrainOffset(b.min, b.max);
		if(mScroll.canMoveHorizontally) {
			if(offset.x <= -margin) {
				StartRefreshSequence(Direction.Back);
			}else if(margin <= offset.x) {
				StartRefreshSequence(Direction.Forward);
			}
		}else if(mScroll.canMoveVertically) {
			if(margin <= offset.y) {
				StartRefreshSequence(Direction.Back);
			}else if(offset.y <= -margin) {
				StartRefreshSequence(Direction.Forward);
			}
		}
	}

	void StartRefreshSequence(Direction d) {
		if(onPull != null && onPull.Invoke(d)) {
			// 次のリストが落ち着く前に別次元ドラッグしたら戻らなくなるため止める
			mScroll.currentMomentum = Vector3.zero;
			mScroll.DisableSpring();
			mScroll.enabled = false;

			if(setKurukuruActive != null) {
				setKurukuruActive(true, d);
			}
		}
	}

	public void OnWillRefreshList() {
		// 何らかの要因で未処理であれば、非アクティブにする
		if(setKurukuruActive != null) {
			setKurukuruActive(false, Direction.Forward);
		}
		mScroll.enabled = true;
	}
}
