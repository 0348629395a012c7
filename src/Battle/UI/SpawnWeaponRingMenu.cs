
/*
 * A ring menu for building siege weapons from the player's building, with one item per weapon deck
 * slot. Open keeps a single static Menu, spawns the prefab on the SelectedThumbnail layer, sets
 * the owner and thumb, and only then runs Init. Init adds items only for the player's own building
 * outside auto mode. Each item maps its valid-slot index into the deck's ValidSlots. Every frame
 * it redraws the count, cost, production gauge and tint, and a click sends a create-weapon order
 * and closes the menu.
 */
using UnityEngine;

using Sisters;
using DataModel;
using BattleModel;

namespace Battle.UI
{
	public class SpawnWeaponRingMenu : RingMenuBase
	{
		/// <summary>
		/// The single open menu. Open does nothing while this is set.
		/// </summary>
		public static SpawnWeaponRingMenu Menu { get; private set; }
		private BattleBuildingThumb buildingThumb;

		public static void Open(BattleBuildingThumb buildingThumb, BattleBuildingModel building)
		{
			if (Menu != null)
			{
				return;
			}
			GameObject go = BattleUIController.Instance.Spawn(
				"Prefabs/SceneBattle/UI/RingMenu/BattleSpawnWeaponRingMenu",
				BattleUIController.BattleUILayer.SelectedThumbnail,
				true);
			if (go == null)
			{
				return;
			}

			SpawnWeaponRingMenu menu = go.GetComponent<SpawnWeaponRingMenu>();
			if (menu == null)
			{
				// A component is added if the prefab lacks one.
				menu = go.AddComponent<SpawnWeaponRingMenu>();
			}
			// Both references must be set before Init, which reads them.
			menu.ownerModel = building;

			menu.buildingThumb = buildingThumb;
			menu.Init();
			BattleSound.PlaySE("Play_SE_RINGMANU", null);

			Menu = menu;
		}

		public override void Init()
		{
			base.Init();

			// For an enemy building or in auto mode, only the base setup runs and no items are
			// shown.
			if (ownerModel.IsEnemyGroup() || Battalion.IsAutoMode)
			{
				return;
			}

			this.ShowItems();
			SetAnchors(this.buildingThumb);
		}

		public override void Close()
		{
			// Cleared only when it refers to this instance, so closing an older menu cannot clear
			// a newer one.
			if (Menu == this)
			{
				Menu = null;
			}

			base.Close();
		}

		public UIButtonAOE GetButtonItem(WeaponSiegeType weaponType)
		{
			// Returns the button of the first item whose weapon type matches, or null.
			foreach (var itemObj in this.menuItems)
			{
				var item = itemObj.GetComponent<SpawnWeaponRingMenuItem>();
				if(item.WeaponType == weaponType)
				{
					return item.gameObject.GetComponent<UIButtonAOE>();
				}
			}
			return null;

		}

		private void ShowItems()
		{
			// i is the ring position and validIndex counts only valid slots. Slots [valid,
			// invalid, valid] give items at positions 0, 1 and 2, with validIndex 0, a filler, and
			// 1.
			int validIndex = 0;
			var slots = BattleCondition.MyArmy.WeaponDeck.Slots;
			for (int i = 0; i < slots.Count; ++i)
			{
				var slot = BattleCondition.MyArmy.WeaponDeck.Slots[i];
				if (!slot.isValid)
				{
					// レイアウトを維持するためにダミーオブジェクトを挿入
					AddItem("Prefabs/SceneBattle/UI/RingMenu/BattleEmptyMenuItem", i);
					continue;
				}

				var thumbObj = this.AddItem("Prefabs/SceneBattle/UI/RingMenu/BattleSpawnWeaponRingMenuItem", i);
				var thumb = thumbObj.GetComponent<SpawnWeaponRingMenuItem>();
				thumb.Init(this, validIndex, this.ownerModel as BattleBuildingModel);
				validIndex++;
			}

			// Any remaining positions are filled after the deck slots.
			this.ShowDestructItem();
			this.ShowEmptyItems();
		}
	}

	public class SpawnWeaponRingMenuItem : RingMenuItemBase
	{
		private SpawnWeaponRingMenu parentMenu;
		private WeaponSiegeDeployable weaponInfo;
		private BattleBuildingModel ownerBuilding;
		private int validSlotIndex;

		[SerializeField]
		private UISprite maxCountSprite;

		[SerializeField]
		private UISprite countSprite;

		[SerializeField]
		private GameObject weaponInfoObj;

		[SerializeField]
		private BattleUIProductionGauge productionGauge;

		private BattleBattalionModel battalionModel;
		/// <summary>
		/// Both start at -1, so the first Update always draws the count and the cost.
		/// </summary>
		private int prevCount;
		private int prevBR;

		public WeaponSiegeType WeaponType
		{
			get { return this.weaponInfo.WeaponSiegeType; }
		}

		// ---------------- methods

		/// <summary>
		/// Initialization
		/// </summary>
		/// <param name="parentMenu">parent menu</param>
		/// <param name="validSlotIndex">index among valid weapon slots</param>
		/// <param name="ownerBuilding">owner building</param>
		public void Init(SpawnWeaponRingMenu parentMenu, int validSlotIndex, BattleBuildingModel ownerBuilding)
		{
			this.parentMenu = parentMenu;
			this.ownerBuilding = ownerBuilding;
			this.validSlotIndex = validSlotIndex;

			battalionModel = BattleBattalionModel.Get(BattleCondition.MyArmy.GroupID);
			this.productionGauge.IsNoUpdateScale = true;

			// This index matches the validIndex counting in ShowItems.
			this.weaponInfo = BattleCondition.MyArmy.WeaponDeck.ValidSlots[validSlotIndex].Model;
			SetThumbnail("Prefabs/Atlas/ui-BattleAtlas", this.weaponInfo.ThumbnailGraphic, Color.white);
			SetBattleResourceSprite(this.weaponInfo.Cost);
			// The cap is drawn as a single number sprite.
			this.maxCountSprite.spriteName = string.Format("txt-num-{0}", this.weaponInfo.SiegeCountCap);

			weaponInfoObj.SetActive(true);
			this.productionGauge.CachedGameObject.SetActive(false);
			prevCount = -1;
			prevBR = -1;

			// Runs once now so the count is shown at once rather than on the next frame.
			this.Update();
		}

		private void Update()
		{
			int currentCount = battalionModel.GetExistWeaponSiegeCount(weaponInfo.WeaponSiegeType);
			if(currentCount != prevCount){
				this.countSprite.spriteName = string.Format("txt-num-{0}", currentCount);
				prevCount = currentCount;
			}
			this.UpdateUI();
		}

		public override void OnMenuClick()
		{
			if (!this.CanBuild())
			{
				return; // 何もしない
			}

			// A sync battle sends the order through PhotonCommand with a freshly created model
			// key. Otherwise a local CreateWeaponCommand is constructed.
			if (BattleCondition.IsSync)
			{
				BattleBaseCtrl.SyncInstance.PhotonCommand.SendCreateWeapon(
					validSlotIndex,
					this.ownerBuilding.Position,
					BattleBasicModel.CreateModelKey(DataModel.BattleCondition.MyArmy.GroupID),
					this.ownerBuilding);
			}
			else
			{
				new CreateWeaponCommand( 
					DataModel.BattleCondition.MyArmy.GroupID, 
					validSlotIndex,
					this.ownerBuilding.Position,
					this.ownerBuilding,
					null,
					0d);
			}

			//メニューを閉じる
			if (this.parentMenu != null)
			{
				// The menu closes after every order that passes CanBuild.
				this.parentMenu.Close();
			}
		}

		public override void OnMenuLongTap()
		{
		}

		/// <summary>
		/// 生産可能かどうかを返す
		/// </summary>
		private bool CanBuild()
		{
			return battalionModel.CanSortieWeapon(this.weaponInfo.WeaponSiegeType);
		}


		// 見た目を変化させたり
		private void UpdateUI()
		{
			if (this.ownerBuilding == null)
			{
				return;
			}

			// The production gauge replaces the info panel while the building produces a weapon of
			// this type. The activeSelf checks make the swap happen only when the state actually
			// changes.
			if (this.ownerBuilding.ProductingObject != null)
			{
				BattleWeaponModel model = this.ownerBuilding.ProductingObject as BattleWeaponModel;
				if (model != null && model.WeaponSiegeType == this.WeaponType)
				{
					if (!this.productionGauge.CachedGameObject.activeSelf)
					{
						weaponInfoObj.SetActive(false);
						this.productionGauge.CachedGameObject.SetActive(true);
					}
				}
				else if (this.productionGauge.CachedGameObject.activeSelf)
				{
					weaponInfoObj.SetActive(true);
					this.productionGauge.CachedGameObject.SetActive(false);
				}
			}
			else if (this.productionGauge.CachedGameObject.activeSelf)
			{
				weaponInfoObj.SetActive(true);
				this.productionGauge.CachedGameObject.SetActive(false);
			}

			// The cost sprite is redrawn only when the cost changes.
			int currentCost = this.weaponInfo.Cost;
			if(currentCost != this.prevBR){
				this.prevBR = currentCost;
				SetBattleResourceSprite(currentCost);
			}

			this.UpdateSortieGauge();

			this.UpdateThumbnailColor();
		}

		private void UpdateSortieGauge()
		{
			if (this.productionGauge == null)
				return;

			BattleWeaponModel model = this.ownerBuilding.ProductingObject as BattleWeaponModel;

			// Only the item whose weapon type is being produced updates the gauge.
			if (model == null || model.WeaponSiegeType != this.WeaponType)
				return;

			this.productionGauge.ProgressValue = model.SortieProgress;
			// 分秒単位に丸める
			int remainingTime = Mathf.CeilToInt(model.SortieRemainingTime);
			this.productionGauge.RemainingTimeLabel = TimeFormat.BuildingTime(remainingTime);
		}

		// サムネイルの可否を変えたりするメソッド
		private void UpdateThumbnailColor()
		{
			// The item being produced stays white and bright even if CanBuild fails. Other items
			// go grey and dim when CanBuild fails.
			Color color = Color.white;

			BattleWeaponModel model = this.ownerBuilding.ProductingObject as BattleWeaponModel;
			if (model != null && model.WeaponSiegeType == this.WeaponType)
			{
				color = Color.white;
				// ボタン輝度
				this.button.SetBrightnessImmediate(true);
			}
			else
			{
				// BRチェック
				if (!this.CanBuild())
				{
					color = Color.gray;
					// ボタン輝度
					this.button.SetBrightnessImmediate(false);
				}
				else
				{
					// ボタン輝度
					this.button.SetBrightnessImmediate(true);
				}
			}

			this.ChangeColor(color);
		}
	}
}
