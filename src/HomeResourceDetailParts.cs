/*
 * Fills the building detail window for resource-producing buildings. InitializeCommon hides both
 * info areas, picks the category icon from the produced resource, and sets the civilization icon
 * and rate-up indicator. Every state except level-up check then fills the normal area through
 * SetInfomation. Level-up check fills the upgrade comparison area instead. Data comes from
 * TargetObject.BuildData when TargetObject is set, and from BuildTargetObject otherwise. Level-up
 * check reads TargetObject directly, so it needs an existing building.
 */
using UnityEngine;

/// <summary>
/// 建物詳細ウィンドウのコンポーネントを制御する
/// </summary>
public class HomeResourceDetailParts : HomeBuildingDetailPartsBase {
	[SerializeField]
	private UISprite civIconSprite;          //文明アイコンのぶら下がけ元
	[SerializeField]
	private GameObject normalInfoArea;       //基本情報エリア
	[SerializeField]
	private UILabel levelLabel;              //建物のレベル
	[SerializeField]
	private UILabel maxLevelLabel;
	[SerializeField]
	private UILabel descriptionLabel;        //説明文
	[SerializeField]
	private UILabel poolSizeLabel;           //リソース貯蔵容量
	[SerializeField]
	private UILabel producuctionRateLabel;   //リソース生産速度
	[SerializeField]
	private UILabel producuctionTimeLabel;   //生成されるまでの時間
	[SerializeField]
	private GameObject levelUpInfoArea;      //強化情報エリア
	[SerializeField]
	private StatusChangeCtrl levelUpPoolSizeInfo;            //リソース貯蔵容量強化情報
	[SerializeField]
	private StatusChangeCtrl levelUpProducuctionRateInfo;    //リソース生産速度強化情報
	[SerializeField]
	private StatusChangeCtrl levelUpProducuctionTimeInfo;    //生成されるまでの時間強化情報
	[SerializeField]
	private LevelUpInfo levelUpInfo;                        //強化情報
	[SerializeField]
	private UISprite resourceIcon;
	[SerializeField]
	private UISprite resourceRateIcon;
	[SerializeField]
	private UISprite resourceRateUpIcon;
	[SerializeField]
	private UISprite levelUpResourceIcon;					//強化情報の資源アイコン
	[SerializeField]
	private UISprite levelUpResourceRateIcon;				//強化情報の資源速度アイコン

	/// <summary>
	/// 共通パーツの初期化
	/// </summary>
	protected override void InitializeCommon() {
		base.InitializeCommon();

		SetCategoryIconSpriteName(GetResourceIconSprite());
		// Both areas start hidden, so only the one activated by the later state initializer is
		// shown.
		normalInfoArea.SetActive(false);
		levelUpInfoArea.SetActive(false);
		SetCivlizationIcon(civIconSprite, false);
		
		// Only the label colour and icon visibility are set here. SetInfomation later changes only
		// the label text, so the colour carries over.
		SetPassiveIcon();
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
		// TargetObject is dereferenced without a null check, so this state requires it to be set.
		var building = TargetObject.BuildData;
		int prevStorageCapacity = building.StorageCapacity;
		// When NextLevelStorageCapacity is null, next falls back to the current value. The
		// comparison then yields 0.
		int nextStorageCapacity = building.NextLevelStorageCapacity.HasValue ? building.NextLevelStorageCapacity.Value : prevStorageCapacity;
		// CompareTo gives -1, 0 or 1. For example, 1000 against 1500 gives -1.
		levelUpPoolSizeInfo.Setup(prevStorageCapacity.ToString(), nextStorageCapacity.ToString(), prevStorageCapacity.CompareTo(nextStorageCapacity), true, false);
		
		int prevProduceSpeed = building.ProducePerHour;
		int nextProduceSpeed = building.NextLevelProducePerHour;
		// Both rates get an hourly suffix, for example 120 becomes "120 / h".
		string ui = string.Format("{0} / h", prevProduceSpeed);
		string uiel = string.Format("{0} / h", nextProduceSpeed);
		levelUpProducuctionRateInfo.Setup(ui, uiel, prevProduceSpeed.CompareTo(nextProduceSpeed), true, false);
		
		int prevPeriodTime = building.PeriodFillStorage;
		int nextPeriodTime = building.NextLevelPeriodFillStorage;
		string strPrevTime = TimeFormat.BuildingTime(prevPeriodTime);
		string strNextTime = TimeFormat.BuildingTime(nextPeriodTime);
		// The two boolean flags are swapped compared with the capacity and rate rows.
		levelUpProducuctionTimeInfo.Setup(strPrevTime, strNextTime, prevPeriodTime.CompareTo(nextPeriodTime), false, true);

		// リソース系のアイコンの画像の設定
		levelUpResourceIcon.spriteName = GetResourceIconSprite();
		// The rate icon name is the resource icon name with "-rate" appended, for example "X"
		// becomes "X-rate".
		levelUpResourceRateIcon.spriteName = levelUpResourceIcon.spriteName + "-rate";
		
		SetCommonLevelUpInfo(levelUpInfo);
		SetBuildingLevelLabel(levelLabel, maxLevelLabel);
		SetBuildingThumbLight();
		levelUpInfoArea.SetActive(true);
		// The base initializer runs only after all comparison rows and the area are ready.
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
		// Each value below uses TargetObject.BuildData when TargetObject is set, and
		// BuildTargetObject otherwise.
		descriptionLabel.text = (null != TargetObject) ? TargetObject.BuildData.Description : BuildTargetObject.Description;
		
		// リソース系のアイコンの画像の設定
		resourceIcon.spriteName = GetResourceIconSprite();
		// Follows the same "-rate" naming rule as the level-up icons.
		resourceRateIcon.spriteName = resourceIcon.spriteName + "-rate";

		poolSizeLabel.text = ((null != TargetObject) ? TargetObject.BuildData.StorageCapacity : BuildTargetObject.StorageCapacity).ToString();
		producuctionRateLabel.text = ((null != TargetObject) ? TargetObject.BuildData.ProducePerHour : BuildTargetObject.ProducePerHour) + " / h";      
		var periodFillStorage = (null != TargetObject) ? TargetObject.BuildData.PeriodFillStorage : BuildTargetObject.PeriodFillStorage;
		string ui = TimeFormat.BuildingTime(periodFillStorage);
		producuctionTimeLabel.text = ui;
		
		SetBuildingLevelLabel(levelLabel, maxLevelLabel);
		// Activated last, after every label in the area has been filled.
		normalInfoArea.SetActive(true);
	}
	
	/// <summary>
	/// 生成資源のアイコン設定
	/// </summary>
	private string GetResourceIconSprite() {
		var category = (null != TargetObject) ? TargetObject.BuildData.BuildingCategory : BuildTargetObject.BuildingCategory;
		
		// Food is the default. Any category other than the wood, stone and gold producers shows
		// the food icon.
		Sisters.GameElementType type = Sisters.GameElementType.food;
		switch (category) {
		case Sisters.BuildingCategory.produce_resource_wood: type = Sisters.GameElementType.wood; break;
		case Sisters.BuildingCategory.produce_resource_stone: type = Sisters.GameElementType.stone; break;
		case Sisters.BuildingCategory.produce_resource_gold: type = Sisters.GameElementType.gold; break;
		}
		return DMUtility.GetSmallResourceIconByGameElementType(type);
	}

	/// <summary>
	/// Shows the rate-up icon and the status-up font colour only when an existing building's
	/// StorageSpeedFactor is above 1.0. A factor of exactly 1.0, a lower factor, or a null
	/// TargetObject resets both to default.
	/// </summary>
	private void SetPassiveIcon() {
		if (TargetObject != null) {
			var building = TargetObject.BuildData;
			if (building.StorageSpeedFactor > 1.0) {
				resourceRateUpIcon.gameObject.SetActive(true);
				producuctionRateLabel.GetComponent<UILabelAOE>().FontColor = UILabelAOE.FontColorType.StatusUpLight;
			}
			else {
				resourceRateUpIcon.gameObject.SetActive(false);
				producuctionRateLabel.GetComponent<UILabelAOE>().FontColor = UILabelAOE.FontColorType.Default;
			}
		}
		else {
			resourceRateUpIcon.gameObject.SetActive(false);
			producuctionRateLabel.GetComponent<UILabelAOE>().FontColor = UILabelAOE.FontColorType.Default;
		}
	}
}
