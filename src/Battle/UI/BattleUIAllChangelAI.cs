/*
 * Shows a single menu that switches the AI mode of every player hero on sortie at once. Show
 * spawns the prefab on first use, places it against the given anchor object and fades it in. Each
 * button applies one HeroAIGroupID and then calls Hide. Hide fades the menu out, unspawns it and
 * clears the static instance, so the next Show spawns a fresh one. A four-value state tracks the
 * fades, and Open and Close ignore calls unless the menu is in a state they can leave.
 */
using System;
using BattleModel;
using DataModel;
using Battle.UI;
using UnityEngine;

namespace Battle.UI {
	public class BattleUIAllChangelAI : MonoBehaviour {

		/// <summary>
		/// The Wait states mean a fade is still running. Open and Close move to them at once and
		/// reach the final state only in the tween callback.
		/// </summary>
		enum State {
			None = -1,
			OpenWait = 0,
			Open = 1,
			CloseWait = 2,
			Close = 3
		}

		/// <summary>
		/// Length of both the fade-in and the fade-out.
		/// </summary>
		const float Duration = 0.1f;

    //持ち上げ&アニメーション&後片付け用
    static BattleUIAllChangelAI uiAllChangeAI;

    [SerializeField]
    UIButtonEvent AttackButton;

    [SerializeField]
    UIButtonEvent DefenceButton;

    [SerializeField]
    UIButtonEvent ScoutButton;

    [SerializeField]
    UIButtonEvent OffButton;

    /// <summary>
    /// Starts at Close so the first Open is accepted.
    /// </summary>
    State menuState = State.Close;

		GoTween fadeAnim;

		UIWidget widget;
		GameObject cacheObject;

    /// <summary>
    /// Counts as shown while fading in, so a menu that has just been asked to open already reports
    /// true.
    /// </summary>
    public static bool IsShow {
			get {
				if (uiAllChangeAI == null) {
					return false;
				}
				return uiAllChangeAI.menuState == State.Open || uiAllChangeAI.menuState == State.OpenWait;
			}
		}

		/// <summary>
		/// Looked up once and cached, both here and in CacheObject.
		/// </summary>
		UIWidget Widget {
			get {
				return widget ?? (widget = CacheObject.GetComponent<UIWidget>());
			}
		}

		GameObject CacheObject {
			get {
				return cacheObject ?? (cacheObject = gameObject);
			}
		}

		/// <summary>
		/// Clears any handlers already on each button before adding its own, so every button runs
		/// exactly one handler.
		/// </summary>
		void Awake() {
			if (AttackButton.onClick != null) {
				AttackButton.onClick.Clear();
			}
			EventDelegate.Add (AttackButton.onClick, OnClickAttack);

			if (DefenceButton.onClick != null) {
				DefenceButton.onClick.Clear();
			}
			EventDelegate.Add (DefenceButton.onClick, OnClickDefense);

			if (ScoutButton.onClick != null) {
				ScoutButton.onClick.Clear();
			}
			EventDelegate.Add (ScoutButton.onClick, OnClickScout);

			if (OffButton.onClick != null) {
				OffButton.onClick.Clear();
			}
			EventDelegate.Add (OffButton.onClick, OnClickOff);
		}

		/// <summary>
		/// Stops a running fade so its callback cannot run against a destroyed object.
		/// </summary>
		void OnDestroy() {
			if (fadeAnim != null) {
				fadeAnim.destroy();
			}
			fadeAnim = null;
		}

    public static void Show(GameObject anchorObject) {

			if (uiAllChangeAI == null) {
				var pivot = anchorObject.transform;
				var uiObject = BattleUIController.Instance.Spawn("Prefabs/SceneBattle/UI/BattleUIAllChangeAI", BattleUIController.BattleUILayer.MainUI, true);
				uiAllChangeAI = uiObject.GetComponent<BattleUIAllChangelAI> ();
				var list = new System.Collections.Generic.List<NGUIToolsAOE.AnchorSetting> { 
					new NGUIToolsAOE.AnchorSetting (pivot, NGUIToolsAOE.AnchorSlot.Top    , NGUIToolsAOE.AnchorValue.Center, 0),
					new NGUIToolsAOE.AnchorSetting (pivot, NGUIToolsAOE.AnchorSlot.Bottom , NGUIToolsAOE.AnchorValue.Center, 0),
					new NGUIToolsAOE.AnchorSetting (pivot, NGUIToolsAOE.AnchorSlot.Right  , NGUIToolsAOE.AnchorValue.Left, 0),
					new NGUIToolsAOE.AnchorSetting (pivot, NGUIToolsAOE.AnchorSlot.Left   , NGUIToolsAOE.AnchorValue.Left, 0)};
				// The anchors are set and then removed at once, so the widget is placed once
				// against the pivot and is not left anchored to it.
				NGUIToolsAOE.SetAnchors (uiAllChangeAI.Widget, list);
				NGUIToolsAOE.RemoveAnchor (uiAllChangeAI.Widget);
			}
      // On later calls the existing instance is reused. Open ignores the call unless the menu is
      // fully closed, so Show has no effect during a fade-out.
      uiAllChangeAI.Open();
    }

    public static void Hide() {
      if (uiAllChangeAI == null) {
        return;
      }
			// The static field is cleared only once the fade-out ends. A second Hide during the
			// fade finds CloseWait, returns early and does not queue another unspawn.
			uiAllChangeAI.Close(() => {
				if (ResourceManager.IsContainsUsed(uiAllChangeAI.CacheObject)) {
          ResourceManager.Unspawn(uiAllChangeAI.CacheObject);
        }
        uiAllChangeAI = null;
			});
    }

    void OnClickAttack() {
      AllChangeAI(Hero.HeroAIGroupID.ATKMode);
      Hide();
    }

    void OnClickDefense()
    {
      AllChangeAI(Hero.HeroAIGroupID.DEFMode);
      Hide();
    }

    void OnClickScout()
    {
      AllChangeAI(Hero.HeroAIGroupID.SearchMode);
      Hide();
    }

    void OnClickOff() {
      AllChangeAI(Hero.HeroAIGroupID.FreeMode);
      Hide();
    }

		void Open() {
			if (menuState != State.Close) {
				return;
			}

			menuState = State.OpenWait;
			if (fadeAnim != null) {
				fadeAnim.destroy();
			}
			// Any earlier tween was destroyed above, so only this callback can set the state to
			// Open.
			fadeAnim = UIAnimationUtil.FadeIn(Widget, Duration, 0, GoEaseType.Linear, () =>{
				menuState = State.Open;
			});

			// リングメニューを抑える
			if(RingMenuBase.Current != null) {
				RingMenuBase.Current.Close ();
			}
		}

		void Close(Action callback) {

			if (menuState == State.Close || menuState == State.CloseWait) {
				return;
			}

			// Also reached from OpenWait, which cuts off a fade-in that is still running.
			menuState = State.CloseWait;
			if (fadeAnim != null) {
				fadeAnim.destroy();
			}
			fadeAnim = UIAnimationUtil.FadeOut(Widget, Duration, 0, GoEaseType.Linear, () =>{
				if(callback != null) {
					callback ();
				}
				menuState = State.Close;
			});
		}

    void AllChangeAI(Hero.HeroAIGroupID aiType) {
      var heroModels = BattleHeroModel.HeroModels;
      for (int i = 0, count = heroModels.Count; i < count; i++) {
        var heroModel = heroModels[i];
        // Only non-enemy heroes that are on sortie are changed. A model with no hero game object
        // is skipped.
        if (heroModel.IsEnemyGroup() || !heroModel.IsSortying()) {
          continue;
        }

        var hero = Hero.GetHeroGameObject(heroModel);
				if (hero != null) {
					hero.ChangeHeroAI (aiType);
				}
      }

      // Every mode except FreeMode also force-closes all target cursors.
      if (aiType != Hero.HeroAIGroupID.FreeMode) {
        BattleUITargetCursor.ForceCloseAll(false);
      }
    }
  }
}
