/*
 * Drives one button of the hero ring menu that stands for a single hero AI mode. Open stores the
 * parent menu and the mode, looks up the Hero, subscribes to its OnHeroAIChanged event and sets
 * the icon and label. Finalize removes that subscription, so the two calls must be paired. Each
 * frame, Update brings the button back in line with the hero: a status ailment, or this item's
 * mode being the hero's current AI, gives a dim, disabled button; any other mode gives a bright,
 * enabled one. A click asks the hero to switch to this mode. The static currentSelectedItem is
 * shared by every instance.
 */
using UnityEngine;

namespace Battle.UI
{
	/// <summary>
	/// 指揮官が出陣している時のみ表示されるリングメニュー
	/// </summary>
	public class HeroRingMenuAIItem : RingMenuItemBase
	{
		//---params---
		//---------------------------------
		private static HeroRingMenuAIItem currentSelectedItem; //!< 選択されているAIアイコンへの参照

		//---SerializeField---
		//-------------------------
		[SerializeField]
		private UISprite aiIcon; //!< AIアイコン
		[SerializeField]
		private UILabel aiLabel; //!< AIアイコン内ラベル

		private HeroRingMenu parentMenu; //!<親メニューへの参照
		private Hero        hero;        //!< 指揮官への参照
		private Hero.HeroAIGroupID aiID; //!< AIID（今どのAIがセットされているかの確認で利用する）

		public Hero.HeroAIGroupID AIType
		{
			get { return aiID; }
		}

		/// <summary>
		/// 毎フレーム行われる処理
		/// </summary>
		void Update()
		{
			// A status ailment takes precedence over the selection check below. The bright test
			// means the button is only changed once, on the frame the state changes.
			if (parentMenu.HeroModel.IsStatusAilment)
			{
				if (button.bright)
				{
					ChangeButtonColorBright(false, false);
				}
				return;
			}

			// The mode the hero already runs is dimmed and disabled, so it cannot be picked again.
			if (hero.HeroAI == aiID) // 自分を指している場合
			{
				if (button.bright) // 非選択状態の場合は選択状態に映す
				{
					ChangeButtonColorBright(false, false);
				}
			}

			else // 自分を指していない場合
			{
				if (!button.bright) // 選択状態ならば非選択状態に戻す
				{
					ChangeButtonColorBright(true, true);
				}
			}
		}

		/// <param name="parentMenu">親メニュー</param>
		/// <param name="aiGroupID">AIの種類</param>
		public void Open(HeroRingMenu parentMenu, Hero.HeroAIGroupID aiGroupID)
		{
			this.parentMenu = parentMenu;
			aiID = aiGroupID;
			hero        = Hero.GetHeroGameObject(parentMenu.HeroModel);
			// Stays subscribed until Finalize removes the handler.
			hero.OnHeroAIChanged += OnHeroAIChanged;


			if (parentMenu.HeroModel.IsStatusAilment)
			{
				ChangeButtonColorBright(false, false);
			}
			else if (hero.HeroAI == aiGroupID)
			{
				// The previously selected item is brightened and enabled (isEnabledChange defaults
				// to true) before this item takes over the static reference.
				if (currentSelectedItem != null)
				{
					currentSelectedItem.ChangeButtonColorBright(true);
				}

				ChangeButtonColorBright(false);
				currentSelectedItem = this;
			}

			// 表示状態のセット				
			switch (aiGroupID)
			{
			case Hero.HeroAIGroupID.ATKMode:
				aiIcon.spriteName = "icon-switch-ai-attack";
				break;

			case Hero.HeroAIGroupID.DEFMode:
				aiIcon.spriteName = "icon-switch-ai-defense";
				break;

			case Hero.HeroAIGroupID.FreeMode:
				aiIcon.spriteName = "icon-switch-ai-off";
				break;

			case Hero.HeroAIGroupID.SearchMode:
				aiIcon.spriteName = "icon-switch-ai-search";
				break;

			default:
				break;
			}

			aiLabel.text = aiGroupID.AIItemLabel();
		}

		/// <summary>
		/// メニュー閉じるときに呼ばれる
		/// </summary>
		public void Finalize()
		{
			hero.OnHeroAIChanged -= OnHeroAIChanged;
		}

		/// <summary>
		/// メニュー選択時に呼ばれるコールバック
		/// </summary>
		public override void OnMenuClick()
		{
			hero.ChangeHeroAI(aiID);
			hero.PlayAISelectVoice();
		}

		/// <summary>
		/// ロングタップ時に呼ばれるコールバック
		/// </summary>
		public override void OnMenuLongTap()
		{
			return;
		}

		//hero にAIが変更されたときに呼ばれるコールバック。　ボタンをグレー固定にする
		void OnHeroAIChanged(Hero.HeroAIGroupID aiGroupID)
		{
			// Update re-checks the hero's state every frame, so this dimmed state lasts only while
			// Update's own conditions agree with it.
			if (aiGroupID == Hero.HeroAIGroupID.ConfuseMode
				|| aiGroupID == Hero.HeroAIGroupID.EscapeMode
				|| aiGroupID == Hero.HeroAIGroupID.ProvokeMode)
			{
				ChangeButtonColorBright(false, false);
			}
			else
			{
				// Only the item whose mode matches is dimmed and recorded as selected. Every other
				// item is brightened and enabled.
				if (aiID == aiGroupID)
				{
					ChangeButtonColorBright(false);
					currentSelectedItem = this;
				}
				else
				{
					ChangeButtonColorBright(true);
				}				
			}
		}

		//ボタンの色の設定。  
		void ChangeButtonColorBright(bool bright, bool isEnabledChange = true)
		{
			// Because isEnabledChange defaults to true, a one-argument call always leaves the
			// button clickable.
			button.SetBrightnessImmediate(bright);
			button.isEnabled = isEnabledChange;
		}

		/// <summary>
		/// リングメニュー用 プレスフラグ
		/// </summary>
		/// <param name="isPress"></param>
		void OnPress(bool isPress)
		{
			// Both the press and the release are forwarded. The skill item forwards only the
			// press.
			BattleCamera.EnableNgui(isPress);
		}
	}
}
