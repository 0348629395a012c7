/*
 * One selectable node of the technology tree, on top of TechnologyTreeCellBase. Clicks and presses
 * are forwarded to owner-supplied delegates along with the cell and its technology. Selected and
 * Unselected drive a single GoKit tween that scales the background and fades the highlight.
 * Dispose and HideObject return the cell to a neutral, hidden state so it can be reused.
 */
using UnityEngine;
using System;
using Sisters;
using DataModel;
using Daughters;

/// <summary>
/// An empty path keeps the component out of Unity's Add Component menu.
/// </summary>
[AddComponentMenu("")]
public class TechnologyTreeCell : TechnologyTreeCellBase {

	/// <summary>
	/// Arguments are the cell, its background transform as a centre point and the cell's
	/// technology.
	/// </summary>
	public Action<TechnologyTreeCell, Transform, ITechnology> OnClickAction;
	public Action<TechnologyTreeCell, bool> OnPressAction;

	[SerializeField] protected BoxCollider cellArea;
	[SerializeField] protected UISprite backgroundSprite;
	[SerializeField] protected UISprite disableSprite;
	[SerializeField] protected UISprite selectedLight;
	
	protected GoTween selectCellAnim = null;

	protected readonly float SelectedAnimDuration = 0.35f;
	/// <summary>
	/// Background scale while selected. The tween moves between this and Vector3.one.
	/// </summary>
	protected readonly Vector3 CellSelectedScale = new Vector3(1.25f, 1.25f, 1f);
	
	private bool isSelected = false;
	public bool IsSelected {
		get { return isSelected; }
	}
	
	public Transform CenterObject { get { return backgroundSprite.transform; } }

	public void Selected() {
		CellClickAnim(true);
	}

	public void Unselected() {
		CellClickAnim(false);
	}

	public void OnCellClick() {
		// Clicks are ignored until the base has data with a technology and an owner has set the
		// handler.
		if (info == null || info.Technology == null || OnClickAction == null) {
			return;
		}
	
		OnClickAction(this, CenterObject, info.Technology);
	}

	/// <summary>
	/// Handlers are dropped first so the cleanup raises no events. A deselect tween started by
	/// CellClickAnim(false) is then finished and removed before the base disposes.
	/// </summary>
	public override void Dispose() {
		OnClickAction = null;
		OnPressAction = null;
		
		CellClickAnim(false);
		
		if (selectCellAnim != null) {
			selectCellAnim.complete();
			selectCellAnim.destroy();
			Go.removeTween(selectCellAnim);
			selectCellAnim = null;
		}
		
		base.Dispose();
	}
	
	protected override void HideObject() {
		base.HideObject();

		// A zero-size collider leaves the hidden cell with no hit area.
		cellArea.size = Vector3.zero;
		
		// Resets the scale so a later show does not start enlarged.
		backgroundSprite.transform.localScale = Vector3.one;
		backgroundSprite.gameObject.SetActive(false);
		
		selectedLight.gameObject.SetActive(false);
		disableSprite.gameObject.SetActive(false);
	}

	protected virtual void CellClickAnim(bool select) {
		// Repeating the current state is a no-op, so calling Selected twice starts only one tween.
		if (select == isSelected) {
			return;
		}
		isSelected = select;
		
		// Any running tween is completed and removed before the new one starts, so two tweens
		// never drive the same transform.
		if (selectCellAnim != null) {
			selectCellAnim.complete();
			selectCellAnim.destroy();
			Go.removeTween(selectCellAnim);
			selectCellAnim = null;
		}

		GoTweenConfig config;
		
		if (select) {
			// The start values are set explicitly, so the animation always begins from the fully
			// unselected look, even if a tween was cut short.
			backgroundSprite.transform.localScale = Vector3.one;
			
			selectedLight.alpha = 0f;
			selectedLight.gameObject.SetActive(true);
			
			config = new GoTweenConfig()
				.scale(CellSelectedScale)
				.onUpdate((AbstractGoTween tw) => {
					// The light fades linearly with elapsed time, while the scale follows the
					// QuartOut ease.
					selectedLight.alpha = Mathf.Lerp(0f, 1f, tw.totalElapsedTime / tw.totalDuration);
				})
				.onComplete((AbstractGoTween tw) => {
					selectedLight.alpha = 1f;
				});
		} else {
			// The reverse path starts from the full selected look and ends with the light hidden.
			backgroundSprite.transform.localScale = CellSelectedScale;
			
			selectedLight.alpha = 1f;
			
			config = new GoTweenConfig()
				.scale(Vector3.one)
				.onUpdate((AbstractGoTween tw) => {
					selectedLight.alpha = Mathf.Lerp(1f, 0f, tw.totalElapsedTime / tw.totalDuration);
				})
				.onComplete((AbstractGoTween tw) => {
					selectedLight.alpha = 0f;
					selectedLight.gameObject.SetActive(false);
				});
		}
		
		config.easeType = GoEaseType.QuartOut;
		selectCellAnim = Go.to(backgroundSprite.transform, SelectedAnimDuration, config);
	}

	/// <summary>
	/// Forwards the press state to OnPressAction when one is set.
	/// </summary>
	private void OnPress(bool isPress) {
		if (OnPressAction == null) {
			return;
		}
		
		OnPressAction(this, isPress);
	}

}
