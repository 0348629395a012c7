/*
 * Overlay screen for the hero level-up animation. Show adds the screen, subscribes the end
 * callback to HandleNextButton and calls Initialize, which sets up the image, status and name
 * panels and starts the intro effect. A tap while the intro plays moves to the loop animation; a
 * tap after that closes the screen and fires the callback once.
 */
using System;
using Common.View;
using Daughters;
using UnityEngine;

namespace LevelUp
{
	/// <summary>
	/// ヒーローLVアップアニメーションの管理クラスです。
	/// </summary>
	public class HeroLevelUpUI : UISceneNode
	{
		[SerializeField]
		private HeroLevelUpPanel heroImagePanel;
		[SerializeField]
		private HeroLevelUpPanel heroStatusPanel;
		[SerializeField]
		private HeroLevelUpPanel heroNamePanel;

		private AlreadyExistEffect effect;

		public event Action HandleNextButton;

		public override string Name { get { return "HeroLevelUp"; } }
		public override UISceneAttributes Attributes { get { return UISceneAttributes.Overlay; } }

		/// <summary>
		/// ヒーローLVアップアニメーションの初期化を行います。
		/// </summary>
		/// <param name="param">ヒーローLVアップアニメーションパラメーター</param>
		public void Initialize(HeroLevelUpParam param)
		{
			heroImagePanel.Initialize(param);
			heroStatusPanel.Initialize(param);
			heroNamePanel.Initialize(param);

			effect = new AlreadyExistEffect(gameObject);
			GetComponent<UIPanel>().alpha = 0.01f; // NGUIの仕様で、かなり小さい値にしないとUIが非表示状態にならない
            effect.SetLoopCount(0);
			effect.Play("HeroLevelUp");
		}

		/// <summary>
		/// 画面タップ時に呼ばれます。
		/// </summary>
		public void OnScreenTapped()
		{
			// While the intro "HeroLevelUp" plays, a tap switches to the loop animation instead of
			// closing.
			if (effect.IsPlay("HeroLevelUp")) { effect.Play("HeroLevelUp_loop"); }
			else
			{
				UISceneManager.Instance.RemoveScreen();

				if (HandleNextButton != null)
				{
					HandleNextButton();
					// Cleared after the call so the handlers run only once.
					HandleNextButton = null;
				}
			}
		}

		public override void OnBackKey()
		{
			OnScreenTapped();
		}

		/// <summary>
		/// ヒーローLVアップアニメーションの表示を行います。
		/// </summary>
		/// <param name="param">ヒーローLVアップアニメーションパラメーター</param>
		/// <param name="effectEndCallback">アニメーションが終わったら呼ばれる</param>
		public static void Show(HeroLevelUpParam param, Action effectEndCallback)
		{
			UISceneManager.Instance.AddScreen("Prefabs/LevelUp/HeroLevelUp", new TransitionOverlay(),
				CategoryEnum.BattleResult, (go) =>
				{
					HeroLevelUpUI levelUpUI = go.GetComponent<HeroLevelUpUI>();
					// Subscribed before Initialize starts the effect.
					levelUpUI.HandleNextButton += effectEndCallback;
					levelUpUI.Initialize(param);
				});
		}
	}
}
