/*
 * Slides scene B up from below by its own height. Small menus are moved directly; any other B is
 * wrapped in a spawned panel at depth 95, and B's child panels are shifted up by 96 while the
 * slide runs. PlayForward tweens from the start point to B's resting place, and PlayReverse tweens
 * back. When the tween ends, a coroutine waits for end of frame, unwraps B and sets Status to B or
 * A. AddTransitionPanel and RemoveTransitionPanel must stay paired, because each depth shift is
 * undone by the same amount.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// 下から上へ遷移
/// </summary>
public class TransitionBottom : Transition
{
	//General
	public override float DefaultDuration		{get{return 0.2f;}}

	const int DepthOffset = 96;

	Vector3 to;
	Vector3 from;

	Vector3 init;
	Vector3 end;
	bool isForwarded;

	GameObject obj;
	Transform tweenTarget;
	
	public TransitionBottom()
		: base()
	{
	}
	
	public TransitionBottom(float duration)
		: base(duration)
	{
	}
	
	public override void Cleanup()
	{
		RemoveTransitionPanel();
	}

	public override void Initalize()
	{
		float height = 0f;
		UIWidget widget = B.GetComponent<UIWidget>();
		// Height comes from a widget on B or, failing that, a panel. With neither, height stays 0
		// and the slide covers no distance.
		if(widget)
		{
			height = widget.height;
			widget.RemoveAnchor();
		}
		else
		{
			UIPanel panel = B.GetComponent<UIPanel>();
			if(panel)
			{
				height = panel.height;
				panel.RemoveAnchor();
			}
		}

		init = transformB.localPosition;
		// The start point is one height below the resting point: a node at y=0 with height 640
		// starts at y=-640.
		init.y -= height;
		
		end = transformB.localPosition;
		
		//2回目以降はいきなり終了位置へ
		if(!isForwarded)
		{
			transformB.localPosition = init;
		}

		obj = null;
		tweenTarget = null;
	}
	
	public override void PlayForward()
	{
		isForwarded = true;

		// The wrapper must exist before PlayTween, because this call sets tweenTarget, which
		// PlayTween moves.
		AddTransitionPanel();
		Status = TransitionState.Forward;
		
		from = init;
		to   = end;
		
		PlayTween();
		SoundManager.Instance.PlaySE("Play_UI_WINDOW_UP");
	}

	public override void PlayReverse()
	{
		isForwarded = false;
		
		AddTransitionPanel();
		Status = TransitionState.Reverse;
		
		from = end;
		to   = init;
		
		PlayTween();
		SoundManager.Instance.PlaySE("Play_UI_WINDOW_DOWN");
	}

	void PlayTween()
	{
        // The target jumps to the start point, then tweens for Duration (0.2 s by default).
        tweenTarget.localPosition = from;
        tweenTarget.localPositionTo(Duration, to, false, () =>
        {
            Game.Instance.Launcher.Launch(OnComplete()); 
        });
	}

	System.Collections.IEnumerator OnComplete()
	{
		// Unwrapping and the status change happen after the end of the frame in which the tween
		// finished.
		yield return new WaitForEndOfFrame();
		
		RemoveTransitionPanel();

		switch (Status)
		{
			case TransitionState.Forward:
				Status = TransitionState.B;
				break;
			case TransitionState.Reverse:
				Status = TransitionState.A;
				break;
		}
	}

	/// <summary>
	/// 下からスライドするパネルをシーンオブジェクトに追加
	/// </summary>
	void AddTransitionPanel()
	{
		// Small menus slide on their own transform and get no wrapper or depth shift, so
		// RemoveTransitionPanel has nothing to undo for them.
		if(this.B.isSmallMenu)
		{
			tweenTarget = transformB;
			return;
		}

		if (!ResourceManager.ReserveIfContains("Prefabs/Common/UI/TransitionBottom"))
		{
			ResourceManager.AddLoadRequest("Prefabs/Common/UI/TransitionBottom", Daughters.PriorityEnum.Synchronous,Daughters.LifeTimeEnum.OnLevelChange);
		}
		obj = ResourceManager.Spawn("Prefabs/Common/UI/TransitionBottom", transformB.root,Daughters. CategoryEnum.Default, true);

		// 親オブジェクトのdepthを設定しておく.
		UIPanel parent = obj.GetComponent<UIPanel>();
        parent.depth = 95;

		//位置
		obj.transform.localPosition = transformB.localPosition;
		
		//大元のオブジェクトをparentの子オブジェクトに
		transformB.parent = obj.transform;
		// B sits at the wrapper's origin, so moving the wrapper moves B. The wrapper takes over
		// B's old position.
		transformB.localPosition = Vector3.zero;

		//アニメーション対象をparentにしておく
		tweenTarget = obj.transform;

		// リソースUIのdepthをずらす.
		if(this.B.hasResourceUI)
		{
			UIPanel resourcesPanel = UISceneManager.Instance.ResourcesUI.GetComponent<UIPanel>();
			// The resource UI and every panel under B are raised by 96. For example, a child panel
			// at depth 10 runs at 106 and returns to 10 in RemoveTransitionPanel.
			resourcesPanel.depth += DepthOffset;
		}

		// 子パネルのdepthをずらす.
		foreach(UIRect rect in transformB.GetComponentsInChildren<UIRect>(true))
		{
			UIPanel childPanel = rect as UIPanel;
			if(childPanel != null)
			{
				childPanel.depth += DepthOffset;
			}
			// ParentHasChanged is called on every rect, panel or not, so that NGUI picks up the
			// new hierarchy.
			rect.ParentHasChanged();
		}
	}

	void RemoveTransitionPanel()
	{
		tweenTarget = null;
		
		// Without a wrapper, as for small menus, only tweenTarget is cleared.
		if(obj == null)
		{
			return;
		}

		// リソースUIのdepthを戻す.
		if(this.B.hasResourceUI)
		{
			UIPanel resourcesPanel = UISceneManager.Instance.ResourcesUI.GetComponent<UIPanel>();
			resourcesPanel.depth -= DepthOffset;
		}

        // B goes back under the wrapper's parent at the wrapper's final position, which is
        // whichever end point the tween reached.
        transformB.parent = obj.transform.parent;
        transformB.localPosition = obj.transform.localPosition;

		// 子パネルのdepthを戻す.
		foreach(UIRect rect in transformB.GetComponentsInChildren<UIRect>(true))
		{
			UIPanel childPanel = rect as UIPanel;
			if(childPanel != null)
			{
				childPanel.depth -= DepthOffset;
			}
			rect.ParentHasChanged();
		}
        
		//スライドオブジェクト削除
		ResourceManager.Unspawn(obj);
		obj = null;
	}
}
