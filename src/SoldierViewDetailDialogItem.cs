/*
 * Shows the stats of one soldier type in the detail dialog and, depending on the mode, offers
 * training, stopping a building's training, or dismissal. Both public Setup overloads fill the
 * view through the private Setup and then call ModeSetUp. ModeSetUp shows one action button and,
 * for Train with a building or for Dismiss, builds the count spinner that the button handler
 * opens. Stats come from DeckService either as basic values or as the player's values. When a
 * lower-level soldier is given, each label is colored by the difference. When an action finishes,
 * OnTargetExecuteComplete returns to the root for Train, or sets a flag so that ActiveScreen
 * removes this screen.
 */
using DataModel;
using Sisters;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 兵士の詳細ダイアログの表示周りの共通項目です。
///
/// </summary>
public class  SoldierViewDetailDialogItem : SoldierDetailDialogItem
{

	/// <summary>
	/// 造兵所
	/// </summary>
	private IProduceSoldierBuilding building;
	/// <summary>
	/// 兵士の種類
	/// </summary>
	private int soldierTypeId;
	/// <summary>
	/// 兵士のモデル
	/// </summary>
	private ISoldier soldier;
	/// <summary>
	/// 一つ下のモデル
	/// </summary>
	private ISoldier soldier1LVDown;


	/// <summary>
	/// 兵士数選択スピナー
	/// </summary>
	private ISoldierCountSpinner spinner;

	/// <summary>
	/// 詳細が完結したかどうか
	/// </summary>
	private bool isCompleteTargetExecute;

	/// <summary>
	/// The display mode.
	/// </summary>
	private SoldierDetailDialogItem.Mode displayMode;

	/// <summary>
	/// 背景色を変化させるコンポーネント
	/// </summary>
	[SerializeField]
	private StatusColor statusColor;

	/// <summary>
	/// 初期設定
	/// </summary>
	/// <param name="soldierTypeId">兵士タイプID.</param>
	/// <param name="mode">ダイアログのモード.</param>
	/// <param name="showBasicParam">基礎情報を直接表示するのか.</param>
	/// <param name="soldierTypeId1LVDown">一つランクを下げた時のモデル ID.</param>
	public void Setup(int soldierTypeId, Mode mode, bool showBasicParam, int soldierTypeId1LVDown = -1)
	{
		this.buttonArea.SetActive(true);
		this.Setup(soldierTypeId, showBasicParam, soldierTypeId1LVDown);
		// Must follow Setup, which hides all three buttons and loads the soldier that ModeSetUp
		// uses for the spinner.
		this.ModeSetUp(mode);
	}

	/// <summary>
	/// The setup.
	/// </summary>
	/// <param name="building">Building.</param>
	/// <param name="soldierId">Soldier identifier.</param>
	/// <param name="mode">Mode.</param>
	/// <param name="showBasicParam">If set to <c>true</c> show basic parameter.</param>
	/// <param name="soldierTypeId1LVDown">Soldier type identifier one LV down.</param>
	public void Setup(IProduceSoldierBuilding building, int soldierId, Mode mode, bool showBasicParam, int soldierTypeId1LVDown)
	{
		this.buttonArea.SetActive(true);
		// Train mode needs this building to show its button, and OnClickDiscontinue needs it to
		// act.
		this.building = building;
		this.Setup(soldierId, showBasicParam, soldierTypeId1LVDown);
		this.ModeSetUp(mode);
	}

	/// <summary>
	/// Ons the click train.
	/// </summary>
	public void OnClickTrain()
	{
		// Capacity is checked again at click time. When trained plus queued soldiers reach
		// capacity, only an error dialog is shown.
		if (this.CheckMaxSoldierCount())
		{
			UICommonDialog.Show(DMUtility.GetDicMappedString("CITY_ERROR_DIALOG_LIMIT_KEEP_SOLDIER_DES"), UICommonDialog.ButtonStyle.Positive, DMUtility.GetDicMappedString("CITY_ERROR_DIALOG_LIMIT_KEEP_SOLDIER_OK"), (int type) => { });
			return;
		}

		// 入手できる首都の文明
		List<int> useCivilizations = this.soldier.Technology == null ? new List<int>() : new List<int>(this.soldier.Technology.BelongsToCivilizations);

		// 特定の文明のみ使用できるので確認ポップアップ
		if (useCivilizations.Count == 1 && Model.Instance.D.City.PlayerCivilization.CurrentCivilization.CivilizationID != useCivilizations[0])
		{
			// Reached when the soldier's technology belongs to exactly one civilization that is
			// not the player's current one; a soldier with no technology gives an empty list and
			// skips this. Button 0 cancels; any other index opens the spinner.
			UICommonDialog.Show(DMUtility.GetDicMappedString("CITY_DIALOG_BUILDING_LIST_SOLDIER_PRODUCE_UNIQUE_SOLDIER_DES"), UICommonDialog.ButtonStyle.Negative, DMUtility.GetDicMappedString("CITY_DIALOG_BUILDING_LIST_SOLDIER_PRODUCE_UNIQUE_SOLDIER_NO"), UICommonDialog.ButtonStyle.Positive, DMUtility.GetDicMappedString("CITY_DIALOG_BUILDING_LIST_SOLDIER_PRODUCE_UNIQUE_SOLDIER_OK"), (int btnType) =>
			{
				if (btnType == 0)
				{
					return;
				}

				this.spinner.Show();
			});
			return;
		}

		// The spinner exists only when ModeSetUp ran in Train mode with a building, and it was
		// given OnTargetExecuteComplete as its callback.
		this.spinner.Show();
	}

	/// <summary>
	/// 兵士訓練停止をしたいとき用です。
	/// </summary>
	public void OnClickDiscontinue()
	{
		// Stopping training needs the building passed to the second Setup overload; without it the
		// click does nothing.
		if (this.building == null)
		{
			return;
		}

		// Captured by both dialog callbacks. It is set when training is actually stopped and read
		// by the last callback to decide whether to show the notification.
		bool isUpdateResource = false;

		// Nothing happens when the building has no unfinished soldiers.
		if (this.building.NumberNotReady > 0)
		{
			string message = "CITY_DIALOG_BUILDING_CONFIRM_CANCEL_PRODUCE_SOLDIER_DES";
			string positive = "CITY_DIALOG_BUILDING_CONFIRM_CANCEL_PRODUCE_SOLDIER_OK";
			string negative = "CITY_DIALOG_BUILDING_CONFIRM_CANCEL_PRODUCE_SOLDIER_NO";
			var capacity = Model.Instance.D.City.Capacity;

			// リソースが余剰になってしまう場合.
			var cost = this.building.GetCost() * this.building.NumberNotReady;
			// The refund for all unfinished soldiers (unit cost times NumberNotReady) is added to
			// current stock, and any resource over city capacity switches to the warning wording.
			// E.g. food 50 x 4 queued = 200, plus 900 held = 1100 against capacity 1000, picks the
			// resource message.
			var player = Model.Instance.D.City.Player;
			cost.Add(player.Food, player.Wood, player.Stone, player.Gold);
			if (cost.Food > capacity.Food || cost.Wood > capacity.Wood || cost.Stone > capacity.Stone || cost.Gold > capacity.Gold)
			{
				message = "CITY_DIALOG_BUILDING_CONFIRM_CANCEL_PRODUCE_SOLDIER_RESOURCE_DES";
				positive = "CITY_DIALOG_BUILDING_CONFIRM_CANCEL_PRODUCE_SOLDIER_RESOURCE_OK";
				negative = "CITY_DIALOG_BUILDING_CONFIRM_CANCEL_PRODUCE_SOLDIER_RESOURCE_NO";
			}

			string text = DMUtility.GetDicMappedString(message);

			// The message is formatted with the soldier name. The negative button is listed first,
			// so index 1 is the confirm button.
			UICommonDialog.Show(
				string.Format(text, this.soldier.Name),
				UICommonDialog.ButtonStyle.Negative,
				DMUtility.GetDicMappedString(negative),
				UICommonDialog.ButtonStyle.Positive,
				DMUtility.GetDicMappedString(positive),
				(index) =>
				{
					// OK
					if (index == 1)
					{
						// Checked again at confirm time, so a queue that emptied while the dialog
						// was open stops nothing. Otherwise the observer entry is removed,
						// training is stopped, and the home view and resource labels are updated.
						if (0 < this.building.NumberNotReady)
						{
							Model.Instance.DObserver.RemoveOnProduceSoldierBuilding(this.building.BuildingId);
							this.building.StopTraining();
							Home.HomeCtrl.Instance.TrainSoldier(this.building.BuildingId, false);
							UISceneManager.Instance.ResourcesUI.RefreshLabels();
							isUpdateResource = true;
						}
					}
				},
				true,
			    delegate
				{
					if (isUpdateResource)
					{
						// The notification completes with OnTargetExecuteComplete, which in
						// Discontinue mode sets the flag that closes this screen on its next
						// activation.
						UISceneManager.Instance.ShowNotificationText(DMUtility.GetDicMappedString("CITY_DIALOG_BUILDING_FINISH_CANCEL_PRODUCE_SOLDIER_DES"), this.OnTargetExecuteComplete);
					}
		    	}
				);
		}
	}

	/// <summary>
	/// Ons the click dismiss.
	/// </summary>
	public void OnClickDismiss()
	{
		// Dismissal is refused while any soldier of this type is still in training; this is the
		// same condition that sets the button's brightness in ModeSetUp.
		if (Model.Instance.D.City.GetNumberSoldiersNotReady(this.soldierTypeId) > 0)
		{
			UICommonDialog.ButtonStyle style = UICommonDialog.ButtonStyle.Positive;
			UICommonDialog.Show(DMUtility.GetDicMappedString("CITY_ERROR_DIALOG_NOT_DISMIS_TRAINING_DES"), style, DMUtility.GetDicMappedString("CITY_ERROR_DIALOG_NOT_DISMIS_TRAINING_OK"), (int type) => { });
			return;
		}

		this.spinner.Show();
	}

	/// <summary>
	/// アクティブだよー
	/// </summary>
	public override void ActiveScreen()
	{
		// Removes this screen only after OnTargetExecuteComplete has set the flag, which happens
		// in modes other than Train.
		if (this.isCompleteTargetExecute)
		{
			UISceneManager.Instance.RemoveScreen();
		}
	}

	/// <summary>
	/// Setup the specified soldierId, showBasicParam and soldierTypeId1LVDown.
	/// </summary>
	/// <param name="soldierId">Soldier identifier.</param>
	/// <param name="showBasicParam">If set to <c>true</c> show basic parameter.</param>
	/// <param name="soldierTypeId1LVDown">Soldier type identifier one LV down.</param>
	private void Setup(int soldierId, bool showBasicParam, int soldierTypeId1LVDown)
	{
		// The id is kept as soldierTypeId for the not-ready checks used by dismissal.
		this.soldierTypeId = soldierId;
		// Reset so a lower-level soldier from an earlier Setup is not compared. A negative
		// soldierTypeId1LVDown, such as the default -1, means no comparison.
		this.soldier1LVDown = null;

		// Basic values come from GetSoldierBasic and player values from GetSoldier. The
		// lower-level soldier is read from the same source, so the differences compare like with
		// like.
		if (showBasicParam)
		{
			this.soldier = Model.Instance.D.DeckService.GetSoldierBasic(soldierId);
			if (soldierTypeId1LVDown >= 0)
			{
				this.soldier1LVDown = Model.Instance.D.DeckService.GetSoldierBasic(soldierTypeId1LVDown);
			}
		}
		else
		{
			this.soldier = Model.Instance.D.DeckService.GetSoldier(soldierId);
			if (soldierTypeId1LVDown >= 0)
			{
				this.soldier1LVDown = Model.Instance.D.DeckService.GetSoldier(soldierTypeId1LVDown);
			}
		}

		this.headArea.SetActive(false);
		this.HeadTitle = "SOLDIER_DETAIL_MAIN_TITLE";
		this.topHeaderLabel.text = soldier.SoldierMaster.Name;
		this.infoBarLabel.text = Model.Instance.D.UIDicMapping.Get("POOL_SOLDIER_NUMBER");
		this.infoBarValueLabel.text = Model.Instance.D.City.GetSoldierCount(this.soldier.ID).ToString();
		this.thumbnailSprite.spriteName = this.soldier.Graphic2d;

		this.SetNormalText();
		this.SetTextColor();

		// スキルアイコンの設定
        this.statusUpIcon.Setup(soldier);

		this.descriptionLabel.text = this.soldier.Description;

		// Cleared on each Setup so a reused instance does not remove itself on its next
		// activation.
		this.isCompleteTargetExecute = false;

		var technology = this.soldier.Technology;
		// A soldier without a technology is treated as level 1 and, below, age 1.
		int level = technology == null ? 1 : technology.Level;
		this.SetThumbnailLight(level);
		int age = technology == null ? 1 : technology.Age;
		this.DisplayTechnologyAge(age);

		var city = Model.Instance.D.City;
		this.SetCountLabel(city.GetSoldierCount(soldierId), city.SoldierCapacity, false);
		this.SetCategoryIconSpriteName(this.soldier.SoldierCategory.ToSpriteIconName(false));

		// All action buttons start hidden; ModeSetUp shows the one for the chosen mode, and None
		// leaves all hidden.
		this.trainButton.gameObject.SetActive(false);
        this.discontinueButton.gameObject.SetActive(false);
		this.dismissButton.gameObject.SetActive(false);
	}

	/// <summary>
	/// The mode set up.
	/// </summary>
	/// <param name="mode">Mode.</param>
	private void ModeSetUp(Mode mode)
	{
		this.displayMode = mode;
		switch (mode)
		{
			case SoldierDetailDialogItem.Mode.Train:
				if (this.building != null)
				{
					this.trainButton.gameObject.SetActive(true);
					// Brightness is on only while trained plus queued soldiers are below capacity.
					// Train mode without a building shows no button and builds no spinner.
					this.trainButton.SetBrightnessImmediate(!this.CheckMaxSoldierCount());
					this.spinner = new SoldierForTrainSpinner(this.building, this.soldier.ID, this.OnTargetExecuteComplete);
				}

				break;
            case Mode.Discontinue:
                this.discontinueButton.gameObject.SetActive(true);
                break;
			case SoldierDetailDialogItem.Mode.Dismiss:
				this.dismissButton.gameObject.SetActive(true);
			    // Bright only when no soldier of this type is in training.
			    this.dismissButton.SetBrightnessImmediate(Model.Instance.D.City.GetNumberSoldiersNotReady(this.soldierTypeId) == 0);
                this.spinner = new SoldierForDismissSpinner(this.soldier.ID, null, this.OnTargetExecuteComplete, null);
				break;
		}

		// Repositioned after the button states change, so the layout follows whichever button is
		// active.
		this.buttonArea.GetComponent<UISmartGrid>().Reposition();
	}

	/// <summary>
	/// 各ステータスの値を表示します
	/// </summary>
	private void SetNormalText()
	{
		// 生産時間を表示する。
		this.productionCostLabel.text = DMUtility.UINumberFormatter(this.soldier.ProductionCost, false, 0, true, DMUtility.UINFSignPlusMinus.normal, false);

		// HP表示ラベル
		this.healthLabel.text = DMUtility.UINumberFormatter(this.soldier.Health, false, 0, true, DMUtility.UINFSignPlusMinus.normal, false);
		// 攻撃力のラベル
		this.attackLabel.text = DMUtility.UINumberFormatter(this.soldier.Attack, false, 0, true, DMUtility.UINFSignPlusMinus.normal, false);
		// 守備力表示ラベル
		this.defLabel.text = DMUtility.UINumberFormatter(this.soldier.Defense, false, 0, true, DMUtility.UINFSignPlusMinus.normal, false);
		// 遠距離防御力表示ラベル
		this.rangeDefLabel.text = DMUtility.UINumberFormatter(this.soldier.RangeDefense, false, 0, true, DMUtility.UINFSignPlusMinus.normal, false);

		// 移動速度表示ラベル
		this.mobilityLabel.text = DMUtility.UINumberFormatter(this.soldier.MoveSpeed, false, 0, true, DMUtility.UINFSignPlusMinus.normal, false);
		// リーチ。
		this.atkRangeLabel.text = DMUtility.UINumberFormatter(this.soldier.MaxAttackRange, false, 0, true, DMUtility.UINFSignPlusMinus.normal, false);
		// 攻撃速度表示ラベル
		this.atkDerayLabel.text = DMUtility.UINumberFormatter(this.soldier.AttackSpeed, false, 2, true, DMUtility.UINFSignPlusMinus.normal, false);
	}

	/// <summary>
	/// 一つ下と比較する場合に使用するメソッドです。
	/// </summary>
	private void SetTextColor()
	{
		if (this.soldier1LVDown != null)
		{
			// Each label is colored by the current value minus the lower-level value, e.g. Health
			// 120 vs 100 passes +20. For attack delay and production cost the subtraction is
			// reversed, so a smaller value than before gives a positive difference.
			this.healthLabel.GetComponent<StatusColor>().SetColorAdd(this.soldier.Health - this.soldier1LVDown.Health);
			this.attackLabel.GetComponent<StatusColor>().SetColorAdd(this.soldier.Attack - this.soldier1LVDown.Attack);
			this.defLabel.GetComponent<StatusColor>().SetColorAdd(this.soldier.Defense - this.soldier1LVDown.Defense);
			this.rangeDefLabel.GetComponent<StatusColor>().SetColorAdd(this.soldier.RangeDefense - this.soldier1LVDown.RangeDefense);

			this.mobilityLabel.GetComponent<StatusColor>().SetColorAdd(this.soldier.MoveSpeed - this.soldier1LVDown.MoveSpeed);
			this.atkRangeLabel.GetComponent<StatusColor>().SetColorAdd(this.soldier.MaxAttackRange - this.soldier1LVDown.MaxAttackRange);
			this.atkDerayLabel.GetComponent<StatusColor>().SetColorAdd(this.soldier1LVDown.AttackSpeed - this.soldier.AttackSpeed);
			this.productionCostLabel.GetComponent<StatusColor>().SetColorAdd(this.soldier1LVDown.ProductionCost - this.soldier.ProductionCost);
		}
		else
		{
			// With no comparison target, every label is reset, so colors left by an earlier Setup
			// on a reused instance are cleared.
			this.productionCostLabel.GetComponent<StatusColor>().SetDefaultColor();
			this.healthLabel.GetComponent<StatusColor>().SetDefaultColor();
			this.attackLabel.GetComponent<StatusColor>().SetDefaultColor();
			this.defLabel.GetComponent<StatusColor>().SetDefaultColor();
			this.rangeDefLabel.GetComponent<StatusColor>().SetDefaultColor();

			this.mobilityLabel.GetComponent<StatusColor>().SetDefaultColor();
			this.atkRangeLabel.GetComponent<StatusColor>().SetDefaultColor();
			this.atkDerayLabel.GetComponent<StatusColor>().SetDefaultColor();
		}
	}

	/// <summary>
	///
	/// 全処理が終わった時です。
	/// 生産の時は一つ戻るのではなく、ルートまで戻ります。
	///
	/// </summary>
	private void OnTargetExecuteComplete()
	{
		// Train goes straight back to the root screen; the other modes only set the flag and close
		// later through ActiveScreen.
		if (this.displayMode == Mode.Train)
		{
			// 完全に戻るぞ。
			UISceneManager.Instance.RemoveUntilRoot();
		}
		else
		{
			// 終わったのでメインに動かすぞ。
			this.isCompleteTargetExecute = true;
		}
	}

	/// <summary>
	/// アイコンにパッシブスキルが有効かを表示する
	/// </summary>
	/// <param name="sprite">UISprite表示対象.</param>
	/// <param name="factor">倍率.</param>
	private void SetPassiveIcon(UISprite sprite, double factor)
	{
		if (null == sprite)
		{
			return;
		}

		// Shown only when |factor - 1| passes DMUtility.GreaterThanZero, so 1.2 shows the icon and
		// exactly 1.0 hides it. A null sprite is ignored.
		sprite.gameObject.SetActive(DMUtility.GreaterThanZero(System.Math.Abs(factor - 1)));
	}

	/// <summary>
	/// もう入らないよ、最大値に到達しています。
	/// </summary>
	/// <returns><c>true</c> if this instance check max soldier count; otherwise, <c>false</c>.</returns>
	private bool CheckMaxSoldierCount()
	{
		ICity city = Model.Instance.D.City;
		int soldierCapacity = city.SoldierCapacity;
		int soldierCount = city.SoldierCount;
		int soldierQueue = city.GetNumberSoldiersNotReady();
		// The city counts as full when trained soldiers plus all queued ones reach capacity, e.g.
		// 80 + 20 >= 100 returns true.
		if (soldierCount + soldierQueue >= soldierCapacity)
		{
			return true;
		}

		return false;
	}
}
