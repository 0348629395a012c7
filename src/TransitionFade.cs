/*
 * Fades a full-screen overlay panel to cover a scene change. Forward fades from transparent to
 * inColor and back to transparent, ending on Status B; reverse does the same with outColor and
 * ends on A. Initalize spawns the overlay under the UI root and wires up its TransitionFadeCtrl.
 * The controller reports progress to OnTweenUpdated and completion to OnTweenFinished, which
 * advances the status. Each direction takes two fades, 0.5 s at the default 0.25 s Duration.
 */
using UnityEngine;

/// <summary>
/// なめらかにフェードインアウトするシーン遷移クラス
/// </summary>
public class TransitionFade : Transition
{
	//生成物
	protected Transform uiRoot;
	protected GameObject obj;
	protected UIPanel panel;
	protected TransitionFadeCtrl fade;

	//カラーデータ
	Color from;
	Color to;
	protected Color blank = new Color(0f,0f,0f,0f);
	Color inColor = Color.black;
	Color outColor = Color.black;

	public TransitionFade()
		: base()
	{
	}
	
	public TransitionFade(float duration)
		: base(duration)
	{
	}

	/// <summary>
	/// This constructor calls the base parameterless constructor, so Duration equals
	/// DefaultDuration.
	/// </summary>
	public TransitionFade(Color inColor, Color outColor)
	{
		internalConstructor(inColor, outColor);
	}

	public GameObject Obj{get{return obj;}}

	void internalConstructor(Color inColor, Color outColor)
	{
		this.inColor  = inColor;
		this.outColor = outColor;
	}

	public override TransitionActiveTiming ActiveTiming{ get{return TransitionActiveTiming.Forward;}}

	//General
	public override float DefaultDuration{get{return 0.25f;}}

	//Cleanup
	public override void Cleanup()
	{
        if(obj != null)
		{
			ResourceManager.Unspawn(obj);
        	obj = null;
        }
	}

	//Initializer
	public override void Initalize()
	{
		uiRoot = NGUIToolsAOE.GetUIRoot().transform;

		if(!ResourceManager.ReserveIfContains("Prefabs/Common/UI/TransitionFade"))
		{
			ResourceManager.AddLoadRequest("Prefabs/Common/UI/TransitionFade", Daughters.PriorityEnum.Synchronous,Daughters.LifeTimeEnum.OnLevelChange);
		}
		obj = ResourceManager.Spawn("Prefabs/Common/UI/TransitionFade", uiRoot,Daughters. CategoryEnum.Default, true);
		
		panel = obj.GetComponent<UIPanel>();
		
		fade  = obj.GetComponent<TransitionFadeCtrl>();
		// The controller calls back into this instance for each progress value and for completion.
		fade.onTweenUpdated = OnTweenUpdated;
		fade.parent = this;

		//見えないのに範囲にかかって話しかけられちゃうから
		SetAnchors();

		// The overlay stays hidden until PlayForward or PlayReverse shows it.
		obj.SetActive(false);

		// The checks run in this order, so a node flagged both as a skip state and as an error
		// dialog gets 250.
		if (this.B.isSkipUIState)
		{
			//最前面
			panel.depth = 250;
		} 
		else if (this.B.isErrorDialog)
		{
			panel.depth = 300;
		}
		else if (!this.B.hasResourceUI || this.B.isStrongDialog)
		{
			panel.depth = 84;
		}
		else
		{
			panel.depth = 54;
		}
	}
	
	protected virtual void OnTweenUpdated(float value)
	{
		// value runs from 0 to 1. Halfway from transparent to black gives black at alpha 0.5.
		Color current = Color.Lerp(from,to,value);
		fade.UpdateColor(current);
	}

	public override void PlayForward()
	{
		// The field is set directly, so onStatusChanged does not fire on entering A. PlayReverse
		// does the same for B.
		status = TransitionState.A;
		obj.SetActive(true);
		SetPlayForwardColor(out from,out to);
		
		// Without a controller, the first half counts as already finished.
		if(fade != null)	fade.Play(Duration);
		else 				OnTweenFinished();
	}
	
	public virtual void SetPlayForwardColor(out Color from, out Color to)
	{
		from = blank;
		to   = inColor;
	}

	public override void PlayReverse()
	{
		status = TransitionState.B;
		obj.SetActive(true);
		SetPlayReverseColor(out from,out to);
		
		if(fade != null) 	fade.Play(Duration);
		else 				OnTweenFinished();
	}
	
	public virtual void SetPlayReverseColor(out Color from, out Color to)
	{
		from = blank;
		to   = outColor;
	}

	public virtual void OnTweenFinished()
	{
		switch(Status)
		{
			case TransitionState.A:
				Status = TransitionState.Forward;
				from   = inColor;
				to     = blank;
				// Second half of forward: the same overlay fades back out before Status becomes B.
				fade.Play(Duration);
				break;
			case TransitionState.Forward:
				// The overlay is deactivated at the end of the forward run.
				obj.SetActive(false);
				Status = TransitionState.B;
				break;
			case TransitionState.Reverse:
				Status = TransitionState.A;
				break;
			case TransitionState.B:
				Status = TransitionState.Reverse;
				from   = outColor;
				to     = blank;
	            fade.Play(Duration);
				break;
		}
	}

	//アンカー設定
	protected virtual void SetAnchors()
	{
		NGUIToolsAOE.SetUnifiedAnchorsToZero(panel, uiRoot);
		
		BoxCollider box = panel.GetComponent<BoxCollider>();
		// The collider matches the panel's width and height with zero depth, so it covers the
		// overlay's whole area.
		box.size = new Vector3(panel.width, panel.height);
	}
}
