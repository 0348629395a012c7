/*
 * Dialog transition built on TransitionFade. The background fades between transparent and the
 * dialog colour, 80% black by default. On the way in the dialog scales from 0.8 to 1; on the way
 * out its alpha fades. Unlike the base class, it runs a single tween per direction, after which
 * OnTweenFinished steps the status through Forward to B, or through Reverse to A, using frame-end
 * coroutines. PreviousWasDialog suppresses the background overlay for one run and is cleared when
 * the tween finishes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// ダイアログの遷移処理クラス
/// </summary>
public class TransitionDialog : TransitionFade
{
    //ダイアログ前に単なるDialogがある場合のみ
	public bool PreviousWasDialog;

	UIRect rect;
	Color fadeColor;

	static readonly Color semiBlack = new Color(0f,0f,0f, 0.8f);

	public TransitionDialog(): this(semiBlack)
	{
	}

	public TransitionDialog(Color fadeColor)
	{
		this.fadeColor = fadeColor;
	}

	public TransitionDialog(float duration, Color fadeColor)
        : base(duration)
	{
		this.fadeColor = fadeColor;
	}

	//General
	public override float DefaultDuration
    {
        get { return 0.3f; }
    }

	public override void Initalize()
	{
        // When the flag is set, base.Initalize is skipped, so no overlay is spawned.
        if(!PreviousWasDialog)
        {            
			base.Initalize();
        }
		rect = B.GetComponent<UIRect>();
		// B starts fully opaque; on the way in, its appearance comes from scale instead.
		rect.alpha = 1f;
		// Grids under B are collected once per B assignment and repositioned on every tween
		// update.
		gridsInB = new RepositionGrids(B);
	}

	/// <summary>
	/// 表示時のフェード色を設定する.
	/// </summary>
	/// <param name="from">開始色</param>
	/// <param name="to">終了色</param>
	public override void SetPlayForwardColor(out Color from, out Color to)
	{
		from = blank;
		to   = fadeColor;
	}

	public override void SetPlayReverseColor(out Color from, out Color to)
	{
		from = fadeColor;
		to   = blank;
	}

	public override void PlayForward()
	{
		base.PlayForward();
		SoundManager.Instance.PlaySE("Play_UI_DIALOG");
	}

	RepositionGrids gridsInB;

	protected override void OnTweenUpdated(float value)
	{
        if (!PreviousWasDialog)
        {
            base.OnTweenUpdated(value);
        }
		
		// B is activated on the first update if it was hidden.
		if(!B.gameObject.activeSelf) B.gameObject.SetActive(true);
		
		// Status A means the forward tween: a value of 0.5 gives scale 0.9. Otherwise B is fading
		// out: a value of 0.25 gives alpha 0.75.
		if(Status == TransitionState.A)
		{
			float v = Mathf.Lerp(0.8f, 1f, value);
			transformB.localScale = Vector3.one * v;
		}
		else
		{
			rect.alpha = Mathf.Lerp(0f, 1f, 1f-value);
		}
		gridsInB.Reposition();
	}
	
	public override void OnTweenFinished()
	{
		// Forward trace: A schedules Forward; StateSwitcher then calls back into this method,
		// which marks A as DialogOnTop and schedules B, where the chain stops. Reverse runs B to
		// Reverse to A in the same way.
		switch(Status)
		{
			case TransitionState.A:
				Game.Instance.Launcher.StartCoroutine(StateSwitcher(TransitionState.Forward));
				break;
			case TransitionState.Forward:
				this.A.Status = BasicUIState.DialogOnTop;
	            Game.Instance.Launcher.StartCoroutine(StateSwitcher(TransitionState.B));
				break;
			case TransitionState.Reverse:
				Game.Instance.Launcher.StartCoroutine(StateSwitcher(TransitionState.A));
				break;
			case TransitionState.B:
	            Game.Instance.Launcher.StartCoroutine(StateSwitcher(TransitionState.Reverse));
				break;
		}
        // Reset on every call, so the flag applies to one run only.
        PreviousWasDialog = false;
	}

	IEnumerator StateSwitcher(TransitionState newState)
	{
		//lateだとアップデートが来ない？
		yield return new WaitForEndOfFrame();
		Status = newState;
		// Only the final states A and B end the chain.
		if(Status != TransitionState.A && Status != TransitionState.B)
		{
			OnTweenFinished();
		}
	}

	/// <summary>
	/// グリッドのリポジション管理用
	/// フレーム管轄の制約で表示前にやる必要がある
	/// </summary>
	class RepositionGrids
	{
		UIGrid[] grids;
		UITable[] tables;
		UISmartGrid[] smartGrids;

		public RepositionGrids(UISceneNode node)
		{
			// Inactive children are included.
			grids = node.GetComponentsInChildren<UIGrid>(true);
			tables = node.GetComponentsInChildren<UITable>(true);
			smartGrids = node.GetComponentsInChildren<UISmartGrid>(true);
		}

		public void Reposition()
		{
			if(grids != null)
			{
				foreach(var g in grids)
				{
					g.repositionNow = true;
				}
			}

			if(tables != null)
			{
				foreach(var t in tables)
				{
					t.repositionNow = true;
				}
			}

			if(smartGrids != null)
			{
				foreach(var s in smartGrids)
				{
					s.Reposition();
				}
			}
		}
	}
}
