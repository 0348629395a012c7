/*
 * Overlay screen that plays the civilization level-up animation and waits for taps. Show adds the
 * screen and hands the component to the caller, who then calls Initialize to set up both panels
 * and start the effect. Update and LateUpdate drive that effect each frame. A tap shows a one-time
 * first-level-up dialog, skips the animation, or closes the screen and fires HandleNextButton
 * once.
 */
using System;
using Common.View;
using Daughters;
using UnityEngine;

namespace LevelUp
{
	/// <summary>
	/// 文明LVアップアニメーションの管理クラスです。
	/// </summary>
	public class CivilLevelUpUI : UISceneNode
	{
		[SerializeField]
		private CivilLevelUpPanel backGroundPanel;
		[SerializeField]
		private CivilLevelUpPanel civilizationPanel;

		private AlreadyExistEffect effect;
		private bool isFirstCivLvUp;

		public event Action HandleNextButton;

		public override string Name { get { return "CivilLevelUp"; } }
		public override UISceneAttributes Attributes { get { return UISceneAttributes.Overlay; } }

		private void Update()
		{
			// The effect exists only after Initialize, so frames before that do nothing.
			if (effect == null) { return; }
			effect.Update();
		}

		private void LateUpdate()
		{
			if (effect == null) { return; }
			effect.LateUpdate();
		}

		/// <summary>
		/// 文明LVアップアニメーションの初期化を行います。
		/// </summary>
		/// <param name="param">文明LVアップアニメーションパラメーター</param>
		public void Initialize(CivilLevelUpParam param)
		{
			backGroundPanel.Initialize(param);
			civilizationPanel.Initialize(param);

			effect = new AlreadyExistEffect(gameObject);
			effect.SetLoopCount(0);
			// With auto-disable off, the object stays active after the animation finishes.
			effect.IsAutoDisable = false;
			effect.Play("CivilLevelUp_anim");
			isFirstCivLvUp = param.IsFirstCivLvUp;
		}

		/// <summary>
		/// 画面タップ時に呼ばれます。
		/// </summary>
		public void OnScreenTapped()
		{
			// Taps are ignored unless the screen is in the Active state.
			if (Status != BasicUIState.Active) { return; }

			// The first tap after a first civilization level-up only shows the dialog and lifts
			// the next screen above this one. The flag is then cleared so a later tap takes the
			// normal path.
			if (isFirstCivLvUp)
			{
				UICommonDialog.Show(DMUtility.GetDicMappedString("CIVILIZATION_LEVEL_UP_DAIALOG_DES"),
					UICommonDialog.ButtonStyle.Positive, DMUtility.GetDicMappedString("CIVILIZATION_LEVEL_UP_DAIALOG_DES_OK"));
				UISceneNode thisScreen = UISceneManager.Instance.Current;
				TransitionFade tran = thisScreen.Next.InTransition as TransitionFade;
				int oldTranDepth = thisScreen.Next.gameObject.GetDepth();
				int depth = thisScreen.gameObject.CalculateNextDepth();
				// Shifts the next screen and its fade transition by the same amount, so the next
				// screen's old depth lands one above the computed depth. Example: old 10 and
				// computed 20 shift both by 11, putting the next screen at 21.
				NGUITools.AdjustDepth(thisScreen.Next.gameObject, depth - oldTranDepth + 1);
				if (tran != null) NGUITools.AdjustDepth(tran.Obj, depth - oldTranDepth + 1);
				isFirstCivLvUp = false;
			}
			else
			{
				// While the effect is still running, a tap only skips it, and another tap is
				// needed to close.
				if (!effect.IsEnd())
				{
					effect.Skip();
					return;
				}

				UISceneManager.Instance.RemoveScreen();

				if (HandleNextButton != null)
				{
					HandleNextButton();
					// Cleared after the call so the handlers run once.
					HandleNextButton = null;
				}
			}
		}

		public override void OnBackKey()
		{
			OnScreenTapped();
		}

		/// <summary>
		/// 文明LVアップアニメーションの表示を行います。
		/// </summary>
		/// <param name="loadCallback">ロード完了時に呼ばれるコールバック</param>
		public static void Show(CategoryEnum category, Action<CivilLevelUpUI> loadCallback)
		{
			UISceneManager.Instance.AddScreen("Prefabs/LevelUp/CivilLevelUp", new TransitionOverlay(),
				category, (go) =>
				{
					CivilLevelUpUI levelUpUI = go.GetComponent<CivilLevelUpUI>();
					if (loadCallback != null) loadCallback(levelUpUI);
				});
		}
	}
}
