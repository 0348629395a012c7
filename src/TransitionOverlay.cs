/*
 * Switches scenes with no animation. Each Play call sets the starting status, and a coroutine then
 * steps through the middle status to the final one, one end of frame apart, so listeners see every
 * intermediate status.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// 即時据え置きで切り替わるシーン遷移クラス
/// </summary>
public class TransitionOverlay : Transition
{
	public TransitionOverlay():base()
	{
	}

	//Play Timing
	public override void PlayForward()
	{
        this.Status = TransitionState.A;
		Game.Instance.Launcher.Launch(StateSwitcher());
	}

	public override void PlayReverse()
	{
        this.Status =TransitionState.B;
        Game.Instance.Launcher.Launch(StateSwitcher());
	}
	
	//General
	public override float DefaultDuration{get{return 0f;}}
	
	IEnumerator StateSwitcher()
	{
		//lateだとアップデートが来ない？
		yield return new WaitForEndOfFrame();

		// Forward runs A, Forward, B and reverse runs B, Reverse, A, spread over two frame ends.
		if(this.Status == TransitionState.A)
		{
			this.Status = TransitionState.Forward;
			yield return new WaitForEndOfFrame();
			this.Status = TransitionState.B;
		}
		else if(this.Status == TransitionState.B)
		{
			this.Status = TransitionState.Reverse;
			yield return new WaitForEndOfFrame();
			this.Status = TransitionState.A;
		}
	}
}
