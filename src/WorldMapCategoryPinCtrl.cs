/*
 * Drives one world map pin for a campaign category. Setup writes the category ID to the label and
 * sets the button brightness from the unlock flag. It hides the whole widget when the category is
 * locked, and shows the completion icon when the category is completed. A press either selects and
 * focuses an unlocked category or plays an alert. The state overrides restart a looping rotation
 * of the completion background and, where flagged, a blink. Every running tween is kept in one
 * list, so each state change completes and destroys the previous tweens before it adds new ones.
 */
using System.Collections.Generic;

using DataModel;
using UnityEngine;

public class WorldMapCategoryPinCtrl : WorldMapOverlayPartBaseCtrl
{
	private static readonly Vector3 BgStartScale = Vector3.one;
	private static readonly Vector3 EndScale = new Vector3(1.7f, 1.7f, 1f);
	private const float BgStartAlpha = 1f;
	private const float BgEndAlpha = 0.55f;

	[SerializeField]
	private UIButtonAOE categoryButton;
	[SerializeField]
	private GameObject perfectIcon;
	[SerializeField]
	private UISprite bgPerfect;

	/// <summary>
	/// Created lazily by AddTween; holds the tweens that ResetTween must complete and destroy
	/// before a state change adds new ones.
	/// </summary>
	private IList<AbstractGoTween> tweens;

	/// <summary>
	/// Null when Data is not an ICampaignCategory; every member below dereferences it unchecked, so
	/// Setup must receive a campaign category.
	/// </summary>
	private ICampaignCategory categoryData { get { return this.Data as ICampaignCategory; } }

	public override void Setup(IWorldMapPin info, WorldMapPinCtrl pinCtrl, WorldMapCtrl mapCtrl, WorldMapListCtrl listCtrl, bool isFirstAnim = true)
	{
		base.Setup(info, pinCtrl, mapCtrl, listCtrl, isFirstAnim);

		this.Label.text = this.categoryData.CampaignCategoryID.ToString();

		this.categoryButton.SetBrightnessImmediate(this.categoryData.IsUnlocked);
		this.perfectIcon.SetActive(this.categoryData.IsCompleted);
		// A locked category's pin still exists but is fully transparent.
		this.Widget.alpha = this.categoryData.IsUnlocked ? 1f : 0f;
	}

	public void OnPinClick(bool isPress)
	{
		// Reacts only to the press (isPress true), not the release, and only while this map is the
		// current world map.
		if (!isPress || !this.IsCurrentWorldMap)
		{
			return;
		}

		this.OnPress();

		// Order for an unlocked category: close the list, select the matching list cell, move the
		// map to the category, then select its pin.
		if (this.categoryData.IsUnlocked)
		{
			SoundManager.Instance.PlaySE("Play_UI_DECIDE");
			this.listCtrl.Close();
			this.listCtrl.SelectCell(this.categoryData);
			this.mapCtrl.Move(this.categoryData, 0f, false);
			this.pinCtrl.SelectPin(this.categoryData, false);
		}
		else
		{
			SoundManager.Instance.PlaySE("Play_UI_ALERT");
            // A locked category still gets its pin selected, but only when pinCtrl is set; the
            // unlocked branch does not check it.
            if (null != this.pinCtrl)
            {
                this.pinCtrl.SelectPin(this.categoryData, false);
            }
		}
	}

	public override void SetCurrentState()
	{
		// Locked categories keep their state entirely, and the base class is not called.
		if (!this.categoryData.IsUnlocked)
		{
			return;
		}
		base.SetCurrentState();
		// Completing the old tweens first keeps the rotation from being stacked on repeated calls.
		this.ResetTween();
		if (this.categoryData.IsCompleted)
		{
			this.bgPerfect.gameObject.SetActive(true);
			this.AddTween(this.SetRotateAnimation());
		}
		else
		{
			this.bgPerfect.gameObject.SetActive(false);
		}
	}

	public override void SetNotCurrentState()
	{
		if (!this.categoryData.IsUnlocked)
		{
			return;
		}
		base.SetNotCurrentState();

		// Blinking is skipped while the async battle tutorial runs.
		if (this.categoryData.IsBlinking && !Model.Instance.D.BattleService.IsAsyncBattleTutorial)
		{
			this.StartBlinkAnim();
		}

		this.ResetTween();
		if (this.categoryData.IsCompleted)
		{
			this.bgPerfect.gameObject.SetActive(true);
			this.AddTween(this.SetRotateAnimation());
		}
		else
		{
			this.bgPerfect.gameObject.SetActive(false);
		}
	}

	public override void ResetState()
	{
		// Unlike the two state setters above, this runs for locked categories too.
		base.ResetState();

		if (this.categoryData.IsBlinking && !Model.Instance.D.BattleService.IsAsyncBattleTutorial)
		{
			this.StartBlinkAnim();
		}

		this.ResetTween();
		if (this.categoryData.IsCompleted)
		{
			this.bgPerfect.gameObject.SetActive(true);
			this.AddTween(this.SetRotateAnimation());
		}
		else
		{
			this.bgPerfect.gameObject.SetActive(false);
		}
	}

	public override void ResetAnim()
	{
		base.ResetAnim();

		// Returns the background to zero rotation and full alpha and stops the tweens, but leaves
		// bgPerfect active or inactive as it was.
		this.bgPerfect.transform.localRotation = Quaternion.Euler(Vector3.zero);
		this.bgPerfect.alpha = BgStartAlpha;

		this.ResetTween();
	}

	private AbstractGoTween SetRotateAnimation()
	{
		// Seconds per frame at the target rate; at 60 fps this is 1/60 s, so the rotation starts
		// after 1/60 s and each turn lasts 300 frames, 5 s.
		var fps = 1f / Application.targetFrameRate;
		var flow = new GoTweenFlow(
			new GoTweenCollectionConfig()
			.setIterations(-1)
			.setId(UIAnimationUtil.AnimationId));
		flow.autoRemoveOnComplete = true;
		// Rotating to -360 on z gives one full turn per iteration.
		flow.insert(fps, UIAnimationUtil.RotationTo(this.bgPerfect,
			new Vector3(0, 0, -360),
			fps * 300));
		flow.play();
		return flow;
	}

	private void AddTween(AbstractGoTween tween)
	{
		if (tween == null)
		{
			return;
		}
		if (this.tweens == null)
		{
			this.tweens = new List<AbstractGoTween>();
		}
		this.tweens.Add(tween);
	}

	private void ResetTween()
	{
		if (this.tweens == null || this.tweens.Count == 0)
		{
			return;
		}
		// Each tween is completed and then destroyed, and the list is emptied so the next call
		// returns early until AddTween runs.
		var tweensCount = this.tweens.Count;
		for (var i = 0; i < tweensCount; i++)
		{
			this.tweens[i].complete();
			this.tweens[i].destroy();
		}
		this.tweens.Clear();
	}
}
