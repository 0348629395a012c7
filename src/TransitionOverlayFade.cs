/*
 * Fades scene B's own UIRect in when playing forward and out when playing in reverse, linearly
 * over Duration (0.5 s by default). Once the fade ends, it steps Status to its final value through
 * the same frame-end sequence as TransitionOverlay.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// 据え置きでフェードして切り替わるシーン遷移クラス
/// </summary>
public class TransitionOverlayFade : Transition
{
	UIRect targetUI;
	
	public TransitionOverlayFade()
	{
	}
	
	//Play Timing
	public override void PlayForward()
	{
		Status = TransitionState.A;
		targetUI = B.GetComponent<UIRect>();
		PlayTween();
	}
	
	public override void PlayReverse()
	{
		Status = TransitionState.B;
		targetUI = B.GetComponent<UIRect>();
		PlayTween();
	}
	
	//General
	public override float DefaultDuration{get{return 0.5f;}}

	void PlayTween()
	{
		// The status set just before this call gives the direction: A means fade in.
		bool isFadeIn = Status == TransitionState.A;
		
		if(isFadeIn)
		{
			UIAnimationUtil.FadeIn (targetUI, Duration, 0f, GoEaseType.Linear, ()=>{
				Game.Instance.Launcher.Launch(StateSwitcher()); 
			});
		}
		else
		{
			UIAnimationUtil.FadeOut(targetUI, Duration, 0f, GoEaseType.Linear, 
				()=>{
					Game.Instance.Launcher.Launch(StateSwitcher()); 
				});
		}
	}

	IEnumerator StateSwitcher()
	{
		//lateだとアップデートが来ない？
		WaitForEndOfFrame eof = new WaitForEndOfFrame();
		// One WaitForEndOfFrame instance is reused for every yield.
		yield return eof;
		
		if(Status == TransitionState.A)
		{
			Status = TransitionState.Forward;
			yield return eof;
			Status = TransitionState.B;
		}
		else if(Status == TransitionState.B)
		{
			Status = TransitionState.Reverse;
			yield return eof;
			Status = TransitionState.A;
		}
	}
}
