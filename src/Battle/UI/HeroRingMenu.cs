/*
 * Ring menu for a player hero, kept as a single static instance. Open refuses enemy heroes or a
 * second menu, spawns the prefab, sets the hero and thumbnail before Init, and turns NGUI input
 * off. Init fills four AI mode items and, for a hero with an active skill, one skill item, unless
 * the hero is an enemy or auto mode is on. Close finalizes the AI items in the case where they
 * were added and turns NGUI input back on.
 */
using BattleModel;

using DataModel;
using static Battle.Hero;

using Sisters;

using UnityEngine;

namespace Battle.UI {
	public class HeroRingMenu : RingMenuBase {
		public static HeroRingMenu Menu { get; private set; }

		private BattleHeroThumb heroThumb;

		public BattleHeroModel HeroModel { get; private set; }

		public override bool IsSelectedNguiModeOff { get { return true; } }

		/// <summary>
		/// Order here sets the item slots, ATKMode taking slot 0 and FreeMode slot 3.
		/// </summary>
		private HeroAIGroupID[] aiItems =
			new HeroAIGroupID[] {
				HeroAIGroupID.ATKMode,
				HeroAIGroupID.DEFMode,
				HeroAIGroupID.SearchMode,
				HeroAIGroupID.FreeMode
			};

		public static void Open(BattleHeroThumb heroThumb, BattleHeroModel heroModel) {
			if (Menu != null || !heroModel.IsPlayerGroup()) {
				return;
			}

			var ringObject = BattleUIController.Instance.Spawn("Prefabs/SceneBattle/UI/RingMenu/BattleHeroRingMenu",
				BattleUIController.BattleUILayer.SelectedThumbnail, true);

			var script = ringObject.GetComponent<HeroRingMenu>();
			if (script == null) {
				script = ringObject.AddComponent<HeroRingMenu>();
			}

			script.HeroModel = heroModel;
			script.heroThumb = heroThumb;

			script.Init();

			BattleSound.PlaySE("Play_SE_RINGMANU", null);

			Menu = script;

			BattleCamera.EnableNgui(false);
		}

		public override void Init() {
			base.Init();

			if (HeroModel.IsEnemyGroup() ||
				Battalion.IsAutoMode) {
				return;
			}

			ShowItems();

			SetAnchors(this.heroThumb);
		}

		public override void Close() {
			if (Menu == this) {
				Menu = null;
			}

			// Items are finalized only for a player hero outside auto mode, the case in which Init
			// adds them.
			if (HeroModel.IsPlayerGroup() && !Battalion.IsAutoMode) {
				foreach (var item in menuItems) {
					if (item == null) {
						continue;
					}

					var scr = item.GetComponent<HeroRingMenuAIItem>();
					if (scr != null) {
						scr.Finalize();
					}
				}
			}

			base.Close();

			BattleCamera.EnableNgui(true);
		}

		public UIButtonAOE GetButtonItem(HeroAIGroupID aiType) {
			foreach (var item in menuItems) {
				var scr = item.GetComponent<HeroRingMenuAIItem>();
				if (scr != null) {
					if (scr.AIType == aiType) {
						return item.GetComponent<UIButtonAOE>();
					}
				}
			}
			return null;
		}

		public UIButtonAOE GetSkillButton() {
			foreach (var item in menuItems) {
				var scr = item.GetComponent<HeroRingMenuSkillItem>();
				if (scr != null) {
					// Returns the first skill item's button; ShowItems adds at most one.
					return scr.GetComponent<UIButtonAOE>();
				}
			}
			return null;
		}

		private void ShowItems() {
			int itemCount = 0;

			foreach (var aiType in aiItems) {
				var item = AddItem("Prefabs/SceneBattle/UI/RingMenu/BattleHeroRingMenuAIItem", itemCount);
				++itemCount;
				var scr = item.GetComponent<HeroRingMenuAIItem>();
				scr.Open(this, aiType);
			}

			var heroParam = HeroModel.HeroParam;
			if (heroParam != null) {
				if (heroParam.HasSkill) {
					GameObject skillItem = null;
					// Only an active skill adds an item, taking slot 4 after the four AI items.
					if (heroParam.SkillType == HeroSkillType.active) {
						skillItem = AddItem("Prefabs/SceneBattle/UI/RingMenu/BattleHeroRingMenuSkillItem", itemCount);
						++itemCount;

						var scr = skillItem.GetComponent<HeroRingMenuSkillItem>();
						scr.Open(this);
					}
				}
			}

			ShowEmptyItems();
		}
	}
}
