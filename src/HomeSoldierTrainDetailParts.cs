/*
 * Fills the building detail window for soldier training buildings. InitializeCommon hides both
 * info areas and picks the category icon from the trained soldier type. The list, building, normal
 * and raising-level states fill the normal area through SetInfomation. Level-up check compares the
 * current and next training limit and cost reduction. For an existing building, the training limit
 * comes from the city's produce-soldier record looked up by BuildingId, not from BuildData.
 */
using UnityEngine;
using Sisters;

/// <summary>
/// 建物詳細ウィンドウのコンポーネントを制御する
/// </summary>
public class HomeSoldierTrainDetailParts : HomeBuildingDetailPartsBase {
	[SerializeField]
	private UISprite civIconSprite; //文明アイコンのぶら下がけ元
	[SerializeField]
	private GameObject normalInfoArea;											// 基本情報エリア
	[SerializeField]
	private UILabel levelLabel;																					//建物のレベル
	[SerializeField]
	private UILabel maxLevelLabel;
	[SerializeField]
	private UILabel descriptionLabel;											// 説明文
	[SerializeField]
	private UILabel trainCountLabel;											// 増加兵士数
	[SerializeField]
	private UILabel trainCostReduceLabel;										// 兵士訓練コスト削減率
	[SerializeField]
	private UILabel trainTimeReduceLabel;										// 兵士訓練時間削減率
	[SerializeField]
	private GameObject levelUpInfoArea;											// 強化情報エリア
	[SerializeField]
	private StatusChangeCtrl levelUpTrainCountInfo;								// 訓練可能兵士数の強化情報
	[SerializeField]
	private StatusChangeCtrl levelUpTrainCostReduceInfo;						// 兵士訓練コスト削減率の強化情報
	[SerializeField]
	private LevelUpInfo levelUpInfo;                                            // 強化情報

	/// <summary>
	/// 共通パーツの初期化
	/// </summary>
	protected override void InitializeCommon() {
		base.InitializeCommon();
		
		SetCategoryIconSpriteName(GetSoldierIconSprite());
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
		// TargetObject is dereferenced without a null check, so this state requires an existing
		// building.
		var building = TargetObject.BuildData;
		var data = Model.Instance.D.City.GetProduceSoldierBuilding(building.BuildingId);
		int prevTrainCount = data.LimitTraining;
		// A null next-level limit falls back to the current limit, which makes the comparison 0.
		int nextTrainCount = data.NextLevelLimitTraining.HasValue ? data.NextLevelLimitTraining.Value : prevTrainCount;
		levelUpTrainCountInfo.Setup(prevTrainCount.ToString(), nextTrainCount.ToString(), prevTrainCount.CompareTo(nextTrainCount), true, false);
		
		// The reduction is 1 minus the cost factor. For example, a factor of 0.8 gives 0.2, and
		// DMUtility formats it with 2 digits and a plus or minus sign.
		double prevTrainCostReduce  = 1.0 - building.SoldierCostFactor;
		double nextTrainCostReduce = 1.0 - building.NextLevelSoldierCostFactor;
		string ui = DMUtility.UINumberFormatter(prevTrainCostReduce, true, 2, true, DMUtility.UINFSignPlusMinus.plusMinus, true);
		string uiel = DMUtility.UINumberFormatter(nextTrainCostReduce, true, 2, true, DMUtility.UINFSignPlusMinus.plusMinus, true);
		// For example, 0.2 against 0.25 gives -1. This state has no training-time row.
		levelUpTrainCostReduceInfo.Setup(ui, uiel, prevTrainCostReduce.CompareTo(nextTrainCostReduce), true, false);
		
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
		
		int trainCount = 0;
		double periodFactor = 0.0f;
		string ui;
		// With no TargetObject, the values come from the BuildTargetObject being chosen. Otherwise
		// the limit comes from the city model and the factors from BuildData.
		if (null == TargetObject) {
			trainCount = BuildTargetObject.LimitTraining;
			periodFactor = 1.0f - BuildTargetObject.SoldierPeriodFactor;
			ui = DMUtility.UINumberFormatter(1.0f - BuildTargetObject.SoldierCostFactor, true, 2, true, DMUtility.UINFSignPlusMinus.plusMinus, true);
		}
		else {
			var building = TargetObject.BuildData;
			var data = Model.Instance.D.City.GetProduceSoldierBuilding(building.BuildingId);
			trainCount = data.LimitTraining;
			periodFactor = 1.0f - building.SoldierPeriodFactor;
			ui = DMUtility.UINumberFormatter(1.0f - building.SoldierCostFactor, true, 2, true, DMUtility.UINFSignPlusMinus.plusMinus, true);
		}
		

		trainCountLabel.text = trainCount.ToString();

		trainCostReduceLabel.text = ui;

        // A period factor of exactly 1.0 gives a reduction of 0. In that case the label's parent
        // object is hidden, which removes the whole time row and leaves its old text untouched.
        bool visibleFlag = (periodFactor != 0.0);
        trainTimeReduceLabel.cachedTransform.parent.gameObject.SetActive(visibleFlag);
        if (visibleFlag)
        {
            string periodUi = DMUtility.UINumberFormatter(periodFactor, true, 2, true, DMUtility.UINFSignPlusMinus.plusMinus, true);
            trainTimeReduceLabel.text = periodUi;
        }
		
		SetBuildingLevelLabel(levelLabel, maxLevelLabel);
		normalInfoArea.SetActive(true);
	}
	
	/// <summary>
	/// 兵の種類のアイコン設定
	/// </summary>
	private string GetSoldierIconSprite() {
		var category = (null != TargetObject) ? TargetObject.BuildData.BuildingCategory : BuildTargetObject.BuildingCategory;
		
		// Militia is the default for any category other than the archer, cavalry and spearman
		// producers.
		var type = Sisters.SoldierCategory.militia;
		switch (category) {
		case Sisters.BuildingCategory.produce_soldier_archer:		type = Sisters.SoldierCategory.archer; break;
		case Sisters.BuildingCategory.produce_soldier_cavalry:		type = Sisters.SoldierCategory.cavalry; break;
		case Sisters.BuildingCategory.produce_soldier_spearman:		type = Sisters.SoldierCategory.spear_man; break;
		}
		return type.ToSpriteIconName();
	}
}
