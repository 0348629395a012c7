/*
 * Implements the ring menu for sending heroes out from a building thumbnail, with at most one menu
 * open at a time through the static Menu. Open spawns the prefab, adds the component if it is
 * missing, and sets the owner and the thumbnail before Init, because Init reads both. For an own
 * building outside auto mode, Init adds one item per hero, a destroy item on frontline bases and
 * empty frames in the free slots. It may also show the one-time BR factor popup. Close clears Menu
 * only when it points to this menu, and closes the popup.
 */
using UnityEngine;

namespace Battle.UI
{
	/// <summary>
	/// リングメニューのベース（フィールドシーン上に配置されている、対象をぐるぐる囲むメニュー）
	/// </summary>
	public class SpawnHeroRingMenu : RingMenuBase
	{
		/// <summary>
		/// 指揮官出陣リング
		/// </summary>
		public static SpawnHeroRingMenu Menu { get; private set; }

		public static void Open(BattleBuildingThumb buildingThumb, BattleModel.BattleBuildingModel building)
		{
			// While a menu is open, further Open calls do nothing until Close clears Menu.
			if (Menu != null) { return; } // リングをもう出している場合は出さない

			GameObject ringMenu = BattleUIController.Instance.Spawn("Prefabs/SceneBattle/UI/RingMenu/BattleHeroRingMenu", BattleUIController.BattleUILayer.SelectedThumbnail, true);
			if (ringMenu == null)
			{
				return;
			}

			var menu = ringMenu.GetComponent<SpawnHeroRingMenu>();
			if (menu == null)
			{
				menu = ringMenu.AddComponent<SpawnHeroRingMenu>();
			}
			
			menu.ownerModel = building;
			menu.buildingThumb = buildingThumb;
			menu.Init();

			BattleSound.PlaySE("Play_SE_RINGMANU");
			Menu = menu;
		}

		private BattleBuildingThumb buildingThumb;

		private BattleModel.BattleBattalionModel battalion;

		/// <summary>
		/// 初期化時に呼ばれる
		/// </summary>
		public override void Init()
		{
			base.Init();

			// Enemy buildings and auto mode get an empty menu without anchors. battalion stays
			// null in that case.
			if (ownerModel.IsEnemyGroup() || Battalion.IsAutoMode) { return; }
			battalion = BattleModel.BattleBattalionModel.Get(ownerModel.GroupId);

			ShowItems();
			SetAnchors(buildingThumb);
		}
		/// <summary>
		/// 解放時に呼ばれる
		/// </summary>
		public override void Close()
		{
			if (Menu == this)
			{
				Menu = null;
			}

			// The popup is closed before the base class unspawns the menu.
			SpawnHeroSortieBrFactor.Close();

			base.Close();
			battalion = null;
		}

		protected override void LateUpdate()
		{
			// Once any hero has been sent out, the one-time discount popup is no longer relevant
			// and is closed.
			if (SpawnHeroSortieBrFactor.IsOpen && battalion.HeroSortieCount > 0)
			{
				SpawnHeroSortieBrFactor.Close();
			}
			base.LateUpdate();
		}

		public UIButtonAOE GetButtonItem(int index)
		{
			if (index >= 0 && index < menuItems.Length)
			{
				// Expects the slot to hold an item. Every slot is filled once ShowEmptyItems has
				// run.
				return menuItems[index].GetComponent<UIButtonAOE>();
			}
			return null;
		}

		/// <summary>
		/// アイテムを出現させる
		/// </summary>
		private void ShowItems()
		{
			int addNum = 0;

			// The heroes come from the player's own army. The building is passed to each item as
			// the place to send the hero from.
			BattleModel.BattleHeroModel[] heroes = BattleModel.BattleBattalionModel.Get(DataModel.BattleCondition.MyArmy.GroupID).Heroes;
			BattleModel.BattleBuildingModel building = ownerModel as BattleModel.BattleBuildingModel;
			for (int i = 0, max = heroes.Length; i < max; ++i)
			{
				BattleModel.BattleHeroModel heroModel = heroes[i];
				if (heroModel == null)
				{
					continue;
				}

				//--戦場の指揮官をセット--
				GameObject heroObj = AddItem("Prefabs/SceneBattle/UI/RingMenu/BattleSpawnHeroRingMenuItem", addNum);
				// Only non-null heroes advance addNum, so the hero items sit in consecutive slots
				// from 0.
				++addNum;

				var ringMenu = heroObj.GetComponent<SpawnHeroRingMenuItem>();
				ringMenu.Init(this, heroModel.ModelKey, building);
			}

			//フロントライン側は解体ボタンをいれておく
			if (ownerModel is BattleModel.BattleFrontlineBaseModel)
			{
				ShowDestructItem();
			}

			//足りない部分を埋めてあげる
			ShowEmptyItems();

			// Shown only before the first sortie, and only when the one-time soldier BR reduction
			// exists. The value is ToRate of (MILLION - RateBaseValue), multiplied by 100.
			if (battalion.HeroSortieCount == 0 && battalion.activeArmy.SoldierBRReduceOnlyOnceFactor.HasFactor)
			{
				double rateOnlyOnce = DataModel.Permillion.ToRate(DataModel.Permillion.MILLION - battalion.activeArmy.SoldierBRReduceOnlyOnceFactor.RateBaseValue) * 100;
				SpawnHeroSortieBrFactor.Show(rateOnlyOnce, transform);
			}
		}

	}
}
