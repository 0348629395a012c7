/*
 * Fills the building detail window for storehouses, which show a storage capacity for each of
 * wood, food, gold and stone. InitializeCommon hides both info areas and sets the civilization
 * icon. The list, building, normal and raising-level states fill the normal area through
 * SetInfomation. Level-up check fills four comparison rows from the current and next
 * StockerCapacity. Data comes from TargetObject.BuildData when TargetObject is set, and from
 * BuildTargetObject otherwise.
 */
using UnityEngine;
using System;

/// <summary>
/// 建物詳細ウィンドウのコンポーネントを制御する
/// </summary>
public class HomeStoreHouseDetailParts : HomeBuildingDetailPartsBase {
	/// <summary>
	/// Groups the four resource labels so they are assigned in the inspector as a single serialized
	/// field.
	/// </summary>
	[Serializable]
	public struct ResourceDisplayInfo {
		public UILabel WoodLabel;
		public UILabel FoodLabel;
		public UILabel GoldLabel;
		public UILabel StoneLabel;
	}
	
	[SerializeField]
	private UISprite civIconSprite;                                 //文明アイコンのぶら下がけ元
	[SerializeField]
	private GameObject normalInfoArea;                              //基本情報エリア
	[SerializeField]
	private UILabel levelLabel;                                     //建物のレベル
	[SerializeField]
	private UILabel maxLevelLabel;
	[SerializeField]
	private UILabel descriptionLabel;                               //説明文
	[SerializeField]
	private ResourceDisplayInfo resourceInfo;                       //リソース情報表示エリア
	[SerializeField]
	private GameObject levelUpInfoArea;                             //強化情報エリア
	[SerializeField]
	private StatusChangeCtrl levelUpWoodInfo;                       //木の強化情報
	[SerializeField]
	private StatusChangeCtrl levelUpFoodInfo;                       //食料の強化情報
	[SerializeField]
	private StatusChangeCtrl levelUpGoldInfo;                       //硬貨の強化情報
	[SerializeField]
	private StatusChangeCtrl levelUpStoneInfo;                      //石の強化情報
	[SerializeField]
	private LevelUpInfo levelUpInfo;                                //強化情報

	/// <summary>
	/// 共通パーツの初期化
	/// </summary>
	protected override void InitializeCommon() {
		base.InitializeCommon();
		normalInfoArea.SetActive(false);
		
		levelUpInfoArea.SetActive(false);
		SetCivlizationIcon(civIconSprite, false);
	}
	
	/// <summary>
	/// 建物のリストからの遷移時の初期化
	/// </summary>
	protected override void InitializeBuildingList() {
		SetInfomation();
		base.InitializeBuildingList();
	}
	
	/// <summary>
	/// 建物の作成・強化リスト中の選択状態の初期化
	/// </summary>
	protected override void InitializeBuilding() {
		SetInfomation();
		base.InitializeBuilding();
	}
	
	/// <summary>
	/// ノーマル状態での初期化
	/// </summary>
	protected override void InitializeNormal() {
		SetInfomation();
		base.InitializeNormal();
	}

	/// <summary>
	/// レベルアップ確認の状態での初期化
	/// </summary>
	protected override void InitializeLevelUpCheck() {
		var building = TargetObject.BuildData;
		// Both TargetObject and StockerCapacity must be present here, because the nullable is read
		// through Value.
		var prevStockerCapacity = building.StockerCapacity.Value;
		// A missing next-level capacity falls back to the current set, so all four rows compare as
		// 0.
		var nextStockerCapacity = building.NextLevelStockerCapacity.HasValue ? building.NextLevelStockerCapacity.Value : prevStockerCapacity;
		
		// Each resource is compared on its own. For example, wood at 5000 rising to 8000 gives -1,
		// while an unchanged stone value gives 0.
		levelUpWoodInfo.Setup(prevStockerCapacity.Wood.ToString(), nextStockerCapacity.Wood.ToString(), prevStockerCapacity.Wood.CompareTo(nextStockerCapacity.Wood), true, false);
		levelUpFoodInfo.Setup(prevStockerCapacity.Food.ToString(), nextStockerCapacity.Food.ToString(), prevStockerCapacity.Food.CompareTo(nextStockerCapacity.Food), true, false);
		levelUpGoldInfo.Setup(prevStockerCapacity.Gold.ToString(), nextStockerCapacity.Gold.ToString(), prevStockerCapacity.Gold.CompareTo(nextStockerCapacity.Gold), true, false);
		levelUpStoneInfo.Setup(prevStockerCapacity.Stone.ToString(), nextStockerCapacity.Stone.ToString(), prevStockerCapacity.Stone.CompareTo(nextStockerCapacity.Stone), true, false);
		
		SetCommonLevelUpInfo(levelUpInfo);
		SetBuildingLevelLabel(levelLabel, maxLevelLabel);
		SetBuildingThumbLight();
		levelUpInfoArea.SetActive(true);
		
		base.InitializeLevelUpCheck();
	}
	
	/// <summary>
	/// レベルアップ強化中の初期化
	/// </summary>
	protected override void InitializeRaisingLevel() {
		SetInfomation();
		base.InitializeRaisingLevel();
	}
	
	/// <summary>
	/// 情報の設定
	/// </summary>
	private void SetInfomation() {
		SetBuildingThumbLight();
		
		descriptionLabel.text = (null != TargetObject) ? TargetObject.BuildData.Description : BuildTargetObject.Description;
		
		// StockerCapacity must have a value whichever source is used.
		var stock = (null != TargetObject) ? TargetObject.BuildData.StockerCapacity.Value : BuildTargetObject.StockerCapacity.Value;
		resourceInfo.WoodLabel.text = stock.Wood.ToString();
		resourceInfo.FoodLabel.text = stock.Food.ToString();
		resourceInfo.GoldLabel.text = stock.Gold.ToString();
		resourceInfo.StoneLabel.text = stock.Stone.ToString();
		
		SetBuildingLevelLabel(levelLabel, maxLevelLabel);
		normalInfoArea.SetActive(true);
	}
	
	/// <summary>
	/// 生成資源のアイコン設定
	/// </summary>
	private string GetResourceIconSprite() {
		var category = (null != TargetObject) ? TargetObject.BuildData.BuildingCategory : BuildTargetObject.BuildingCategory;
		
		Sisters.GameElementType type = Sisters.GameElementType.food;
		switch (category) {
		case Sisters.BuildingCategory.produce_resource_wood: type = Sisters.GameElementType.wood; break;
		case Sisters.BuildingCategory.produce_resource_stone: type = Sisters.GameElementType.stone; break;
		case Sisters.BuildingCategory.produce_resource_gold: type = Sisters.GameElementType.gold; break;
		}
		return DMUtility.GetSmallResourceIconByGameElementType(type);
	}
}
