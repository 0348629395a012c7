/*
 * Picks the most recently created hero in the deck hero selector, scrolls the circular list to it
 * and highlights its button once the hero texture is visible. SetUp chooses the index and starts
 * the scroll. The scroll callback grabs the button and launches a coroutine that waits for the
 * texture, then marks the step complete and shows the effect. Complete runs the button's click
 * handlers.
 */
using System.Collections;
using System.Collections.Generic;

using DataModel;

using UnityEngine;

public sealed class TutorialSelectHeroCommand : AbstractTutorialCommand
{
	#region 初期化
	public TutorialSelectHeroCommand( ITutorialNode node, UIButtonAOE button, Transform effectRoot)
		: base(node, button, effectRoot)
	{
	}
	#endregion /* 初期化 */
	
	#region ITutorialCommandの実装
	
	public override bool NeedPreventDefault{
		get{return true;}
	}

	public override bool IsComplete{
		get{return isComplete;}
	}
	
	public override bool IsChangeSceen{
		get{return true;}
	}

	//--------- 起動制御
	
	/// <summary>
	/// 設定
	/// </summary>
	public override void SetUp(){
		base.SetUp();
		
		IList<object> setUpData = node.GetTarget() as List<object>;
		UIJITCircularContent jit = setUpData[0] as UIJITCircularContent;
        DeckHeroSelectCtrl deckHeroSelect = setUpData[1] as DeckHeroSelectCtrl;
        UITextureAdvance heroTex = setUpData[2] as UITextureAdvance;

        // 一番新しく作成したキャラを指定
        int jitIndex = -1;
        // The search starts at 0 with a strict comparison, so ties keep the earlier hero. If the
        // list is empty or no hero has a CreatedAt above 0, jitIndex stays -1.
        long creatAt = 0;
        IList<IHero> list = deckHeroSelect.GetHeroes();
        for (int i = 0, max = list.Count; i < max; i++) {
            if (list[i].CreatedAt > creatAt) {
                creatAt = list[i].CreatedAt;
                jitIndex = i;
            }
        }

        jit.ScrollTargetlToCenter( jitIndex, ( w ) => {
			
            // The button is looked up under the hero texture, not in the scrolled widget w.
            target = heroTex.GetComponentInChildren<UIButtonAOE>();

			Game.Instance.Launcher.Launch(WaitAndShowEffect(heroTex));
        });
    }

	IEnumerator WaitAndShowEffect(UITextureAdvance heroTex){
        UIWidget widget = heroTex.GetComponent<UIWidget>();

		// Waits frame by frame until the texture is assigned, its Key is non-empty and the widget
		// is not fully transparent.
		while(heroTex.mainTexture == null || string.IsNullOrEmpty(heroTex.Key) || widget.alpha == 0.0f){
			yield return null;
		}

		// IsComplete turns true only here, after the texture has become visible.
		isComplete = true;

		CloneTarget(target);

		ShowEffect(Vector3.zero, Quaternion.Euler(0.0f, 0.0f, 0.0f));

		yield break;
	}

    /// <summary>
    /// コマンドが終了しているか判断する
    /// 終了した場合は終了ステートの処理を行う
    /// </summary>
    public override bool Complete() {
        if (base.Complete()) {
            // Runs the click handlers of the button found in the scroll callback.
            EventDelegate.Execute(target.buttonEvent.onClick);
            return true;
        }
        return false;
    }
    #endregion /* ITutorialCommandの実装 */
    
	#region パラメータ
    UIButtonAOE target;
	bool isComplete;
	#endregion
}
