/*
 * Shows the current guide objective as an animated banner built from NGUI widgets and GoKit tween
 * flows. Show returns early until the tutorial is clear, fetches an objective when none is held or
 * the static IsAnim flag is set, then either plays the intro flow or jumps straight to the resting
 * pose. When the intro finishes it hands over to a repeating reflection sweep, while a separate
 * repeating icon pulse runs beside it. Hide fades the root out, deactivates the object and drops
 * the objective. The two slots of currentTweens keep the sweep or fade in slot 0 and the icon
 * pulse in slot 1, so the two can be stopped on their own.
 */
using UnityEngine;
using System;
using DataModel;

public class GuideObjectiveEffect : MonoBehaviour
{
	private const float ref1Alpha = 0.745f;
	private const float ref2Alpha = 0.302f;
	private const float iconStartAlpha = 1f;
	private const float iconEndAlpha = 0.55f;

	[SerializeField]
	private UIWidget widRoot;
	[SerializeField]
	private UIWidget widTitleRoot;
	[SerializeField]
	private UILabel labelTitle;
	[SerializeField]
	private UIWidget widMissionRoot;
	[SerializeField]
	private UITexture txReflection1;
	[SerializeField]
	private UITexture txReflection2;
	[SerializeField]
	private UISprite spIcon;

	/// <summary>
	/// Objective shown on the banner. Null makes the next Show fetch a fresh one, and Close sets it
	/// back to null.
	/// </summary>
	private IPersonObjective currentObjective = null;
	/// <summary>
	/// Static, so every instance shares it. True makes the next Show fetch an objective and play
	/// the intro. Show sets it to false after any call that fetched, so later calls use the
	/// no-animation path unless other code sets it back to true.
	/// </summary>
	static public bool IsAnim = true;

	/// <summary>
	/// Two tween slots: 0 holds the intro, the sweep loop or the fade, and 1 holds the icon pulse.
	/// AddTween creates the array lazily, and ClearTween() sets it back to null.
	/// </summary>
	AbstractGoTween[] currentTweens;
	
	/// <summary>
	/// Middle waypoint of the first reflection. The two-argument constructor leaves z at 0.
	/// </summary>
	private Vector3 ref1MidPos = new Vector3(-24.71259f, 2f);
	private Vector3 ref2MidPos = new Vector3(0.21f, 1f, 1f);
	
	private static readonly Vector3 ref1StartScale = Vector3.one;
	private static readonly Vector3 ref1MidScale = new Vector3(6.1f, 1f, 1f);
	private static readonly Vector3 ref1EndScale = new Vector3(1.1f, 1f, 1f);
	
	private static readonly Vector3 ref2StartScale = Vector3.one;
	private static readonly Vector3 ref2MidScale = new Vector3(5.42f, 1f, 1f);
	private static readonly Vector3 ref2EndScale = new Vector3(0.21f, 1f, 1f);
	
	private static readonly Vector3 iconStartScale = Vector3.one;
	private static readonly Vector3 iconEndScale = new Vector3(1.2f, 1.2f, 1f);

	/// <summary>
	/// Computed on each read from the title width, so the sweep follows the title's current size.
	/// The &gt;&gt; 1 halves the int width with truncation: a width of 400 gives x = -200 + 70.77 =
	/// -129.23 here and 200 - 28.4 = 171.6 for the end point, and 401 gives the same values.
	/// </summary>
	private Vector3 ref1StartPos { get { return new Vector3(-(widTitleRoot.width >> 1) + 70.77f, 2f); } }
	private Vector3 ref1EndPos { get { return new Vector3((widTitleRoot.width >> 1) - 28.4f, 2f); } }
	
	private Vector3 ref2StartPos { get { return new Vector3(-(widTitleRoot.width >> 1) + 70.77f, 2f); } }
	/// <summary>
	/// The second reflection starts where the first starts but stops sooner. With width 400 it ends
	/// at x = 200 - 41.18 = 158.82.
	/// </summary>
	private Vector3 ref2EndPos { get { return new Vector3((widTitleRoot.width >> 1) - 41.18f, 2f); } }

	public void Show()
	{
		// Until the tutorial is clear the call leaves the banner, the objective and IsAnim
		// unchanged.
		if (!Model.Instance.D.PlayerService.IsTutorialClear)
			return;

		bool isFirst = false;

		if (currentObjective == null || IsAnim)
		{
			// Set reads Name from the result straight away, so this call is expected to return an
			// objective.
			currentObjective =  Model.Instance.D.ObjectiveService.GetAvailableGuideObject();
			Set(currentObjective);

			isFirst = true;
		}

		// IsAnim still holds its value from before this call, so the fetch above and the choice of
		// animation are made from the same flag.
		if (!IsAnim)
		{
			InitNoneAnimation();
		}
		else
		{
			Open();
		}

		// IsAnim is only cleared when this call fetched an objective. Calls that reuse an existing
		// objective leave the flag alone.
		if (isFirst)
		{
			IsAnim = false;
		}
	}
	
	public void Hide()
	{
		// Close starts the fade and clears currentObjective at once, before the fade has finished.
		Close();
		if (GuideObjectiveUI.Instance != null || GuideObjectiveUI.IsShow)
		{
			GuideObjectiveUI.Instance.EndSequence();
		}
	}

	public void OnGuidObjectiveClick()
	{
		// A click does nothing when no objective is held or when the held objective is not a
		// guide.
		if (currentObjective == null || !currentObjective.IsGuide) return;
		GuideObjectiveUI.Show(currentObjective);
	}

	private void Set(IPersonObjective objective)
	{
		currentObjective = objective;
		labelTitle.text = objective.Name;
	}

	#region Animation
	/// <summary>
	/// Puts the banner in its final resting pose without an intro. ClearTween() drops the whole
	/// slot array, so the later AddTween calls build a fresh one.
	/// </summary>
	private void InitNoneAnimation()
	{
		ClearTween();

		gameObject.SetActive(true);
		labelTitle.gameObject.SetActive(true);
		spIcon.alpha = 1f;
		spIcon.transform.localScale = iconStartScale;

		// Starts the sweep loop in slot 0, then the icon pulse goes into slot 1.
		InitLoopAnimation();
		AddTween(SetLoopIconAnimation(), 1);
	}

	private void Open()
	{
		// The start pose has to be set before the flow is built, because the flow tweens from
		// these values.
		InitAnimation();
		// When this intro flow completes, its onComplete runs InitLoopAnimation, which puts the
		// sweep loop in slot 0 in its place.
		AddTween(SetAnimation(), 0);
		AddTween(SetLoopIconAnimation(), 1);
	}

	private void Close(Action callback = null)
	{
		InitEndAnimation();
		AddTween(SetEndAnimation(callback), 0);
		currentObjective = null;
	}
	
	/// <summary>
	/// Sets the pose the intro grows out of. The title is squashed to 0.16 in x, the mission root
	/// to 0 in y, and the label is hidden at alpha 0.1 so it can fade up after it is shown.
	/// </summary>
	private void InitAnimation()
	{
		ClearTween();
		
		gameObject.SetActive(true);
		widRoot.alpha = 1f;
		widTitleRoot.cachedTransform.localScale = new Vector3(0.16f, 1f, 1f);
		widMissionRoot.cachedTransform.localScale = new Vector3(1f, 0f, 1f);
		labelTitle.alpha = 0.1f;
		labelTitle.gameObject.SetActive(false);

		txReflection1.gameObject.SetActive(true);
		txReflection2.gameObject.SetActive(true);
		txReflection1.alpha = 0f;
		txReflection2.alpha = 0f;
		txReflection1.transform.localPosition = ref1StartPos;
		txReflection2.transform.localPosition = ref2StartPos;

		spIcon.alpha = 1f;
		spIcon.transform.localScale = iconStartScale;
	}
	
	private AbstractGoTween SetAnimation()
	{
		// Timings are counted in frames: p is seconds per frame at the target rate. At a target of
		// 60, p * 10 is about 0.167 s.
		float p = 1f / Application.targetFrameRate;
		//Flow
		GoTweenFlow flow = new GoTweenFlow(new GoTweenCollectionConfig().setId(UIAnimationUtil.AnimationId).onComplete(
			(c) =>
			{
				InitLoopAnimation();
			}));
		flow.autoRemoveOnComplete = true;
		
		// Timeline in frames: the title scales to full over 0 to 10, the mission root over 7 to
		// 10, the label fades in over 12 to 16, and the reflections sweep from 24.
		flow.insert(0f,
		            UIAnimationUtil.ScaleTo(widTitleRoot,
		                                    Vector3.one,
		                                    p * 10f,
		                                    0f,
		                                    GoEaseType.BackEaseOut));
		flow.insert(p * 7,
		            UIAnimationUtil.ScaleTo(widMissionRoot,
		                                    Vector3.one,
		                                    p * 3,
		                                    0f,
		                                    GoEaseType.BackEaseOut,
		                                    () =>
		            {
						// The label is only activated when the mission root finishes scaling at
						// frame 10, two frames before its fade-in starts.
						labelTitle.gameObject.SetActive(true);
		            }));
		flow.insert(p * 12f,
		            UIAnimationUtil.AlphaTo(labelTitle,
		                                    1f,
		                                    p * 4,
		                                    0f,
		                                    GoEaseType.Linear));
		
		//ref 1/2 effect
		float frame = p * 24;
		flow.insert(frame,
		            UIAnimationUtil.ScaleFromTo(txReflection1,
		                                        ref1StartScale,
		                                        ref1MidScale,
		                                        p * 5,
		                                        0f,
		                                        GoEaseType.Linear));
		flow.insert(frame,
		            UIAnimationUtil.AlphaFromTo(txReflection1,
		                                        0f,
		                                        0.745f,
		                                        p * 5,
		                                        0f,
		                                        GoEaseType.Linear));
		flow.insert(frame,
		            UIAnimationUtil.PositionFromTo(txReflection1,
		                                           ref1StartPos,
		                                           ref1MidPos,
		                                           p * 5,
		                                           0f,
		                                           GoEaseType.Linear));
		
		// The out phase starts on the frame the in phase ends and begins from the mid values, so
		// scale, alpha and position carry on without a jump.
		flow.insert(frame + p * 5,
		            UIAnimationUtil.ScaleFromTo(txReflection1,
		                                        ref1MidScale,
		                                        ref1EndScale,
		                                        p * 4,
		                                        0f,
		                                        GoEaseType.Linear));
		flow.insert(frame + p * 5,
		            UIAnimationUtil.AlphaFromTo(txReflection1,
		                                        0.745f,
		                                        0f,
		                                        p * 4,
		                                        0f,
		                                        GoEaseType.Linear));
		flow.insert(frame + p * 5,
		            UIAnimationUtil.PositionFromTo(txReflection1,
		                                           ref1MidPos,
		                                           ref1EndPos,
		                                           p * 4,
		                                           0f,
		                                           GoEaseType.Linear));
		
		flow.insert(frame,
		            UIAnimationUtil.ScaleFromTo(txReflection2,
		                                        ref2StartScale,
		                                        ref2MidScale,
		                                        p * 8,
		                                        0f,
		                                        GoEaseType.Linear));
		flow.insert(frame,
		            UIAnimationUtil.AlphaFromTo(txReflection2,
		                                        0f,
		                                        0.302f,
		                                        p * 8,
		                                        0f,
		                                        GoEaseType.Linear));
		flow.insert(frame,
		            UIAnimationUtil.PositionFromTo(txReflection2,
		                                           ref2StartPos,
		                                           ref2MidPos,
		                                           p * 8,
		                                           0f,
		                                           GoEaseType.Linear));
		
		flow.insert(frame + p * 8,
		            UIAnimationUtil.ScaleFromTo(txReflection2,
		                                        ref2MidScale,
		                                        ref2EndScale,
		                                        p * 4,
		                                        0f,
		                                        GoEaseType.Linear));
		flow.insert(frame + p * 8,
		            UIAnimationUtil.AlphaFromTo(txReflection2,
		                                        0.302f,
		                                        0f,
		                                        p * 4,
		                                        0f,
		                                        GoEaseType.Linear));
		flow.insert(frame + p * 8,
		            UIAnimationUtil.PositionFromTo(txReflection2,
		                                           ref2MidPos,
		                                           ref2EndPos,
		                                           p * 4,
		                                           0f,
		                                           GoEaseType.Linear));
		
		flow.play();

		return flow;
	}
	
	/// <summary>
	/// Clears only slot 0, so an icon pulse in slot 1 keeps running. It resets the pose to the
	/// intro's end state and puts the reflections back at their start before the loop begins.
	/// </summary>
	private void InitLoopAnimation()
	{
		ClearTween(0);

		widTitleRoot.cachedTransform.localScale = Vector3.one;
		widMissionRoot.cachedTransform.localScale = Vector3.one;
		widRoot.alpha = 1f;
		labelTitle.alpha = 1f;
		txReflection1.alpha = 0f;
		txReflection2.alpha = 0f;
		txReflection1.transform.localPosition = ref1StartPos;
		txReflection2.transform.localPosition = ref2StartPos;

		AddTween(SetLoopAnimation(), 0);
	}
	
	/// <summary>
	/// Repeats the intro's reflection sweep indefinitely (iterations -1). Each cycle waits 98
	/// frames and then sweeps, ending when reflection 2 finishes at 98 + 8 + 4 = 110 frames. That
	/// is about 1.83 s per cycle at a target of 60.
	/// </summary>
	private AbstractGoTween SetLoopAnimation()
	{
		float p = 1f / Application.targetFrameRate;
		//Flow
		GoTweenFlow flow = new GoTweenFlow(new GoTweenCollectionConfig().setIterations(-1).setId(UIAnimationUtil.AnimationId));
		flow.autoRemoveOnComplete = true;
		
		float frame = p * 98;
		flow.insert(frame,
		            UIAnimationUtil.ScaleFromTo(txReflection1,
		                                        ref1StartScale,
		                                        ref1MidScale,
		                                        p * 5,
		                                        0f,
		                                        GoEaseType.Linear));
		flow.insert(frame,
		            UIAnimationUtil.AlphaFromTo(txReflection1,
		                                        0f,
		                                        0.745f,
		                                        p * 5,
		                                        0f,
		                                        GoEaseType.Linear));
		flow.insert(frame,
		            UIAnimationUtil.PositionFromTo(txReflection1,
		                                           ref1StartPos,
		                                           ref1MidPos,
		                                           p * 5,
		                                           0f,
		                                           GoEaseType.Linear));
		
		flow.insert(frame + p * 5,
		            UIAnimationUtil.ScaleFromTo(txReflection1,
		                                        ref1MidScale,
		                                        ref1EndScale,
		                                        p * 4,
		                                        0f,
		                                        GoEaseType.Linear));
		flow.insert(frame + p * 5,
		            UIAnimationUtil.AlphaFromTo(txReflection1,
		                                        0.745f,
		                                        0f,
		                                        p * 4,
		                                        0f,
		                                        GoEaseType.Linear));
		flow.insert(frame + p * 5,
		            UIAnimationUtil.PositionFromTo(txReflection1,
		                                           ref1MidPos,
		                                           ref1EndPos,
		                                           p * 4,
		                                           0f,
		                                           GoEaseType.Linear));
		
		flow.insert(frame,
		            UIAnimationUtil.ScaleFromTo(txReflection2,
		                                        ref2StartScale,
		                                        ref2MidScale,
		                                        p * 8,
		                                        0f,
		                                        GoEaseType.Linear));
		flow.insert(frame,
		            UIAnimationUtil.AlphaFromTo(txReflection2,
		                                        0f,
		                                        0.302f,
		                                        p * 8,
		                                        0f,
		                                        GoEaseType.Linear));
		flow.insert(frame,
		            UIAnimationUtil.PositionFromTo(txReflection2,
		                                           ref2StartPos,
		                                           ref2MidPos,
		                                           p * 8,
		                                           0f,
		                                           GoEaseType.Linear));
		
		flow.insert(frame + p * 8,
		            UIAnimationUtil.ScaleFromTo(txReflection2,
		                                        ref2MidScale,
		                                        ref2EndScale,
		                                        p * 4,
		                                        0f,
		                                        GoEaseType.Linear));
		flow.insert(frame + p * 8,
		            UIAnimationUtil.AlphaFromTo(txReflection2,
		                                        0.302f,
		                                        0f,
		                                        p * 4,
		                                        0f,
		                                        GoEaseType.Linear));
		flow.insert(frame + p * 8,
		            UIAnimationUtil.PositionFromTo(txReflection2,
		                                           ref2MidPos,
		                                           ref2EndPos,
		                                           p * 4,
		                                           0f,
		                                           GoEaseType.Linear));
		
		flow.play();

		return flow;
	}

	private AbstractGoTween SetLoopIconAnimation()
	{
		// The icon grows to 1.2 and fades to 0.55 over frames 12 to 20. It holds there until frame
		// 22, then returns to its start over 5 frames (22 to 27), and the cycle repeats.
		float p = 1f / Application.targetFrameRate;
		//Flow
		GoTweenFlow flow = new GoTweenFlow(new GoTweenCollectionConfig().setIterations(-1).setId(UIAnimationUtil.AnimationId));
		flow.autoRemoveOnComplete = true;
		
		float frame = p * 12;
		
		flow.insert(frame,
		            UIAnimationUtil.ScaleFromTo(spIcon,
		                                        iconStartScale,
		                                        iconEndScale,
		                                        p * 8,
		                                        0f,
		                                        GoEaseType.BackEaseOut));
		flow.insert(frame,
		            UIAnimationUtil.AlphaFromTo(spIcon,
		                                        1f,
		                                        0.55f,
		                                        p * 8,
		                                        0f,
		                                        GoEaseType.BackEaseOut));
		
		flow.insert(frame + p * 10,
		            UIAnimationUtil.ScaleFromTo(spIcon,
		                                        iconEndScale,
		                                        iconStartScale,
		                                        p * 5,
		                                        0f,
		                                        GoEaseType.BackEaseInOut));
		flow.insert(frame + p * 10,
		            UIAnimationUtil.AlphaFromTo(spIcon,
		                                        0.55f,
		                                        1f,
		                                        p * 5,
		                                        0f,
		                                        GoEaseType.BackEaseInOut));

		flow.play();
		
		return flow;
	}
	
	/// <summary>
	/// Stops every tween and snaps to the fully visible resting pose, so the fade always starts
	/// from the same state, wherever the intro or loop had got to.
	/// </summary>
	private void InitEndAnimation()
	{
		ClearTween();
		
		widRoot.alpha = 1f;
		widTitleRoot.cachedTransform.localScale = Vector3.one;
		widMissionRoot.cachedTransform.localScale = Vector3.one;
		labelTitle.alpha = 1f;
		txReflection1.alpha = 0f;
		txReflection2.alpha = 0f;
		txReflection1.transform.localPosition = ref1StartPos;
		txReflection2.transform.localPosition = ref2StartPos;
	}
	
	private AbstractGoTween SetEndAnimation(Action callback)
	{
		// Unlike the other flows, this duration is 0.2 seconds and is not counted in frames. The
		// caller's callback runs before the object is deactivated.
		return UIAnimationUtil.FadeOut(widRoot,
		                               0.2f,
		                               0f,
		                               GoEaseType.EaseOut,
		                               () =>
		                               {
			if (callback != null) callback();
			gameObject.SetActive(false);
		});
	}

	/// <summary>
	/// Builds a two-slot array on first use and ignores any index outside it. A tween already in
	/// the slot is replaced without being stopped, so callers clear the slot first.
	/// </summary>
	private void AddTween(AbstractGoTween tween, int index)
	{
		if (currentTweens == null)
			currentTweens = new AbstractGoTween[2];

		if (currentTweens.Length <= index) return;

		currentTweens[index] = tween;
	}

	/// <summary>
	/// Clears one slot and keeps the array. The tween is completed and then destroyed, and the slot
	/// is set to null so later clears skip it.
	/// </summary>
	private void ClearTween(int index)
	{
		if (currentTweens == null || currentTweens.Length == 0 || currentTweens.Length <= index) return;
	
		if (currentTweens[index] == null) return;

		currentTweens[index].complete();
		currentTweens[index].destroy();
		currentTweens[index] = null;
	}

	/// <summary>
	/// Completes and destroys every slot, then drops the array itself, so the next AddTween starts
	/// with an empty two-slot array.
	/// </summary>
	private void ClearTween()
	{
		if (currentTweens == null || currentTweens.Length == 0) return;
		
		for (int i = 0, max = currentTweens.Length; i < max; ++i)
		{
			if (currentTweens[i] == null) continue;
			currentTweens[i].complete();
			currentTweens[i].destroy();
		}
		currentTweens = null;
	}
	#endregion
}
