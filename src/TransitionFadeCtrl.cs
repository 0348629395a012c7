/*
 * Drives one fade for its TransitionFade. Play starts a Go tween on the overlay object. The
 * callbacks set up in Awake turn elapsed time into 0–1 progress for onTweenUpdated, then report
 * completion to the parent.
 */
using UnityEngine;

/// <summary>
/// フェードの動きを管理するコンポーネントクラス
/// </summary>
public class TransitionFadeCtrl : MonoBehaviour
{
	//カラーチェンジ用
	UITexture tex;

	GoTweenConfig conf;
	float tweenDuration;

	public TransitionFade parent;
	public System.Action<float> onTweenUpdated;

	public TransitionFadeCtrl()
	{
		
	}

	public void Play(float duration)
	{
		if(tex == null)
		{
			tex = GetComponentInChildren<UITexture>();
		}
		
		tweenDuration = duration;
		// A zero or negative duration finishes at once, reporting progress 1 before the parent's
		// completion.
		if(tweenDuration <= 0f)
		{
			OnComplete(null);
			return;
		}

		Go.to(parent.Obj, tweenDuration, conf);
	}

	void OnComplete(AbstractGoTween tw)
	{
		if(onTweenUpdated != null)
		{
			onTweenUpdated(1f);
		}

		parent.OnTweenFinished();
	}

	void Awake()
	{
		conf = new GoTweenConfig();
		// Progress is elapsed time divided by duration: 0.1 s into a 0.25 s fade gives 0.4.
		conf.setId(UIAnimationUtil.AnimationId)
		    .onBegin   (tw => { if(onTweenUpdated != null) { onTweenUpdated(0f); }})
			.onUpdate  (tw => { if(onTweenUpdated != null) { onTweenUpdated(tw.totalElapsedTime/tweenDuration ); }})
			.onCompleteHandler = OnComplete;
	}

	void OnEnable()
	{
		if(tex == null) tex = GetComponentInChildren<UITexture>();
	}

	public void UpdateColor(Color color)
	{
		// The colour goes to the draw call's material when one exists, otherwise to the texture's
		// material.
		if(tex.drawCall != null)
		{
			tex.drawCall.dynamicMaterial.color = color;
		}
		else
		{
			tex.material.color = color;
		}
	}
}
