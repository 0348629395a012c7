/*
 * Gives one interface over a GameObject that carries either an NGUI UIScrollView or a
 * UICircularScrollview, for child counting, centering and finished-event callbacks. Initialize
 * must run first: it picks the scroll component, subscribes to its events and wraps the target's
 * single child as the container. The private handlers forward those events to the public
 * onDragFinished and onCenterFinished actions.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ListWrapper : IDisposable
{
	UIScrollView ngui;
	UICenterOnChild nguiCenterOn;
	UICircularScrollview circular;
	GameObject list;
	ContainerWrapper container = new ContainerWrapper();
	public Action onDragFinished;
	public Action onCenterFinished;

	public int ChildCount { get { return Utility.GetChildrenCount(container.transform, false); } }
	/// <summary>
	/// Returns null instead of a wrapper that is not ready to use.
	/// </summary>
	public ContainerWrapper Container { get { return container != null && container.isValid ? container : null; } }
	public int CenterIndex {
		get {
			if(ngui != null) {
				// With NGUI the index is worked out from the scroll position against the
				// container's children; the circular view reports it directly.
				return NGUIToolsAOE.CalculateScrollViewCurrentIndex(ngui, container.transform);
			} else {
				return circular.Range.center;
			}
		}
	}

	public bool isValid { get { return container.isValid && (ngui != null || circular != null); } }

	public void Dispose()
	{
		if(ngui != null) {
			ngui.onDragFinished -= OnDragFinished;
		} else if(circular != null) {
			circular.OnDragFinished -= OnDragFinished;
		}
	}

	public void CenterOn(int target)
	{
		if(ngui != null && target < container.transform.childCount) {
			// Finds the target-th child of the container and asks the centering component to bring
			// that transform to the middle.
			List<Transform> children = Utility.GetChildren(container.transform, false);
			Transform item = children[target];
			nguiCenterOn.CenterOn(item);
		} else {
			circular.CenterOn(target);
		}
	}

	public void Recenter()
	{
		// A UIScrollView without a UICenterOnChild has nothing to recenter, so this does nothing.
		if(nguiCenterOn != null) {
			nguiCenterOn.Recenter();
		} else if(circular != null) {
			circular.Recenter();
		}
	}

	public void ResetPosition()
	{
		// Only NGUI views are reset; the circular view has no counterpart here.
		if(ngui != null) {
			ngui.ResetPosition();
		}
	}

	public void Initialize(GameObject target)
	{
		// NGUI is checked first, so a target carrying both components is treated as NGUI.
		ngui = target.GetComponent<UIScrollView>();
		if(ngui != null) {
			ngui.onDragFinished += OnDragFinished;

			UICenterOnChild[] centeChildren = ngui.GetComponentsInChildren<UICenterOnChild>();
			// Zero UICenterOnChild components is allowed and leaves centering off.
			if(centeChildren.Length > 1) {
				throw new UnityException("More than one UICenterOnChild found");
			} else if(centeChildren.Length == 1) {
				nguiCenterOn = centeChildren[0];
				nguiCenterOn.springStrength = 6f;
				nguiCenterOn.nextPageThreshold = 20f;
				nguiCenterOn.onFinished += OnCenterFinished;
				// Momentum is only raised when the scroll view is the UIScrollViewMod subclass.
				if(ngui as UIScrollViewMod) ngui.momentumAmount = 35;
			}
		} else {
			circular = target.GetComponent<UICircularScrollview>();
			if(circular != null) {
				circular.OnDragFinished += OnDragFinished;
				circular.OnCenterFinished += OnCenterFinished;
			}
		}

		if(ngui == null && circular == null) {
			throw new UnityException("No UIScrollview or UICircularScrollview found");
		}

		// The single child becomes the container.
		if(target.transform.childCount != 1) {
			throw new UnityException("ContainerWrapper target can only have one child, a container");
		}

		// Replaces the placeholder created by the field initializer.
		container = new ContainerWrapper();
		container.Initialize(target.transform.GetChild(0));
	}

	void OnDragFinished()
	{
		// With no subscriber the event is ignored.
		if(onDragFinished != null) {
			onDragFinished();
		}
	}

	void OnCenterFinished()
	{
		if(onCenterFinished != null) {
			onCenterFinished();
		}
	}
}
