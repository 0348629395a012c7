/*
 * Fills the building detail window for wonders, which show an experience bonus rate.
 * InitializeCommon hides both info areas. The list, building, normal and raising-level states fill
 * the normal area. Level-up check compares the current and next bonus and uses the gem-based
 * level-up panel. The stored rate is per-million and is converted to a percentage by
 * DataModel.Permillion for display. The exterior button is set up in the normal and level-up check
 * states.
 */
using UnityEngine;
using Sisters;

public class HomeWonderDetailParts : HomeBuildingDetailPartsBase {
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
	private UILabel expBonusRate;                                   //駐在所がつけられた場合の攻撃移動の経験値ボーナス率
	[SerializeField]
	private GameObject levelUpInfoArea;                             //強化情報エリア
	[SerializeField]
	private StatusChangeCtrl levelUpExpBonusInfo;                   //経験値ボーナス量強化情報
	[SerializeField]
	private HomeBuildingDetailPartsBase.GemLevelUpInfo gemLevelUpInfo;
	
	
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
		InitializeExteriorButton();
	}

	/// <summary>
	/// レベルアップ確認の状態での初期化
	/// </summary>
	protected override void InitializeLevelUpCheck() {
		// TargetObject is dereferenced without a null check, so this state requires an existing
		// building.
		var building = TargetObject.BuildData;
		// The cast to int drops any fractional percent, for example 12.7 becomes 12, and the
		// comparison uses these truncated values.
		int prevExpBonusRate = (int)DataModel.Permillion.ToEffectPercenRateRelativeMillion(building.WonderBonusRate);
		int nextExpBonusRate = (int)DataModel.Permillion.ToEffectPercenRateRelativeMillion(building.NextLevelWonderBonusRate);
		levelUpExpBonusInfo.Setup(prevExpBonusRate.ToString() + "%", nextExpBonusRate.ToString() + "%", prevExpBonusRate.CompareTo(nextExpBonusRate), true, false);
		
		// Uses the gem variant of the common level-up info, unlike the other detail parts.
		SetCommonGemLevelUpInfo(gemLevelUpInfo);
		SetBuildingLevelLabel(levelLabel, maxLevelLabel);
		SetBuildingThumbLight();
		levelUpInfoArea.SetActive(true);
		base.InitializeLevelUpCheck();
		InitializeExteriorButton();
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
		SetBuildingLevelLabel(levelLabel, maxLevelLabel);
		
		var bonusRate = (null != TargetObject) ? TargetObject.BuildData.WonderBonusRate : BuildTargetObject.WonderBonusRate;
		// No int cast here, so the percentage is formatted as returned and can differ from the
		// truncated value in the level-up rows.
		expBonusRate.text = string.Format("{0}%", DataModel.Permillion.ToEffectPercenRateRelativeMillion(bonusRate));	
		normalInfoArea.SetActive(true);
	}
}
